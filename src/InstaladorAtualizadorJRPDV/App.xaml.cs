/*
 * Opens the main window at startup and, if any command-line argument equals "/atualizar", calls
 * InicializarAtualizarApenas on the window after it is shown.
 */
using System.Linq;
using System.Windows;

namespace InstaladorAtualizadorJRPDV
{
    public partial class App
    {
        private void App_OnStartup(object sender, StartupEventArgs e)
        {
            var mainWindow = new MainWindow();
            mainWindow.Show();

            if (e.Args.Contains("/atualizar"))
            {
                mainWindow.InicializarAtualizarApenas();
            }
        }
    }
}
