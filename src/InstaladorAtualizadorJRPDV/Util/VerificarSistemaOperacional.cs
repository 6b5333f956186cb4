/*
 * Detects Windows 10 or Windows 7 by prefix-matching the ProductName value from the registry's
 * current-version key.
 */
using Microsoft.Win32;

namespace InstaladorAtualizadorJRPDV.Util
{
    public class VerificarSistemaOperacional
    {
        private const string ChaveVersaoWindows = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        public bool IsWindows10()
        {
            // Because this is a prefix match, a name such as "Windows 10 Pro" also counts as
            // Windows 10.
            return ObterNomeProduto().StartsWith("Windows 10");
        }

        public bool IsWindows7()
        {
            return ObterNomeProduto().StartsWith("Windows 7");
        }

        private static string ObterNomeProduto()
        {
            return (string)Registry.GetValue(ChaveVersaoWindows, "ProductName", "");
        }
    }
}
