using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// each test runs a whole app, whose screens follow the clock: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AndroidHost.Tests
{
    /// <summary>The host (stubs/AndroidHost, from its own output folder) run with commands on its standard input.</summary>
    static class HostRun
    {
        /// <summary>The host's output for these commands against the API at apiUrl, with a new data folder (a new install).</summary>
        public static string Output(string apiUrl, params string[] commands)
        {
            var data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                return OutputIn(data, apiUrl, commands);
            }
            finally
            {
                if (Directory.Exists(data))
                    Directory.Delete(data, true);
            }
        }

        /// <summary>The host's output for these commands with this data folder (the same folder again: the app started again).</summary>
        public static string OutputIn(string data, string apiUrl, params string[] commands)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Wolf.sln")))
                dir = dir.Parent;
            var configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
            var host = Path.Combine(dir.FullName, "stubs", "AndroidHost", "bin", configuration, "net10.0", "AndroidHost.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in new[] { host, "--api", apiUrl, "--data", data })
                start.ArgumentList.Add(arg);
            using (var process = Process.Start(start))
            {
                var read = process.StandardOutput.ReadToEndAsync();
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(180000), "the host did not end");
                return read.Result;
            }
        }
    }
}
