/*
 * Stand-in for the application installer that InstallationProcess.RunInstallApplication downloads and
 * starts. It installs nothing: it takes the new version from its own file name (the text after the last
 * '_', e.g. SensorPalSetup_2.6.0.0.exe gives 2.6.0.0), writes it to software_version.txt in the
 * application folder named by install_dir.txt (%LOCALAPPDATA%\DortaTor\SensorPal, written by the
 * launcher), and exits 0. The arguments (/c /S /v/qn) are ignored.
 */
using System;
using System.IO;

namespace SensorPalSetup
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string name = Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location);
            string version = name.Substring(name.LastIndexOf('_') + 1);
            string installDirFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "DortaTor", "SensorPal", "install_dir.txt");
            string appFolder = File.ReadAllText(installDirFile).Trim();
            File.WriteAllText(Path.Combine(appFolder, "software_version.txt"), version + Environment.NewLine);
            return 0;
        }
    }
}
