// Stand-in for the outside registration tool commonToolReg.exe, which cannot be had here. The same
// program stands at <INSTALLDIR>\install (the 2.0 tool, for Visual Studio 8.0 and 9.0) and at
// <INSTALLDIR>\install\netf40 (the 4.0 tool, for Visual Studio 10.0). Visual Studio and the provider
// are only registry values under HKEY_LOCAL_MACHINE.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

class CommonToolReg
{
    private const string COMMON_TOOLS_KEY = "HKEY_LOCAL_MACHINE\\SOFTWARE\\IBM\\CommonTools";
    private const string VISUAL_STUDIO_KEY = "SOFTWARE\\Microsoft\\VisualStudio\\";
    private const string VSAI2008_PACKAGE = "{109809AA-6C79-4287-ACE1-F34A725EE0A9}";
    private const string VSAI2010_PACKAGE = "{1a1d2d85-ed10-48c5-83cf-b916629793cd}";
    private static readonly string[] VS2008_VERSIONS = new string[] { "8.0", "9.0" };
    private static readonly string[] VS2010_VERSIONS = new string[] { "10.0" };

    static int Main(string[] args)
    {
        // The path keeps the backslashes that the caller ran it with.
        string location = Assembly.GetExecutingAssembly().Location.Replace('\\', '/');
        bool is40 = Path.GetFileName(Path.GetDirectoryName(location)) == "netf40";
        string[] versions = is40 ? VS2010_VERSIONS : VS2008_VERSIONS;
        string package = is40 ? VSAI2010_PACKAGE : VSAI2008_PACKAGE;

        switch (args.Length > 0 ? args[0] : "")
        {
            case "/checkprovider":
                object level = Registry.GetValue(COMMON_TOOLS_KEY, is40 ? "PROVIDER40LEVEL" : "PROVIDER20LEVEL", null);
                if (level == null || level.ToString().Length == 0)
                {
                    return 10;
                }
                return level.ToString() == Assembly.GetExecutingAssembly().GetName().Version.ToString() ? 0 : 11;
            case "/commontoolinstall":
                int exitCode = 2;
                foreach (string version in versions)
                {
                    string vsInstallDir = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\" + VISUAL_STUDIO_KEY + version, "InstallDir", "");
                    if (vsInstallDir == null || vsInstallDir.Trim().Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        Registry.LocalMachine.CreateSubKey(PackageKey(version, package)).Close();
                        exitCode = 0;
                    }
                    catch (Exception)
                    {
                        return 6;
                    }
                }
                return exitCode;
            case "/VSAI2008Helpinstall":
                return IsRegistered(VS2008_VERSIONS, VSAI2008_PACKAGE) ? 0 : 1;
            case "/VSAI2010Helpinstall":
                return IsRegistered(VS2010_VERSIONS, VSAI2010_PACKAGE) ? 0 : 1;
            default:
                return 1;
        }
    }

    private static string PackageKey(string version, string package)
    {
        return VISUAL_STUDIO_KEY + version + "\\Packages\\" + package;
    }

    private static bool IsRegistered(string[] versions, string package)
    {
        foreach (string version in versions)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(PackageKey(version, package));
            if (key != null)
            {
                key.Close();
                return true;
            }
        }
        return false;
    }
}
