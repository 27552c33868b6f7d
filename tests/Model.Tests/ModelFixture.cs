using System;
using System.Diagnostics;
using System.IO;

namespace Model.Tests
{
    /// <summary>
    /// Starts two board stand-ins (stubs/board/board.sh): a short run on <see cref="Port"/>, a long one on
    /// <see cref="LongPort"/>; makes a temporary working folder holding the shipped tools.json the current directory.
    /// </summary>
    public sealed class ModelFixture : IDisposable
    {
        public const string Port = "/dev/ttyS92";
        public const string LongPort = "/dev/ttyS93";
        public const int Points = 6;

        private readonly string script;
        private readonly string previousDirectory = Environment.CurrentDirectory;

        public ModelFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "board", "board.sh")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            script = Path.Combine(dir, "stubs", "board", "board.sh");
            Run("start " + Port + " --points " + Points + " --per-answer 4");
            Run("start " + LongPort + " --points 100000 --per-answer 1");
            WorkFolder = Path.Combine(Path.GetTempPath(), "model-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(WorkFolder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tools.json"), Path.Combine(WorkFolder, "tools.json"));
            Environment.CurrentDirectory = WorkFolder;
        }

        public string WorkFolder { get; private set; }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(WorkFolder, true);
            Run("stop " + Port);
            Run("stop " + LongPort);
        }

        private void Run(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + script + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("board.sh " + arguments + " failed: " + output);
                }
            }
        }
    }
}
