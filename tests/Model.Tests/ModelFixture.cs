using System;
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

        private readonly string previousDirectory = Environment.CurrentDirectory;

        public ModelFixture()
        {
            BoardScript.Run("start " + Port + " --points " + Points + " --per-answer 4");
            BoardScript.Run("start " + LongPort + " --points 100000 --per-answer 1");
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
            BoardScript.Run("stop " + Port);
            BoardScript.Run("stop " + LongPort);
        }
    }
}
