/*
 * Runs the console flasher tool as a separate process with one file path and checks the tail of
 * its standard output for the failure messages. On Windows the exe is started directly; elsewhere
 * it is started through mono.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Flasher.Tests
{
    public class CommandLineToolTests
    {
        /// <summary>
        /// Starts the console tool as the README says and returns what it printed
        /// (under Mono after a line of its own about PresentationFramework)
        /// </summary>
        private static string Run(string argument)
        {
            string tool = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlasherToolCommandLine.exe");
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            // The argument is quoted so a path with spaces arrives as one argument; under mono the
            // quoted tool path comes first.
            var start = new ProcessStartInfo(windows ? tool : "mono", (windows ? "" : "\"" + tool + "\" ") + "\"" + argument + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process tool_process = Process.Start(start))
            {
                // Output is read to the end before WaitForExit so a full output pipe can't hold
                // the tool; carriage returns are removed so the expected text matches on every
                // platform.
                string output = tool_process.StandardOutput.ReadToEnd();
                tool_process.WaitForExit();
                return output.Replace("\r", "");
            }
        }

        [Fact]
        public void AMissingFileIsNotFound()
        {
            // The leading "\n" lets EndsWith also match when these lines are the whole output; the
            // expected tail ends with a line holding 0.
            Assert.EndsWith("\nFile Not Found\nProgramming Failed\n0\n", "\n" + Run(Path.Combine(Path.GetTempPath(), "missing.hex")));
        }

        [Fact]
        public void AFileThatIsNotHexIsInvalid()
        {
            // GetTempFileName creates an empty file, which exists but holds no hex records.
            string file = Path.GetTempFileName();
            Assert.EndsWith("\nHexfile invalid\nProgramming Failed\n", "\n" + Run(file));
        }
    }
}
