/*
 * Runs an external command with no window, blocks until it exits, and passes its captured standard
 * output to MainWindow.UpdateRichText.
 */
using System.Diagnostics;

namespace InstaladorAtualizadorJRPDV.Util
{
    public class ExecuteCommand
    {
        private readonly MainWindow _mainWindow;

        public ExecuteCommand(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
        }

        public void ExecuteCommandSync(string command, string args)
        {
            var startInfo = new ProcessStartInfo(command, args)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };

            using (var proc = Process.Start(startInfo))
            {
                // Output is read to the end before WaitForExit, because waiting first could hang
                // if the child fills the redirected pipe.
                var result = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();

                _mainWindow.UpdateRichText(result);
            }
        }
    }
}
