using System;
using System.IO;

namespace Protocol.Tests
{
    /// <summary>
    /// Starts the board stand-in (stubs/board/board.sh) on <see cref="Port"/> and a pty pair with nobody on the other
    /// end on <see cref="SilentPort"/>; stops both, and a stand-in a test started on <see cref="OtherPort"/>, when the tests
    /// are done.
    /// </summary>
    public sealed class BoardFixture : IDisposable
    {
        public const string Port = "/dev/ttyS90";
        public const string SilentPort = "/dev/ttyS91";
        public const string OtherPort = "/dev/ttyS94";
        public const int Points = 5;

        public BoardFixture()
        {
            OptionsFile = Path.Combine(Path.GetTempPath(), "protocol-tests-options.bin");
            BoardScript.Run("start " + Port + " --points " + Points + " --per-answer 2 --options " + OptionsFile);
            BoardScript.Run("start " + SilentPort + " --no-board");
        }

        /// <summary>Where the stand-in writes the data of each DEFINE it receives.</summary>
        public string OptionsFile { get; private set; }

        public void Dispose()
        {
            BoardScript.Run("stop " + Port);
            BoardScript.Run("stop " + SilentPort);
            BoardScript.Run("stop " + OtherPort);
            File.Delete(OptionsFile);
        }
    }
}
