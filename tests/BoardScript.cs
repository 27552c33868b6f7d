/*
 * Climbs from the test binaries' folder until it finds stubs/board/board.sh, runs that script
 * under bash with the given arguments, and throws with the script's output if it exits with a
 * nonzero code.
 */
using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs stubs/board/board.sh, which starts and stops the board stand-in; shared by the test projects that drive it.
/// </summary>
internal static class BoardScript
{
    public static void Run(string arguments)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // If no ancestor holds the script, GetDirectoryName of the root returns null and
        // Path.Combine then throws ArgumentNullException, so the loop does not run forever.
        while (!File.Exists(Path.Combine(dir, "stubs", "board", "board.sh")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + Path.Combine(dir, "stubs", "board", "board.sh") + "\" " + arguments)
        {
            UseShellExecute = false,
            RedirectStandardError = true,
            RedirectStandardOutput = true
        };
        using (Process process = Process.Start(info))
        {
            // The message holds all of standard output followed by all of standard error, not
            // interleaved.
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException("board.sh " + arguments + " failed: " + output);
            }
        }
    }
}
