using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Utilities
{
    /// <summary>
    /// Copies files off the calling thread, reporting progress.
    /// </summary>
    public static class Copier
    {
        private const int BufferSize = 81920;

        /// <summary>
        /// Copies each source file to its destination path (overwriting it), in turn.
        /// </summary>
        /// <param name="sourceToDestination">source path to destination path</param>
        /// <param name="progress">called after each block with the percentage (0-100) of all bytes copied so far</param>
        public static Task CopyFiles(Dictionary<string, string> sourceToDestination, Action<double> progress)
        {
            return Task.Run(() =>
            {
                long total = 0;
                foreach (string source in sourceToDestination.Keys)
                {
                    total += new FileInfo(source).Length;
                }

                long copied = 0;
                byte[] buffer = new byte[BufferSize];
                foreach (KeyValuePair<string, string> pair in sourceToDestination)
                {
                    using (FileStream input = File.OpenRead(pair.Key))
                    using (FileStream output = File.Create(pair.Value))
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            copied += read;
                            progress?.Invoke(total == 0 ? 100.0 : copied * 100.0 / total);
                        }
                    }
                }
                progress?.Invoke(100.0);
            });
        }
    }
}
