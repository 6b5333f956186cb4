// Stand-in, para compilar apenas, da biblioteca COM do Windows "Windows Script Host Object Model"
// (IWshRuntimeLibrary). Compilado só fora do Windows; no Windows o projeto usa a biblioteca COM real.
// Declara apenas o que MainWindow chama para criar os atalhos na área de trabalho.

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string pathLink);
    }

    public interface IWshShortcut
    {
        string Arguments { get; set; }
        string TargetPath { get; set; }
        int WindowStyle { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }

        void Save();
    }
}
