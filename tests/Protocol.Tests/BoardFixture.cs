using System;
using System.Diagnostics;
using System.IO;

namespace Protocol.Tests
{
    /// <summary>
    /// Starts the board stand-in (stubs/board/board.sh) on <see cref="Port"/> and a pty pair with nobody on the other
    /// end on <see cref="SilentPort"/>; stops both when the tests are done.
    /// </summary>
    public sealed class BoardFixture : IDisposable
    {
        public const string Port = "/dev/ttyS90";
        public const string SilentPort = "/dev/ttyS91";
        public const int Points = 5;

        private readonly string script;

        public BoardFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "board", "board.sh")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            script = Path.Combine(dir, "stubs", "board", "board.sh");
            OptionsFile = Path.Combine(Path.GetTempPath(), "protocol-tests-options.bin");
            Run("start " + Port + " --points " + Points + " --per-answer 2 --options " + OptionsFile);
            Run("start " + SilentPort + " --no-board");
        }

        /// <summary>Where the stand-in writes the data of each DEFINE it receives.</summary>
        public string OptionsFile { get; private set; }

        public void Dispose()
        {
            Run("stop " + Port);
            Run("stop " + SilentPort);
            File.Delete(OptionsFile);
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
