namespace Norvevex.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    /// <summary>
    /// An app started as `dotnet AndroidHost.dll participant|follower` does, in a process of its own
    /// (a phone starts an app anew each time), with this process's settings; commands go in on
    /// standard input and each screen comes back up to the host's end-of-screen line.
    /// </summary>
    public sealed class HostProcess : IDisposable
    {
        private readonly Process _process;

        public HostProcess(string app)
        {
            var start = new ProcessStartInfo("dotnet", "AndroidHost.dll " + app)
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            start.Environment["LANG"] = start.Environment["LC_ALL"] = "C.UTF-8";
            _process = Process.Start(start);
            _process.ErrorDataReceived += (sender, e) => { };
            _process.BeginErrorReadLine();
            FirstScreen = ReadScreen();
        }

        public string FirstScreen { get; private set; }

        public string Run(string command)
        {
            _process.StandardInput.WriteLine(command);
            return ReadScreen();
        }

        public string Screen()
        {
            return Run("show");
        }

        public void Dispose()
        {
            try
            {
                _process.StandardInput.WriteLine("quit");
                if (!_process.WaitForExit(5000))
                {
                    _process.Kill();
                }
            }
            catch (IOException)
            {
            }

            _process.Dispose();
        }

        private string ReadScreen()
        {
            var screen = new StringBuilder();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null && line != AndroidHost.Program.EndOfScreen)
            {
                screen.AppendLine(line);
            }

            return screen.ToString();
        }
    }
}
