/*
 * Runs a WPF installer window with three flows: a fresh install of the C:\JRSystem tree plus a
 * MySQL database folder, an in-place update of the two program folders inside that tree, and an
 * install or update of C:\PROCESSASISWEB together with IIS setup. Each flow starts with a handler
 * that prepares folders on a worker thread and passes a Controller.DownloadFile the zip path. A
 * public _Continue method then expects that zip to be present, extracts it, moves the extracted
 * folders into place and shows the closing prompts, while the _Erro methods report failures. All
 * locations are static fields built once, and the Download ones are built from the working
 * directory when the type loads. Heavy file and command work runs in Task.Run, and UpdateRichText,
 * UpdateRichTextAguarde and UpdateDownload go through the Dispatcher so worker threads can write
 * to the log and the progress bar.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace InstaladorAtualizadorJRPDV
{
    public partial class MainWindow
    {
        //Diretorios Download JRPDV
        private static readonly string _directoryMain = Directory.GetCurrentDirectory();
        /// <summary>
        /// Working folder for a fresh-install download and also the extraction target, so the zip's
        /// top-level JRPDVREF folder ends up at _directoryDownloadFolder and the paths below line
        /// up with it.
        /// </summary>
        private static readonly string _directoryDownload = _directoryMain + "\\Download";
        /// <summary>
        /// Removed by ExecuteVerificationAsync before each download, so an older copy is never left
        /// in place for the new one.
        /// </summary>
        private static readonly string _directoryDownloadFile = _directoryMain + "\\Download\\JRPDVREF.zip";
        /// <summary>
        /// Deleted recursively before extraction because ZipFile.ExtractToDirectory throws when an
        /// entry would overwrite a file that already exists.
        /// </summary>
        private static readonly string _directoryDownloadFolder = _directoryMain + "\\Download\\JRPDVREF";
        /// <summary>
        /// The whole JRSystem folder from the extracted tree; ExecuteCopiaEInstalacaoAsync moves it
        /// to C:\JRSystem in one step.
        /// </summary>
        private static readonly string _directoryDownloadFolderJrSystem = _directoryMain + "\\Download\\JRPDVREF\\JRSystem";
        private static readonly string _directoryDownloadFolderJrSystemJrpdv = _directoryMain + "\\Download\\JRPDVREF\\JRSystem\\BIN\\JRPDV\\BIN";
        private static readonly string _directoryDownloadFolderJrSystemJrpdvTec = _directoryMain + "\\Download\\JRPDVREF\\JRSystem\\BIN\\JRPDVTEC\\Release";
        /// <summary>
        /// Database folder shipped in the zip; it is moved into MySQL's data folder only when no
        /// ecf folder exists there yet.
        /// </summary>
        private static readonly string _directoryDownloadFolderEcf = _directoryMain + "\\Download\\JRPDVREF\\ecf";

        /// <summary>
        /// These MySQL folders are only tested for existence. A missing one produces an alert but
        /// does not stop the install, and it also blocks the rename of an existing C:\JRSystem.
        /// </summary>
        private static readonly string _pathMySqlRaiz = @"C:\Mysql";
        private static readonly string _pathMySqlDataRaiz = @"C:\Mysql\data";
        private static readonly string _pathMySqlDataRaizBanco = @"C:\Mysql\data\ecf";

        private static readonly string _pathJrsystemRaiz = @"C:\JRSystem";
        /// <summary>
        /// Same path as _pathJrsystemRaiz. ExecuteVerificationAsync appends a 12-digit ddMMyyyyHHmm
        /// stamp to it, so the old tree becomes a sibling folder named C:\JRSystem followed by
        /// those digits.
        /// </summary>
        private static readonly string _pathJrsystemRaizBackup = @"C:\JRSystem";
        /// <summary>
        /// Target and working directory of the main desktop shortcut, and the folder whose
        /// top-level files the update backs up and replaces.
        /// </summary>
        private static readonly string _pathJrsystemPdvRaiz = @"C:\JRSystem\BIN\JRPDV\bin";
        /// <summary>
        /// Started after a successful update, just before the window closes.
        /// </summary>
        private static readonly string _pathJrsystemPdvRaizProgram = @"C:\JRSystem\BIN\JRPDV\BIN\JRPDV.exe";
        /// <summary>
        /// Folder of the technical application. It gets the second shortcut and the same
        /// backup-and-replace treatment as the main folder during an update.
        /// </summary>
        private static readonly string _pathJrsystemPdvTecnicoRaiz = @"C:\JRSystem\BIN\JRPDVTEC\Release";

        //Diretorios Download JRPDV Update
        private static readonly string _pathJrsystemRaizDownload = @"C:\JRSystem\SYSTEM\Download";
        /// <summary>
        /// Update zip stored inside the installed tree under SYSTEM\Download rather than next to
        /// the installer, so an update does not depend on the working directory.
        /// </summary>
        private static readonly string _pathJrsystemRaizDownloadFile = @"C:\JRSystem\SYSTEM\Download\JRPDVREF.zip";
        /// <summary>
        /// Extracted update tree, deleted before each update for the same ExtractToDirectory reason
        /// as the fresh-install folder.
        /// </summary>
        private static readonly string _pathJrsystemRaizDownloadFolder = @"C:\JRSystem\SYSTEM\Download\JRPDVREF";
        /// <summary>
        /// Sources for the update. Only their top-level files are moved into _pathJrsystemPdvRaiz
        /// and _pathJrsystemPdvTecnicoRaiz, and subfolders are left behind.
        /// </summary>
        private static readonly string _pathJrsystemRaizDownloadFolderJrSystemJrpdv = @"C:\JRSystem\SYSTEM\Download\JRPDVREF\JRSystem\BIN\JRPDV\BIN";
        private static readonly string _pathJrsystemRaizDownloadFolderJrSystemJrpdvTec = @"C:\JRSystem\SYSTEM\Download\JRPDVREF\JRSystem\BIN\JRPDVTEC\Release";

        //Diretorios Download WebService
        private static readonly string _pathProcessaSisWeb = @"C:\PROCESSASISWEB";
        /// <summary>
        /// Installers expected inside the web-service zip. They run only on the Windows 10 branch
        /// of a 64-bit system, after the folder has been moved to C:\PROCESSASISWEB.
        /// </summary>
        private static readonly string _pathProcessaSisWebOdbc64msi = @"C:\PROCESSASISWEB\mysqlconnector64.msi";
        private static readonly string _pathProcessaSisWebOdbc64vcredist = @"C:\PROCESSASISWEB\vcredist_x64.exe";

        /// <summary>
        /// Web-service download area. It follows the fresh-install pattern, so the zip must hold a
        /// top-level PROCESSASISWEB folder to match _directoryDownloadFolderProcessaSisWeb.
        /// </summary>
        private static readonly string _directoryDownloadProcessaSisWeb = _directoryMain + "\\DownloadProcessaSis";
        private static readonly string _directoryDownloadFileProcessaSisWeb = _directoryMain + "\\DownloadProcessaSis\\PROCESSASISWEB.zip";
        private static readonly string _directoryDownloadFolderProcessaSisWeb = _directoryMain + "\\DownloadProcessaSis\\PROCESSASISWEB";

        public MainWindow()
        {
            InitializeComponent();

            // Button state is set from the disk contents as soon as the XAML controls exist.
            Inicializar();
        }

        /// <summary>
        /// Picks enabled buttons from what is already installed. Example: with C:\JRSystem present
        /// and C:\PROCESSASISWEB absent, the program button reads "Atualizar JRPDV", install web
        /// service is enabled and update web service stays disabled. The uninstall button ends up
        /// disabled on every path.
        /// </summary>
        public void Inicializar()
        {
            ButtonInstalarPrograma.IsEnabled = false;
            ButtondesinstalarPrograma.IsEnabled = false;
            ButtonInstalarWebService.IsEnabled = false;
            ButtonAtualizarWebService.IsEnabled = false;

            // The program button is enabled either way; only its label changes when an
            // installation is found.
            if (Directory.Exists(_pathJrsystemRaiz))
            {
                ButtonInstalarPrograma.IsEnabled = true;
                ButtondesinstalarPrograma.IsEnabled = false;
                ButtonInstalarPrograma.Content = "Atualizar JRPDV";

            }
            else
            {
                ButtonInstalarPrograma.IsEnabled = true;
            }

            // Exactly one of the two web-service buttons ends up enabled.
            if (Directory.Exists(_pathProcessaSisWeb))
            {
                ButtonAtualizarWebService.IsEnabled = true;
            }
            else
            {
                ButtonInstalarWebService.IsEnabled = true;
            }
        }
        /// <summary>
        /// Update-only mode. It disables and hides all four action buttons, stretches the log over
        /// the grid's first two columns and three rows, then starts the JRPDV update without
        /// waiting for input.
        /// </summary>
        public void InicializarAtualizarApenas()
        {
            ButtonInstalarPrograma.IsEnabled = false;
            ButtondesinstalarPrograma.IsEnabled = false;
            ButtonInstalarWebService.IsEnabled = false;
            ButtonAtualizarWebService.IsEnabled = false;

            ButtonInstalarPrograma.Visibility = Visibility.Hidden;
            ButtondesinstalarPrograma.Visibility = Visibility.Hidden;
            ButtonInstalarWebService.Visibility = Visibility.Hidden;
            ButtonAtualizarWebService.Visibility = Visibility.Hidden;

            Grid.SetRow(RichTextBoxMain, 0);
            Grid.SetColumn(RichTextBoxMain, 0);
            Grid.SetColumnSpan(RichTextBoxMain, 2);
            Grid.SetRowSpan(RichTextBoxMain, 3);

            // RealizarAtualizacaoProgramaJrpdv is async void, so this call returns at its first
            // await. It handles its own errors rather than reporting them here.
            RealizarAtualizacaoProgramaJrpdv();
        }
        /// <summary>
        /// Dispatcher.Invoke blocks the calling thread until the UI thread has applied the values,
        /// so this can be called from any thread and updates appear in call order.
        /// </summary>
        public void UpdateDownload(int progress, string content)
        {
            Dispatcher.Invoke(() =>
            {
                ProgressBarDownload.Value = progress;
                LabelDownloadPorcentagem.Content = content;
            });
        }
        /// <summary>
        /// Appends the text plus a newline and scrolls to the end. It goes through the Dispatcher
        /// so code inside Task.Run can log directly.
        /// </summary>
        public void UpdateRichText(string text)
        {
            Dispatcher.Invoke(() =>
            {
                RichTextBoxMain.AppendText(text);
                RichTextBoxMain.AppendText(Environment.NewLine);
                RichTextBoxMain.ScrollToEnd();
            });
        }
        /// <summary>
        /// Appends a single dot with no newline, so repeated calls build one growing row of dots on
        /// the current log line.
        /// </summary>
        public void UpdateRichTextAguarde()
        {
            Dispatcher.Invoke(() =>
            {
                RichTextBoxMain.AppendText(".");
            });
        }
        private void ButtonFechar_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Meant for a dedicated background thread while a long command runs: it adds one dot per
        /// second. The loop has no exit condition, so an exception ending the thread is the only
        /// way out, and the catch logs that exception's message.
        /// </summary>
        public void ExecuteCommandVisualizaEstatus()
        {
            try
            {
                while (true)
                {
                    UpdateRichTextAguarde();
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                }
            }
            catch (Exception e)
            {
                UpdateRichText(e.Message);
            }
        }
        /// <summary>
        /// Runs on a worker thread before a fresh download. It first makes sure Download exists and
        /// removes any old zip and extracted folder, then checks MySQL. Only when both C:\Mysql and
        /// C:\Mysql\data exist is an existing C:\JRSystem renamed, which frees the path for the
        /// later move. Otherwise only an alert is shown from this worker thread and the old tree
        /// stays.
        /// </summary>
        internal void ExecuteVerificationAsync()
        {
            if (!Directory.Exists(_directoryDownload))
                Directory.CreateDirectory(_directoryDownload);

            if (File.Exists(_directoryDownloadFile))
                File.Delete(_directoryDownloadFile);

            if (Directory.Exists(_directoryDownloadFolder))
                Directory.Delete(_directoryDownloadFolder, true);

            if (!Directory.Exists(_pathMySqlRaiz))
            {
                UpdateRichText("Realize a instalação do MYSQL para o correto funcionamento do sistema.");
                MessageBox.Show("Realize a instalação do MYSQL para o correto funcionamento do sistema.", "Alerta", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                if (!Directory.Exists(_pathMySqlDataRaiz))
                {
                    UpdateRichText("Realize a instalação do MYSQL para o correto funcionamento do sistema.");
                    MessageBox.Show("Realize a instalação do MYSQL para o correto funcionamento do sistema.", "Alerta", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    // Directory.Move throws if the stamped name already exists, for example when
                    // two installs in the same minute each rename a C:\JRSystem. The exception
                    // surfaces at the handler's await and is shown in its error box.
                    if (Directory.Exists(_pathJrsystemRaiz))
                        Directory.Move(_pathJrsystemRaiz, _pathJrsystemRaizBackup + DateTime.Now.ToString("ddMMyyyyHHmm"));
                }
            }
        }

        /// <summary>
        /// Second half of a fresh install, expecting the zip at _directoryDownloadFile. It runs
        /// three worker steps in order: extract, move JRSystem and create the shortcuts, then move
        /// the database. Each await resumes on the UI thread, so clearing the RichTextBox directly
        /// is valid. Any exception from these steps switches to the manual zip path in
        /// ButtonInstalarPrograma_OnClick_Continue_Erro.
        /// </summary>
        public async void ButtonInstalarPrograma_OnClick_Continue()
        {
            try
            {
                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Download de aquivos de sistema realizado com sucesso!");
                UpdateRichText("Realizando unzip dos arquivos");

                await Task.Run(() => ExecuteExtractionAsync(_directoryDownloadFile, _directoryDownload));

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Unzip dos arquivos realizado com sucesso.");
                UpdateRichText("Realizando a transferencia do JRSYSTEM e instalação do JRPDV/TEC");

                await Task.Run(() => ExecuteCopiaEInstalacaoAsync());

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Sistema instalado com sucesso!");
                UpdateRichText("Fazendo copia do ECF DB");

                await Task.Run(() => ExecuteCopiaEInstalacaoDataBaseAsync());

                UpdateRichText("Sistema instalado completamente.");

                // The presence of syswow64 selects which odbcad32 copy is offered. Answering Yes
                // launches it and No skips straight to the final message.
                if (Directory.Exists(@"c:/windows/syswow64"))
                {
                    if (MessageBox.Show(
                            @"Caro Técnico, " +
                            "\n" +
                            "Favor Configurar os Drivers ODBC para 64 Bits.",
                            "Alerta!",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        Process.Start(@"c:/windows/syswow64/odbcad32.exe");
                    }
                }
                else
                {
                    if (MessageBox.Show(
                            @"Caro Técnico, " +
                            "\n" +
                            "Favor Configurar os Drivers ODBC para 32 Bits.",
                            "Alerta!",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        Process.Start(@"c:/windows/system32/odbcad32.exe");
                    }
                }

                // The box offers only OK, so the window closes once it is dismissed with that
                // button.
                if (MessageBox.Show("Sistema instalado corretamente.", "Sucesso!", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    Close();
                }
            }
            catch (Exception e)
            {
                ButtonInstalarPrograma_OnClick_Continue_Erro(e);
            }
        }
        /// <summary>
        /// Manual fallback after a failed download. The technician picks a local zip, which is
        /// extracted into the same _directoryDownload, so it must have the same JRPDVREF layout.
        /// The JRSystem move and shortcuts run again, but the database step and ODBC prompts do
        /// not. Cancelling the dialog ends the method, and errors here are only logged.
        /// </summary>
        public async void ButtonInstalarPrograma_OnClick_Continue_Erro(Exception erro)
        {
            RichTextBoxMain.Document.Blocks.Clear();
            UpdateRichText("Erro no download. -> " + erro.Message);
            UpdateRichText("Inicializando proceso manual");
            // Stays empty unless the dialog returns true, and it is only read inside that branch.
            string fileName = "";
            //Configure open file dialog box
            var dlg = new OpenFileDialog
            {
                DefaultExt = ".zip",
                Filter = "Zip Files|*.zip"
            };

            // ShowDialog returns a nullable bool, and only an explicit true counts as a choice.
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // Open document
                fileName = dlg.FileName;
                try
                {
                    UpdateRichText("Realizando unzip dos arquivos");

                    // A partly extracted folder from the failed attempt would make
                    // ExtractToDirectory throw, so it is removed first.
                    if (Directory.Exists(_directoryDownloadFolder))
                        Directory.Delete(_directoryDownloadFolder, true);

                    // The chosen file name is captured by the lambda and extracted on a worker
                    // thread.
                    await Task.Run(() => ExecuteExtractionAsync(fileName, _directoryDownload));

                    RichTextBoxMain.Document.Blocks.Clear();
                    UpdateRichText("Unzip dos arquivos realizado com sucesso.");
                    UpdateRichText("Realizando a transferencia do JRSYSTEM e instalação do JRPDV/TEC");

                    await Task.Run(() => ExecuteCopiaEInstalacaoAsync());

                    RichTextBoxMain.Document.Blocks.Clear();
                    UpdateRichText("Sistema instalado com sucesso!");
                }
                catch (Exception e)
                {
                    UpdateRichText(e.Message);
                }
            }
        }

        /// <summary>
        /// ExtractToDirectory creates the destination if needed and places entries relative to it.
        /// For example, Download\JRPDVREF.zip holding JRPDVREF\JRSystem\... produces
        /// Download\JRPDVREF\JRSystem\....
        /// </summary>
        internal void ExecuteExtractionAsync(string directoryDownloadFile, string directoryDownload)
        {
            ZipFile.ExtractToDirectory(directoryDownloadFile, directoryDownload);
        }
        internal void ExecuteCopiaEInstalacaoAsync()
        {
            // Moves the whole extracted JRSystem tree to C:\JRSystem. That path is emptied
            // beforehand only when ExecuteVerificationAsync found both MySQL folders.
            Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(_directoryDownloadFolderJrSystem, _pathJrsystemRaiz);
            // Creates a COM shell object from the given CLSID and casts it to the interop WshShell
            // type. CreateShortcut returns an object that is only written to the current user's
            // desktop when Save is called, and an existing shortcut with the same name is
            // overwritten.
            var shell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
            var shortcut = shell.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\VALLAREN FRENTE CAIXA.lnk") as IWshRuntimeLibrary.IWshShortcut;
            shortcut.Arguments = "";
            shortcut.TargetPath = _pathJrsystemPdvRaiz + "\\JRPDV.exe";
            shortcut.WindowStyle = 1;
            shortcut.Description = "JRPDV sistemas e automação. App frente caixa";
            shortcut.WorkingDirectory = _pathJrsystemPdvRaiz;
            shortcut.IconLocation = _pathJrsystemPdvRaiz + "\\JRPDVICONE.ico";
            shortcut.Save();

            // A separate shell instance repeats the same steps for the technical application's
            // shortcut, with its own target, working folder and icon.
            var shellTec = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
            var shortcutTec = shellTec.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\VALLAREN TECNICO.lnk") as IWshRuntimeLibrary.IWshShortcut;
            shortcutTec.Arguments = "";
            shortcutTec.TargetPath = _pathJrsystemPdvTecnicoRaiz + "\\JRTecnico.WPF.exe";
            shortcutTec.WindowStyle = 1;
            shortcutTec.Description = "JRPDV sistemas e automação. App Tecnico";
            shortcutTec.WorkingDirectory = _pathJrsystemPdvTecnicoRaiz;
            shortcutTec.IconLocation = _pathJrsystemPdvTecnicoRaiz + "\\PDV Icone.ico";
            shortcutTec.Save();
        }
        /// <summary>
        /// An existing ecf database folder is never replaced. The move happens only when the folder
        /// is absent, and otherwise this worker thread shows an alert and the install continues.
        /// </summary>
        internal void ExecuteCopiaEInstalacaoDataBaseAsync()
        {
            if (Directory.Exists(_pathMySqlDataRaizBanco))
            {
                UpdateRichText("Banco de dados do ECF já existe. Faça o processo manual se quiser subistituir o DB.");
                MessageBox.Show("Banco de dados do ECF já existe. Faça o processo manual se quiser subistituir o DB.", "Alerta", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(_directoryDownloadFolderEcf, _pathMySqlDataRaizBanco);
            }
        }
        /// <summary>
        /// Starts a fresh install: verification on a worker thread, then a Controller.DownloadFile
        /// built with this window, the zip's source address and _directoryDownloadFile. Exceptions
        /// raised before the download call returns, including those from verification, are shown in
        /// an error box.
        /// </summary>
        private async void ButtonInstalarPrograma_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Inicializando processo de instalação do sistema...");
                UpdateRichText("Verificando arquivos e diretorios...");

                // The method group is run on the thread pool, and any exception it throws is
                // rethrown at this await into the catch below.
                await Task.Run(ExecuteVerificationAsync);

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Arquivos verificados...");
                UpdateRichText("Realizando download dos arquivos do sistema...");

                var downloadFile = new Controller.DownloadFile(this, "https://downloads.example/JRPDVREF.zip", _directoryDownloadFile);

                downloadFile.DoDownloadFile();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, @"OH GOD! WHY?!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void ButtondesinstalarPrograma_OnClick(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Prepares a web-service download: it creates the working folder, removes the old zip and
        /// extracted folder, then renames the live C:\PROCESSASISWEB with a ddMMyyyyHHmm stamp so
        /// the new folder can take its name. A second run in the same minute would find the stamped
        /// name taken and throw.
        /// </summary>
        internal void ExecuteVerificationProcessaSisAsync()
        {
            if (!Directory.Exists(_directoryDownloadProcessaSisWeb))
                Directory.CreateDirectory(_directoryDownloadProcessaSisWeb);

            if (File.Exists(_directoryDownloadFileProcessaSisWeb))
                File.Delete(_directoryDownloadFileProcessaSisWeb);

            if (Directory.Exists(_directoryDownloadFolderProcessaSisWeb))
                Directory.Delete(_directoryDownloadFolderProcessaSisWeb, true);

            if (Directory.Exists(_pathProcessaSisWeb))
                Directory.Move(_pathProcessaSisWeb, _pathProcessaSisWeb + DateTime.Now.ToString("ddMMyyyyHHmm"));
        }

        /// <summary>
        /// Second half of a web-service install. It extracts, moves the folder into place, then
        /// runs IIS steps chosen by Util.VerificarSistemaOperacional. The two version checks are
        /// separate ifs, so when neither matches only the final message follows. Exceptions here
        /// are logged and the window stays open.
        /// </summary>
        public async void ButtonInstalarPrograma_OnClick_Continue_WebService()
        {
            try
            {
                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Download de aquivos de sistema realizado com sucesso!");
                UpdateRichText("Realizando unzip dos arquivos");

                await Task.Run(() => ExecuteExtractionAsyncWebService(_directoryDownloadFileProcessaSisWeb, _directoryDownloadProcessaSisWeb));

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Unzip dos arquivos realizado com sucesso.");
                UpdateRichText("Realizando a transferencia do WebService para a pasta raiz");

                await Task.Run(() => ExecuteCopiaEInstalacaoAsyncWebService());

                UpdateRichText("Transferencia do WebService para a pasta raiz realizado com sucesso.");

                RichTextBoxMain.Document.Blocks.Clear();

                var verificarSistemaOperacional = new Util.VerificarSistemaOperacional();

                if (verificarSistemaOperacional.IsWindows10())
                {
                    UpdateRichText("Realizando a habilitação do IIS e habilitação do POOL netframework4.5 no WINDOWS 10");

                    // A background thread prints status dots while the feature command runs. It is
                    // aborted once the awaited task returns, and that abort is what breaks the dot
                    // loop.
                    ThreadStart threadStart = new ThreadStart(ExecuteCommandVisualizaEstatus);
                    Thread t = new Thread(threadStart);
                    t.IsBackground = true;
                    t.Priority = ThreadPriority.AboveNormal;
                    t.Start();

                    await Task.Run(() => ExecuteHabilitaIssPoolWindows10());
                    t.Abort();

                    UpdateRichText("Habilitações Realizadas com sucesso!");

                    // The two installers run only on 64-bit systems. WaitForExit makes the first
                    // finish before the second starts, and both finish before the ODBC prompt.
                    if (Environment.Is64BitOperatingSystem)
                    {
                        var startInfo = new ProcessStartInfo(_pathProcessaSisWebOdbc64msi);
                        var proc = new Process();
                        proc.StartInfo = startInfo;
                        proc.Start();
                        proc.WaitForExit();

                        var startInfo2 = new ProcessStartInfo(_pathProcessaSisWebOdbc64vcredist);
                        var proc2 = new Process();
                        proc2.StartInfo = startInfo2;
                        proc2.Start();
                        proc2.WaitForExit();

                        // On 64-bit the prompt appears only when syswow64 exists. Yes opens the
                        // system32 odbcad32 and then reminds the technician to add a connection
                        // named gsnwebservice.
                        if (Directory.Exists(@"c:\windows\syswow64"))
                        {
                            if (MessageBox.Show(
                                    @"Caro Técnico, " +
                                    "\n" +
                                    "Favor Configurar os Drivers ODBC para 64 Bits. Deseja abrir?",
                                    "Alerta!",
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                            {
                                Process.Start(@"c:/windows/system32/odbcad32.exe");
                                MessageBox.Show(
                                    @"Caro Técnico, " +
                                    "\n" +
                                    "No ODBC cadaste uma nova conexão chamada gsnwebservice",
                                    "Alerta!",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                            }
                        }

                    }
                    else
                    {
                        // On 32-bit the prompt depends on System32 existing, and the same odbcad32
                        // path and reminder follow.
                        if (Directory.Exists(@"C:\Windows\System32"))
                        {
                            if (MessageBox.Show(
                                    @"Caro Técnico, " +
                                    "\n" +
                                    "Favor Configurar os Drivers ODBC para 32 Bits. Deseja abrir?",
                                    "Alerta!",
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                            {
                                Process.Start(@"c:/windows/system32/odbcad32.exe");
                                MessageBox.Show(
                                    @"Caro Técnico, " +
                                    "\n" +
                                    "No ODBC cadaste uma nova conexão chamada gsnwebservice",
                                    "Alerta!",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                            }
                        }
                    }
                    // IIS Manager opens whatever the ODBC answer was, closing the Windows 10
                    // branch.
                    Process.Start("inetmgr");
                }

                // Windows 7 branch: IIS features through pkgmgr, then ASP.NET 4.0 registration,
                // each with its own dots thread. Unlike the Windows 10 branch, no installers run
                // here.
                if (verificarSistemaOperacional.IsWindows7())
                {
                    UpdateRichText("Realizando a habilitação do IIS");

                    ThreadStart threadStart = new ThreadStart(ExecuteCommandVisualizaEstatus);
                    Thread t = new Thread(threadStart);
                    t.IsBackground = true;
                    t.Priority = ThreadPriority.AboveNormal;
                    t.Start();

                    await Task.Run(() => ExecuteHabilitaIss());
                    t.Abort();

                    UpdateRichText("Realizando a habilitação do POOL netframework4.0 no WINDOWS 7");

                    // A new Thread is needed for the second step because a thread that has been
                    // started cannot be started again.
                    ThreadStart threadStart2 = new ThreadStart(ExecuteCommandVisualizaEstatus);
                    Thread t2 = new Thread(threadStart2);
                    t2.IsBackground = true;
                    t2.Priority = ThreadPriority.AboveNormal;
                    t2.Start();

                    await Task.Run(() => ExecuteHabilitaPool());
                    t2.Abort();

                    UpdateRichText("Habilitações Realizadas com sucesso!");

                    if (Environment.Is64BitOperatingSystem)
                    {
                        if (Directory.Exists(@"c:\windows\syswow64"))
                        {
                            if (MessageBox.Show(
                                    @"Caro Técnico, " +
                                    "\n" +
                                    "Favor Configurar os Drivers ODBC para 64 Bits. Deseja abrir?",
                                    "Alerta!",
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                            {
                                Process.Start(@"c:/windows/system32/odbcad32.exe");
                                MessageBox.Show(
                                    @"Caro Técnico, " +
                                    "\n" +
                                    "No ODBC cadaste uma nova conexão chamada gsnwebservice",
                                    "Alerta!",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                            }
                        }
                    }
                    else
                    {
                        if (Directory.Exists(@"C:\Windows\System32"))
                        {
                            if (MessageBox.Show(
                                    @"Caro Técnico, " +
                                    "\n" +
                                    "Favor Configurar os Drivers ODBC para 32 Bits. Deseja abrir?",
                                    "Alerta!",
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                            {
                                Process.Start(@"c:/windows/system32/odbcad32.exe");
                                MessageBox.Show(
                                    @"Caro Técnico, " +
                                    "\n" +
                                    "No ODBC cadaste uma nova conexão chamada gsnwebservice",
                                    "Alerta!",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                            }
                        }
                    }
                    Process.Start("inetmgr");
                }


                // Reached after either version branch, or directly when neither matched.
                UpdateRichText("Sistema instalado completamente.");

                if (MessageBox.Show("Sistema instalado corretamente.", "Sucesso!", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    Close();
                }
            }
            catch (Exception e)
            {
                UpdateRichText(e.Message);
            }
        }
        /// <summary>
        /// Logs the error and the manual-process line; nothing further happens in this method.
        /// </summary>
        public async void ButtonInstalarPrograma_OnClick_Continue_Erro_WebService(Exception erro)
        {
            RichTextBoxMain.Document.Blocks.Clear();
            UpdateRichText("Erro no download. -> " + erro.Message);
            UpdateRichText("Inicializando proceso manual");
        }

        /// <summary>
        /// Extraction follows the same rule as the fresh install, so the zip's top-level
        /// PROCESSASISWEB folder lands at _directoryDownloadFolderProcessaSisWeb.
        /// </summary>
        internal void ExecuteExtractionAsyncWebService(string directoryDownloadFile, string directoryDownload)
        {
            ZipFile.ExtractToDirectory(directoryDownloadFile, directoryDownload);
        }
        /// <summary>
        /// Moves the extracted folder to C:\PROCESSASISWEB, whose previous copy
        /// ExecuteVerificationProcessaSisAsync already renamed with a timestamp.
        /// </summary>
        internal void ExecuteCopiaEInstalacaoAsyncWebService()
        {
            Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(_directoryDownloadFolderProcessaSisWeb, _pathProcessaSisWeb);
        }

        /// <summary>
        /// Enables IIS and WAS features on Windows 7 with pkgmgr /iu and a semicolon-separated list
        /// of feature names. The command runs through Util.ExecuteCommand, which receives this
        /// window. Errors are logged instead of thrown, so the caller goes on to the pool step.
        /// </summary>
        internal void ExecuteHabilitaIss()
        {
            try
            {
                string command = @"C:\Windows\System32\pkgmgr.exe";
                string args = "/iu:" +
                              "IIS-WebServerRole;IIS-WebServer;IIS-CommonHttpFeatures;IIS-StaticContent;" +
                              "IIS-DefaultDocument;IIS-DirectoryBrowsing;IIS-HttpErrors;IIS-HttpRedirect;" +
                              "IIS-ApplicationDevelopment;" +
                              "IIS-ASPNET;IIS-NetFxExtensibility;IIS-ASP;IIS-ISAPIExtensions;IIS-ISAPIFilter;" +
                              "IIS-HealthAndDiagnostics;" +
                              "IIS-HttpLogging;IIS-LoggingLibraries;IIS-RequestMonitor;IIS-HttpTracing;" +
                              "IIS-CustomLogging;" +
                              "IIS-Security;IIS-WindowsAuthentication;IIS-RequestFiltering;IIS-IPSecurity;" +
                              "IIS-Performance;" +
                              "IIS-HttpCompressionStatic;" +
                              "IIS-WebServerManagementTools;IIS-ManagementConsole;IIS-ManagementScriptingTools;" +
                              "IIS-ManagementService;" +
                              "WAS-WindowsActivationService;" +
                              "WAS-ProcessModel;WAS-NetFxEnvironment;WAS-ConfigurationAPI;" +
                              "NetFx3";

                var executeCommand = new Util.ExecuteCommand(this);
                executeCommand.ExecuteCommandSync(command, args);
            }
            catch (Exception e)
            {
                UpdateRichText(e.Message);
            }
        }
        /// <summary>
        /// cmd /c runs aspnet_regiis from the v4.0.30319 framework folder with -ir, and cmd exits
        /// when that command ends. Failures are logged and not rethrown.
        /// </summary>
        internal void ExecuteHabilitaPool()
        {
            try
            {
                string command = @"cmd";
                string args = @"/c C:\Windows\Microsoft.NET\Framework\v4.0.30319\aspnet_regiis.exe -ir";

                var executeCommand = new Util.ExecuteCommand(this);
                executeCommand.ExecuteCommandSync(command, args);
            }
            catch (Exception e)
            {
                UpdateRichText(e.Message);
            }
        }
        /// <summary>
        /// The dism command line is passed as PowerShell's arguments, and PowerShell runs it as a
        /// command. The /all switch also enables the features IIS-ASPNET45 depends on.
        /// </summary>
        internal void ExecuteHabilitaIssPoolWindows10()
        {
            try
            {
                string command = @"powershell.exe";
                string args = @"dism /online /enable-feature /all /featurename:IIS-ASPNET45";

                var executeCommand = new Util.ExecuteCommand(this);
                executeCommand.ExecuteCommandSync(command, args);
            }
            catch (Exception e)
            {
                UpdateRichText(e.Message);
            }
        }

        /// <summary>
        /// Starts a web-service install by mirroring ButtonInstalarPrograma_OnClick: verification
        /// on a worker thread, then DoDownloadFileWebService with the PROCESSASISWEB zip path.
        /// Early failures appear in an error box.
        /// </summary>
        private async void ButtonInstalarProgramaProcessaSis_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Inicializando processo de instalação do webservice...");
                UpdateRichText("Verificando arquivos e diretorios...");

                await Task.Run(ExecuteVerificationProcessaSisAsync);

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Arquivos verificados...");
                UpdateRichText("Realizando download dos arquivos do sistema...");

                var downloadFile = new Controller.DownloadFile(this, "https://downloads.example/PROCESSASISWEB.zip", _directoryDownloadFileProcessaSisWeb);

                downloadFile.DoDownloadFileWebService();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, @"OH GOD! WHY?!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Update variant of the web-service flow. It runs the same extraction and move as the
        /// install but no IIS, installer or ODBC steps, and it closes the window after the success
        /// box. Exceptions are logged.
        /// </summary>
        public async void ButtonInstalarPrograma_OnClick_Continue_WebServiceUpdate()
        {
            try
            {
                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Download de aquivos de sistema realizado com sucesso!");
                UpdateRichText("Realizando unzip dos arquivos");

                await Task.Run(() => ExecuteExtractionAsyncWebService(_directoryDownloadFileProcessaSisWeb, _directoryDownloadProcessaSisWeb));

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Unzip dos arquivos realizado com sucesso.");
                UpdateRichText("Realizando a transferencia do WebService para a pasta raiz");

                await Task.Run(() => ExecuteCopiaEInstalacaoAsyncWebService());

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Sistema Atualizado completamente.");

                if (MessageBox.Show("Sistema Atualizado corretamente.", "Sucesso!", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    Close();
                }
            }
            catch (Exception e)
            {
                UpdateRichText(e.Message);
            }
        }
        /// <summary>
        /// Logs the error and the manual-process line, and nothing else follows in this method.
        /// </summary>
        public async void ButtonInstalarPrograma_OnClick_Continue_Erro_WebServiceUpdate(Exception erro)
        {
            RichTextBoxMain.Document.Blocks.Clear();
            UpdateRichText("Erro no download. -> " + erro.Message);
            UpdateRichText("Inicializando proceso manual");
        }

        /// <summary>
        /// Web-service update start. The reminder comes before verification because verification
        /// renames C:\PROCESSASISWEB. The box offers only OK, so it informs the technician but
        /// cannot cancel the update.
        /// </summary>
        private async void ButtonAtualizarProgramaProcessaSis_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Inicializando processo de atualização do webservice...");
                UpdateRichText("Verificando arquivos e diretorios...");

                MessageBox.Show(@"Caro Técnico, " +
                                "\n" +
                                "Já parou o website?",
                    "Alerta!",
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);

                await Task.Run(ExecuteVerificationProcessaSisAsync);

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Arquivos verificados...");
                UpdateRichText("Realizando download dos arquivos do sistema...");

                var downloadFile = new Controller.DownloadFile(this, "https://downloads.example/PROCESSASISWEB.zip", _directoryDownloadFileProcessaSisWeb);

                downloadFile.DoDownloadFileWebServiceUpdate();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, @"OH GOD! WHY?!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// JRPDV update start, launched from InicializarAtualizarApenas. Verification prepares
        /// SYSTEM\Download and stops running program processes, then DoDownloadFileUpdate downloads
        /// into _pathJrsystemRaizDownloadFile. Early failures appear in an error box.
        /// </summary>
        private async void RealizarAtualizacaoProgramaJrpdv()
        {
            try
            {
                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Inicializando processo de atualização do JRPDV...");
                UpdateRichText("Verificando arquivos e diretorios...");

                await Task.Run(ExecuteVerificationJrpdvAsync);

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Arquivos verificados...");
                UpdateRichText("Realizando download dos arquivos do sistema...");

                var downloadFile = new Controller.DownloadFile(this, "https://downloads.example/JRPDVREF.zip", _pathJrsystemRaizDownloadFile);

                downloadFile.DoDownloadFileUpdate();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, @"OH GOD! WHY?!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Runs on a worker thread. The three folder checks only warn and never stop the flow, and
        /// the later CreateDirectory also creates any missing parent folders of SYSTEM\Download.
        /// After the download area is cleaned, running jrpdv and JRTecnico.WPF processes are
        /// killed.
        /// </summary>
        internal void ExecuteVerificationJrpdvAsync()
        {
            if (!Directory.Exists(_pathJrsystemRaiz))
            {
                MessageBox.Show("Pasta JRSYSTEM não encontrada!", "Alerta", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            if (!Directory.Exists(_pathJrsystemPdvRaiz))
            {
                MessageBox.Show("Pasta BIN do JRPDV em JRSYSTEM não encontrada!", "Alerta", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            if (!Directory.Exists(_pathJrsystemRaiz + "\\SYSTEM"))
            {
                MessageBox.Show("Pasta SYSTEM do JRPDV em JRSYSTEM não encontrada!", "Alerta", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            if (!Directory.Exists(_pathJrsystemRaizDownload))
            {
                Directory.CreateDirectory(_pathJrsystemRaizDownload);
            }
            if (File.Exists(_pathJrsystemRaizDownloadFile))
            {
                File.Delete(_pathJrsystemRaizDownloadFile);
            }
            if (Directory.Exists(_pathJrsystemRaizDownloadFolder))
            {
                Directory.Delete(_pathJrsystemRaizDownloadFolder, true);
            }

            // Killing the running programs lets their files be moved into the backup folders
            // during ExecuteCopiaEInstalacaoAsyncUpdate.
            Process[] JRPDV = Process.GetProcessesByName("jrpdv");
            if (JRPDV.Length != 0)
            {
                foreach (Process proc in JRPDV)
                {
                    proc.Kill();
                }
            }

            Process[] JRPDVTEC = Process.GetProcessesByName("JRTecnico.WPF");
            if (JRPDVTEC.Length != 0)
            {
                foreach (Process proc in JRPDVTEC)
                {
                    proc.Kill();
                }
            }
        }

        /// <summary>
        /// Second half of the update. It extracts into SYSTEM\Download and swaps the program files,
        /// then starts the updated executable and closes once OK is pressed. Any failure goes to
        /// ButtonInstalarPrograma_OnClick_Continue_Erro_Update, which also closes the window.
        /// </summary>
        public async void ButtonInstalarPrograma_OnClick_Continue_Update()
        {
            try
            {
                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Download de aquivos de sistema realizado com sucesso!");
                UpdateRichText("Realizando unzip dos arquivos");

                await Task.Run(() => ExecuteExtractionAsyncUpdate(_pathJrsystemRaizDownloadFile, _pathJrsystemRaizDownload));

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Unzip dos arquivos realizado com sucesso.");
                UpdateRichText("Realizando a atualização do JRPDV/TEC");

                await Task.Run(() => ExecuteCopiaEInstalacaoAsyncUpdate());

                RichTextBoxMain.Document.Blocks.Clear();
                UpdateRichText("Sistema atualizado com sucesso!");

                if (MessageBox.Show("Sistema atualizado corretamente.", "Sucesso!", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    Process.Start(_pathJrsystemPdvRaizProgram);
                    Close();
                }
            }
            catch (Exception e)
            {
                ButtonInstalarPrograma_OnClick_Continue_Erro_Update(e);
            }
        }
        /// <summary>
        /// Logs the error and closes the window after the alert. No retry or manual path is offered
        /// for an update.
        /// </summary>
        public void ButtonInstalarPrograma_OnClick_Continue_Erro_Update(Exception erro)
        {
            RichTextBoxMain.Document.Blocks.Clear();
            UpdateRichText("Erro no download. -> " + erro.Message);

            if (MessageBox.Show("Erro no download. Verifique sua conexão. -> ", "Alerta!", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                Close();
            }
        }

        /// <summary>
        /// The update zip is extracted under SYSTEM\Download, so its top-level JRPDVREF folder
        /// lands at _pathJrsystemRaizDownloadFolder.
        /// </summary>
        internal void ExecuteExtractionAsyncUpdate(string directoryDownloadFile, string directoryDownload)
        {
            ZipFile.ExtractToDirectory(directoryDownloadFile, directoryDownload);
        }
        /// <summary>
        /// Replaces only the top-level files of the two program folders. Current files go into a
        /// sibling named after the folder plus "Backup" and a ddMMyyyyHHmm stamp, so
        /// C:\JRSystem\BIN\JRPDV\bin is backed up to C:\JRSystem\BIN\JRPDV\binBackup followed by 12
        /// digits. The new top-level files are then moved in, and subfolders on both sides are left
        /// untouched.
        /// </summary>
        internal void ExecuteCopiaEInstalacaoAsyncUpdate()
        {
            if (Directory.Exists(_pathJrsystemPdvRaiz))
            {
                var dir = _pathJrsystemPdvRaiz + "Backup" + DateTime.Now.ToString("ddMMyyyyHHmm");
                Directory.CreateDirectory(dir);
                IEnumerable<FileInfo> fi2 = Directory.EnumerateFiles(_pathJrsystemPdvRaiz, "*.*").Select(path => new FileInfo(path));

                foreach (var fileInfo in fi2)
                {
                    // FileInfo.MoveTo throws if the backup already holds a file with the same
                    // name. That happens when two updates run within the same minute and reuse one
                    // backup folder.
                    fileInfo.MoveTo(Path.Combine(dir, fileInfo.Name));
                }
            }

            if (Directory.Exists(_pathJrsystemPdvTecnicoRaiz))
            {
                var dir = _pathJrsystemPdvTecnicoRaiz + "Backup" + DateTime.Now.ToString("ddMMyyyyHHmm");
                Directory.CreateDirectory(dir);
                IEnumerable<FileInfo> fi2 = Directory.EnumerateFiles(_pathJrsystemPdvTecnicoRaiz, "*.*").Select(path => new FileInfo(path));

                foreach (var fileInfo in fi2)
                {
                    fileInfo.MoveTo(Path.Combine(dir, fileInfo.Name));
                }
            }


            // MoveTo does not create directories, so _pathJrsystemPdvRaiz must exist at this
            // point. Because its top-level files were just moved to the backup, the incoming names
            // do not collide.
            IEnumerable<FileInfo> fi = Directory.EnumerateFiles(_pathJrsystemRaizDownloadFolderJrSystemJrpdv, "*.*").Select(path => new FileInfo(path));

            foreach (var fileInfo in fi)
            {
                fileInfo.MoveTo(Path.Combine(_pathJrsystemPdvRaiz, fileInfo.Name));
            }

            // Same move for the technical application. It relies on _pathJrsystemPdvTecnicoRaiz
            // existing and having been emptied of top-level files by the backup step.
            IEnumerable<FileInfo> fiTec = Directory.EnumerateFiles(_pathJrsystemRaizDownloadFolderJrSystemJrpdvTec, "*.*").Select(path => new FileInfo(path));

            foreach (var fileInfo in fiTec)
            {
                fileInfo.MoveTo(Path.Combine(_pathJrsystemPdvTecnicoRaiz, fileInfo.Name));
            }
        }
    }
}
