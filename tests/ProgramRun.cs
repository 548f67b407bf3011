using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using SyvaRel.PhoneStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyvaRel.Tests
{
    /// <summary>
    /// The built program started as the README starts it, with its own profiles and registry.
    /// </summary>
    public class ProgramRun : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "syvarel-" + Guid.NewGuid().ToString("N"));
        public readonly BlockingCollection<string> Output = new BlockingCollection<string>();
        public Process Program;
        private bool restarted = false;

        public string Profiles
        {
            get { return Path.Combine(Folder, "config", Constants.PROGRAM_NAME, "Profiles"); }
        }

        public ProgramRun()
        {
            Directory.CreateDirectory(Profiles);
        }

        public void Profile(string fileName, string text)
        {
            File.WriteAllText(Path.Combine(Profiles, fileName), text);
        }

        public void Start()
        {
            // tests/bin/CONFIG/net48 -> src/bin/CONFIG/net48
            string here = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            string exe = Path.GetFullPath(Path.Combine(here, "..", "..", "..", "..", "src", "bin", new DirectoryInfo(here).Parent.Name, "net48", "SyvaRel.exe"));
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Folder, "config");
            start.EnvironmentVariables["HOME"] = Folder;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            Program = Process.Start(start);
            DataReceivedEventHandler keep = delegate (object sender, DataReceivedEventArgs e) { if (e.Data != null) Output.Add(e.Data); };
            Program.OutputDataReceived += keep;
            Program.ErrorDataReceived += keep;
            Program.BeginOutputReadLine();
            Program.BeginErrorReadLine();
        }

        public TestPhone Connect(string version = "40")
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    TestPhone phone = new TestPhone(version, Folder);
                    // The PC asks for the version first; the phone answers before any command.
                    Assert.Equal("VERSION \"1\"", phone.Next());
                    return phone;
                }
                catch (SocketException)
                {
                    // Now and then Mono's Windows Forms cannot open the X display at start (seen
                    // under Xvfb, about one run in ten): the program is started once more.
                    if (Program.HasExited && !restarted)
                    {
                        restarted = true;
                        Start();
                    }
                    if (i == 100)
                        throw new Exception("The program did not listen; it printed: " + string.Join("\n", Output.ToArray()));
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// The first line of the program's output that holds text.
        /// </summary>
        public string Printed(string text, int seconds = 10)
        {
            return TestPhone.Take(Output, delegate (string line) { return line.Contains(text); }, seconds);
        }

        public void Dispose()
        {
            if (!Program.HasExited)
                Program.Kill();
            Program.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// The phone stand-in, with what it prints kept for the test.
    /// </summary>
    public class TestPhone
    {
        public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
        public readonly Phone Phone;

        public TestPhone(string version, string pictureFolder)
        {
            Phone = new Phone(Lines.Add);
            Phone.Version = version;
            Phone.PictureFolder = pictureFolder;
            Phone.Connect("127.0.0.1", Constants.WIFI_PORT);
        }

        public void Say(params string[] commands)
        {
            foreach (string command in commands)
                Assert.True(Phone.Command(command), command);
        }

        /// <summary>
        /// Chooses name from the main menu.
        /// </summary>
        public void Pick(string name)
        {
            Say("apps");
            Expect("MENU");
            Say("pick " + name);
        }

        /// <summary>
        /// The next packet the phone printed, leaving out alive requests.
        /// </summary>
        public string Next(int seconds = 10)
        {
            return Take(Lines, delegate (string line) { return line != "ALIVE"; }, seconds);
        }

        /// <summary>
        /// The first packet the phone printed that starts with start; those before it are passed.
        /// </summary>
        public string Expect(string start, int seconds = 10)
        {
            return Take(Lines, delegate (string line) { return line.StartsWith(start); }, seconds);
        }

        public static string Take(BlockingCollection<string> lines, Predicate<string> wanted, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            string line;
            while (lines.TryTake(out line, end - DateTime.Now > TimeSpan.Zero ? end - DateTime.Now : TimeSpan.Zero))
            {
                if (wanted(line))
                    return line;
            }
            throw new TimeoutException("nothing wanted came within " + seconds + " s");
        }
    }
}
