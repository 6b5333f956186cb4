/*
 * Downloads one URL to a local file in the background for MainWindow. It reports progress through
 * the window's UpdateDownload and, when finished, calls one of four success/error callback pairs
 * on the window. Each public Do method only picks the pair that RealizarDownload uses; the
 * download itself is the same in every case.
 */
using System;
using System.Net;

namespace InstaladorAtualizadorJRPDV.Controller
{
    public class DownloadFile
    {
        private readonly MainWindow _mainWindow;
        private readonly string _url;
        private readonly string _path;

        public DownloadFile(MainWindow mainWindow, string url, string path)
        {
            _mainWindow = mainWindow;
            _url = url;
            _path = path;
        }

        public void DoDownloadFile()
        {
            RealizarDownload(_mainWindow.ButtonInstalarPrograma_OnClick_Continue, _mainWindow.ButtonInstalarPrograma_OnClick_Continue_Erro);
        }

        public void DoDownloadFileUpdate()
        {
            RealizarDownload(_mainWindow.ButtonInstalarPrograma_OnClick_Continue_Update, _mainWindow.ButtonInstalarPrograma_OnClick_Continue_Erro_Update);
        }

        public void DoDownloadFileWebService()
        {
            RealizarDownload(_mainWindow.ButtonInstalarPrograma_OnClick_Continue_WebService, _mainWindow.ButtonInstalarPrograma_OnClick_Continue_Erro_WebService);
        }

        public void DoDownloadFileWebServiceUpdate()
        {
            RealizarDownload(_mainWindow.ButtonInstalarPrograma_OnClick_Continue_WebServiceUpdate, _mainWindow.ButtonInstalarPrograma_OnClick_Continue_Erro_WebServiceUpdate);
        }

        /// <summary>
        /// Each call creates its own WebClient. The completion handler disposes it, because the
        /// download is still running when this method returns.
        /// </summary>
        private void RealizarDownload(Action continuar, Action<Exception> continuarErro)
        {
            var webClient = new WebClient();

            webClient.DownloadProgressChanged += (sender, e) =>
            {
                // The percentage is sent both as a number and as text, e.g. 42 and "42%".
                _mainWindow.UpdateDownload(e.ProgressPercentage, e.ProgressPercentage + "%");
            };

            webClient.DownloadFileCompleted += (sender, e) =>
            {
                webClient.Dispose();

                // A null Error marks a successful download; otherwise the exception is handed to
                // the error callback.
                if (e.Error == null)
                {
                    continuar();
                }
                else
                {
                    continuarErro(e.Error);
                }
            };

            // OR-ing in Tls12 keeps any protocols already enabled for the process while adding TLS
            // 1.2. This must happen before the download starts.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            webClient.DownloadFileAsync(new Uri(_url), _path);
        }
    }
}
