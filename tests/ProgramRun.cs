/*
 * Starts a program built next to the tests as a separate dotnet process and returns its exit code
 * with the full text of stdout and stderr. Each argument is passed through ArgumentList, so no
 * quoting is needed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Dorvevex.Tests
{
    /// <summary>
    /// Runs one of the programs from the test output folder as a process (they end with
    /// Environment.Exit on failure).
    /// </summary>
    internal static class ProgramRun
    {
        internal static (int ExitCode, string Out, string Error) Run(string program, params string[] args)
        {
            // DOTNET_HOST_PATH, when it is set, names the host that runs the tests; otherwise
            // 'dotnet' is found on the path.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            using (var process = Process.Start(start))
            {
                // Stdout is read asynchronously while stderr is read synchronously. Reading the
                // two one after the other could block if the child fills the pipe that is not
                // being read.
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEnd();
                // Both streams have reached their end by this point, and after the wait ExitCode
                // is valid.
                process.WaitForExit();
                return (process.ExitCode, output.Result, error);
            }
        }
    }
}
