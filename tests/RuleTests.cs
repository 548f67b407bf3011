using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace SyvaRel.Tests
{
    /// <summary>
    /// Profiles, the registry and the rules the jobs rest on, called in this process.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void KeyMapAndFileActionProfilesAreSavedAndReadBack()
        {
            // A fresh folder per run keeps profiles from other runs out of this test.
            string folder = Path.Combine(Path.GetTempPath(), "syvarel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Profiles"));
            // Profile reads and writes go to this folder from here on.
            Presenter.userDataPath = folder;
            try
            {
                File.WriteAllText(Path.Combine(folder, "Profiles", "old.txt"),
                    "# my editor\r\nEXECUTABLE=\r\nTEXT=Editor\r\nkeys\r\n[End]\r\nHELP=Help\r\n[End]\r\n1=A\r\nFIRE=Enter\r\nstray line\r\n");
                KeyMapObj keys = new KeyMapObj();
                application.keyMapToRAM("old", keys, "", true);
                // The name comes from the file name, TEXT keeps its inner line break, and the
                // comment and the stray line are not taken as keys.
                Assert.Equal(new[] { "old", "Editor\r\nkeys", "Help", "A", "Enter" }, new[] { keys.NAME, keys.APP_TEXT, keys.HELP_TEXT, keys.NUM1, keys.NUM_FIRE });

                keys.NAME = "new";
                keys.NUM1 = "Ctrl + B";
                // Saving under a new NAME moves the profile: old.txt goes and new.txt is written.
                application.saveKeyMap("old", keys, "", true);
                Assert.False(File.Exists(Path.Combine(folder, "Profiles", "old.txt")));
                string saved = File.ReadAllText(Path.Combine(folder, "Profiles", "new.txt"));
                // Comment lines are kept on save; lines that are no known entry are dropped.
                Assert.Contains("# my editor", saved);
                Assert.DoesNotContain("stray line", saved);
                KeyMapObj again = new KeyMapObj();
                application.keyMapToRAM("new", again, "", true);
                Assert.Equal(new[] { "Editor\r\nkeys", "Help", "Ctrl + B", "Enter" }, new[] { again.APP_TEXT, again.HELP_TEXT, again.NUM1, again.NUM_FIRE });

                File.WriteAllText(Path.Combine(folder, "Profiles", "open.txt"), "NAME=open\r\nPATH=/bin/old\r\nPARAMETERS=-o\r\n");
                OpenFileActionObj action = new OpenFileActionObj();
                action.NAME = "opened";
                action.PATH = "/usr/bin/touch";
                action.PARAMETERS = "a file";
                // As with key maps, a file action saved under a new NAME is read back by that name
                // and its old file removed.
                application.openFileActionSave("open", action, "", true);
                OpenFileActionObj read = new OpenFileActionObj();
                application.openFileActionToRam("opened", read);
                Assert.Equal(new[] { "opened", "/usr/bin/touch", "a file" }, new[] { read.NAME, read.PATH, read.PARAMETERS });
                Assert.False(File.Exists(Path.Combine(folder, "Profiles", "open.txt")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RegistryKeepsKeyStacksAffiliateSettingsAndLogonStart()
        {
            // Every key tree the test or the code under test writes, so that the finally block can
            // delete them; false means a missing one throws nothing.
            string[] made = { "Software\\Bluetooth Remote Control", "Software\\IVT Corporation", "Software\\Toshiba", "Software\\eSellerate", "Software\\" + Constants.REGISTRY_KEY_NAME };
            try
            {
                AccessRegistry registry = new AccessRegistry();
                registry.saveKey("KEY-1234");
                Assert.Equal("KEY-1234", registry.getKey());

                Assert.False(registry.detectBlueSoleilStack());
                Registry.CurrentUser.CreateSubKey("Software\\IVT Corporation\\BlueSoleil").Close();
                Assert.True(registry.detectBlueSoleilStack());

                string ports = "Software\\Toshiba\\BluetoothStack\\V1.0\\localCOM\\";
                // "0" stands for no matching port.
                Assert.Equal("0", registry.getToshibaCOMPort(new[] { "COM3", "COM4" }));
                RegistryKey com3 = Registry.CurrentUser.CreateSubKey(ports + "COM3");
                com3.SetValue("Owner", "Other");
                com3.SetValue("Profile", 4353);
                RegistryKey com4 = Registry.CurrentUser.CreateSubKey(ports + "COM4");
                com4.SetValue("Owner", "LocalCOM");
                com4.SetValue("Profile", 4353);
                // Both ports have the same Profile, so the Owner decides: COM3's "Other" is passed
                // over.
                Assert.Equal("COM4", registry.getToshibaCOMPort(new[] { "COM3", "COM4" }));

                Registry.CurrentUser.CreateSubKey("Software\\eSellerate\\Affiliates\\PUBLISHER_ID_PLACEHOLDER\\SKU_ID_PLACEHOLDER").SetValue("URL", "http://localhost/shop");
                Assert.Equal("http://localhost/shop", registry.getAffiliateKey());

                // With no value stored, ShowDesktop is 1; the string "0" later reads as 0.
                Assert.Equal(1, new Settings().ShowDesktop);
                Registry.CurrentUser.CreateSubKey("Software\\" + Constants.REGISTRY_KEY_NAME).SetValue("ShowDesktop", "0");
                Assert.Equal("0", registry.readRegistryString("HKEY_CURRENT_USER", "Software\\" + Constants.REGISTRY_KEY_NAME, "ShowDesktop"));
                Assert.Equal(0, new Settings().ShowDesktop);

                string run = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
                registry.saveAutomaticLaunchProgram(true);
                Assert.NotNull(Registry.CurrentUser.OpenSubKey(run).GetValue(Constants.PROGRAM_NAME));
                registry.saveAutomaticLaunchProgram(false);
                Assert.Null(Registry.CurrentUser.OpenSubKey(run).GetValue(Constants.PROGRAM_NAME));
            }
            finally
            {
                foreach (string key in made)
                    Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void WriteSendsAPacketOver4090BytesInFramesEachAfterTheLastAck()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TcpClient phone = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            TcpClient pc = listener.AcceptTcpClient();
            // The constructor is skipped and only the private phone field is set, which is all
            // this test gives Write.
            Presenter presenter = (Presenter)FormatterServices.GetUninitializedObject(typeof(Presenter));
            typeof(Presenter).GetField("phone", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(presenter, pc);
            Write write = new Write(presenter);
            byte[] packet = new byte[9000];
            // A fixed seed keeps the packet the same on every run.
            new Random(1).NextBytes(packet);

            write.write(packet);
            MemoryStream sent = new MemoryStream();
            // 4090 payload bytes plus a 2-byte length make 4092; 9000 − 2 × 4090 = 820 bytes are
            // left for the last frame, 822 with its length.
            foreach (int size in new[] { 4092, 4092, 822 })
            {
                byte[] frame = new byte[size];
                for (int read = 0; read < size; )
                    read += phone.GetStream().Read(frame, read, size - read);
                // The length counts the payload only and is sent high byte first.
                Assert.Equal(size - 2, (frame[0] << 8) | frame[1]);
                sent.Write(frame, 2, size - 2);
                Thread.Sleep(300);
                // After 300 ms nothing more has come, so the next frame waits for the ack.
                Assert.Equal(0, phone.Available);
                // Stands in for the phone's ack and lets the next frame go.
                write.signal();
            }
            Assert.Equal(packet, sent.ToArray());
            write.kill();
            listener.Stop();
        }

        [Theory]
        [InlineData("Ctrl + Shift + F5", true, "^(+({F5}))", false)]
        [InlineData("Alt + Tab", true, "%({TAB})", false)]
        [InlineData("Rep + Right Arrow", true, "{RIGHT}", true)]
        [InlineData("A", true, "a", false)]
        [InlineData("<None>", false, "", false)]
        public void KeyMapEntriesBecomeSendKeysText(string entry, bool sends, string keys, bool repeat)
        {
            // Invoke writes the ref and out results back into this array.
            object[] arguments = { entry, "", false };
            MethodInfo generate = typeof(application).GetMethod("generateSendKeyString", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(sends, generate.Invoke(new application(null, null), arguments));
            Assert.Equal(keys, arguments[1]);
            Assert.Equal(repeat, arguments[2]);
        }
    }
}
