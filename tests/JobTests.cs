using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace SyvaRel.Tests
{
    /// <summary>
    /// The jobs as a user runs them: the built program, and the phone stand-in speaking to it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Profile layout: TEXT and HELP run over several lines up to their [End], and the rest is
        /// one key per line, named on the left and sent as on the right.
        /// </summary>
        private const string KEY_MAP = "EXECUTABLE=\r\nTEXT=Editor keys\r\nsecond line\r\n[End]\r\nHELP=1 types a\r\n[End]\r\n1=A\r\nRIGHT=Rep + Right Arrow\r\nFIRE=Enter\r\n";

        [Fact]
        public void StartsAndSendsTheMainMenuOfEveryKindOfProfile()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // Each kind of profile is written before Start, so all of them are there when the
                // program builds its main menu.
                run.Profile("keys.txt", KEY_MAP);
                run.Profile("Open.txt", "NAME=Open\r\nPATH=/bin/true\r\n");
                run.Profile("demo.js", "function Event(t, k, i, s) {}");
                run.Profile("basic.vbs", "Sub Event(t, k, i, s)\r\nEnd Sub");
                run.Profile("notes.doc", "not a profile");
                run.Start();
                TestPhone phone = run.Connect();
                phone.Say("apps");
                // Profiles show by name without extension, sorted regardless of case, between the
                // fixed first and last entries; notes.doc is not one.
                Assert.Equal("MENU \"Remote Controller\" \"1\" \"basic\" \"demo\" \"keys\" \"Open\" \"Mouse Controller\" \"Disconnect\"", phone.Next());
            }
        }

        [Fact]
        public void KeyMapShowsItsTextsHelpAndEndsOnBack()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Profile("keys.txt", KEY_MAP);
                run.Start();
                TestPhone phone = run.Connect();
                phone.Pick("keys");
                // The help text is sent before the dialog; this TEXT ends in "1" and the one after
                // the key presses ends in "0".
                Assert.Equal("TEXT \"\" \"1 types a\" \"1\"", phone.Expect("TEXT"));
                Assert.Equal("DIALOG \"Editor keys\r\nsecond line\" \"0\" \"0\" \"0\" \"0\" \"0\" \"0\"", phone.Next());
                // Each key is pressed and released before "next"; "key *" is left without a
                // release.
                phone.Say("key 1", "release 1", "key >", "release >", "next", "key *");
                Assert.Equal("TEXT \"keys\" \"1 types a\" \"0\"", phone.Next());
                phone.Say("back");
                // Each "back" goes up one screen: from the text to the dialog, then from the
                // dialog to the main menu.
                Assert.StartsWith("DIALOG \"Editor keys", phone.Next());
                phone.Say("back");
                Assert.StartsWith("MENU \"Remote Controller\"", phone.Next());

                // A client older than version 40 gets no help soft key.
                phone.Say("bye");
                phone.Expect("closed");
                phone = run.Connect("39");
                // Picks the first entry by index, as "Pick" by name does for the newer client.
                phone.Say("apps", "pickn 0");
                phone.Expect("MENU");
                // With no help soft key, the dialog follows the menu directly, with no TEXT
                // between them.
                Assert.StartsWith("DIALOG \"Editor keys", phone.Next());
            }
        }

        [Fact]
        public void FileActionOpensItsPathWithItsParameters()
        {
            using (ProgramRun run = new ProgramRun())
            {
                string touched = Path.Combine(run.Folder, "touched");
                run.Profile("touch.txt", "NAME=touch\r\nPATH=/usr/bin/touch\r\nPARAMETERS=" + touched + "\r\n");
                run.Start();
                TestPhone phone = run.Connect();
                phone.Pick("touch");
                Assert.StartsWith("MENU \"Remote Controller\"", phone.Next());
                // The file action runs apart from the phone link, so the file is awaited for up to
                // 50 × 100 ms = 5 s.
                for (int i = 0; i < 50 && !File.Exists(touched); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.True(File.Exists(touched));
            }
        }

        [Fact]
        public void ScriptShowsScreensAndGetsEveryEvent()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Profile("demo.js",
                    "function Event(type, key, intValue, text) {\n" +
                    "  if (type == 1) { RemoteController.DisplayDialog('Hello'); RemoteController.DisplayMenu('Pick', 'one', false);\n" +
                    "    RemoteController.DisplayMenu('Pick', 'two', true); RemoteController.DisplayTextInput('Name?', 'bob'); return; }\n" +
                    "  RemoteController.DisplayText('event', type + ' ' + key + ' ' + intValue + ' ' + text);\n" +
                    "  if (type == 5 && key == '2') RemoteController.StartTimer(200);\n" +
                    "  if (type == 9) RemoteController.StopTimer();\n" +
                    "  if (type == 3) RemoteController.UnLoad();\n" +
                    "}");
                run.Profile("basic.vbs", "Sub Event(t, k, i, s)\r\nEnd Sub");
                run.Start();
                TestPhone phone = run.Connect();
                phone.Pick("demo");
                // The four screens from the start event arrive in the order the script asks for
                // them.
                Assert.Equal("DIALOG \"Hello\" \"0\" \"0\" \"0\" \"0\" \"0\" \"0\"", phone.Next());
                Assert.Equal("MENU \"Pick\" \"0\" \"one\" \"two\"", phone.Next());
                Assert.Equal("TEXT_INPUT \"Name?\" \"bob\"", phone.Next());
                phone.Say("key 1");
                // Each event reads "type key intValue text": a key press is type 5 with key "1"
                // and intValue 0.
                Assert.Equal("TEXT \"event\" \"5 1 0 \" \"0\"", phone.Next());
                phone.Say("release 1");
                Assert.Equal("TEXT \"event\" \"6 1 0 \" \"0\"", phone.Next());
                phone.Say("pickn 1");
                // A menu pick has no key, hence the two spaces, and carries the picked index 1 as
                // intValue.
                Assert.Equal("TEXT \"event\" \"7  1 \" \"0\"", phone.Next());
                phone.Say("text hi there");
                Assert.Equal("TEXT \"event\" \"8  0 hi there\" \"0\"", phone.Next());
                phone.Say("next");
                Assert.Equal("TEXT \"event\" \"4  0 \" \"0\"", phone.Next());
                phone.Say("key 2");
                // Key 2 starts a 200 ms timer, so the tick, type 9, is the next message; the
                // script stops the timer on it, so only one tick comes.
                phone.Expect("TEXT \"event\" \"5 2");
                Assert.Equal("TEXT \"event\" \"9  0 \" \"0\"", phone.Next());
                phone.Say("back");
                // Back reaches the script as type 3 before it unloads, and only then does the main
                // menu return.
                Assert.Equal("TEXT \"event\" \"3  0 \" \"0\"", phone.Next());
                Assert.StartsWith("MENU \"Remote Controller\"", phone.Next());

                // VBScript has no engine here: the script ends with its error and the main menu.
                phone.Say("pick basic");
                Assert.StartsWith("MENU \"Remote Controller\"", phone.Next());
                run.Printed("VBScript is not available");
            }
        }

        [Fact]
        public void EveryWayOfClosingEndsTheLinkAndThePhoneCanComeBack()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Start();
                TestPhone phone = run.Connect();
                phone.Say("apps");
                phone.Expect("MENU");
                phone.Say("bye");
                phone.Expect("closed");

                phone = run.Connect();
                // The phone drops the socket without "bye"; the next Connect shows the program
                // takes a phone again after that.
                phone.Phone.Close();

                phone = run.Connect();
                phone.Pick("Disconnect");
                Assert.Equal("DISCONNECT", phone.Next());
                phone.Expect("closed");

                phone = run.Connect();
                // Closing the main frame says goodbye and ends the program.
                X11.Close((ulong)X11.Frame("WINDOW"));
                Assert.Equal("DISCONNECT", phone.Next());
                phone.Expect("closed");
                Assert.True(run.Program.WaitForExit(10000));

                // It ends too when the phone no longer acks and packets wait behind the unacked one.
                run.Start();
                phone = run.Connect();
                // After "silent" the first "apps" stays unacked and the second waits behind it.
                phone.Say("silent", "apps", "apps");
                phone.Expect("MENU");
                X11.Close((ulong)X11.Frame("WINDOW"));
                phone.Expect("DISCONNECT");
                Assert.True(run.Program.WaitForExit(10000));
            }
        }
    
        [Fact]
        public void APhoneThatStopsAnsweringIsOutOfRangeAndANewOneIsServed()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Profile("watch.js", "function Event(type, key, intValue, text) { if (type == 12) RemoteController.Debug('etOutOfRange reached the script'); }");
                run.Start();
                TestPhone phone = run.Connect();
                phone.Pick("watch");
                // The alive request is awaited for longer than the default wait.
                phone.Expect("ALIVE", 15);
                phone.Say("silent");
                // The next alive request goes unanswered; the one after it finds the phone gone.
                run.Printed("etOutOfRange reached the script", 25);
                phone.Expect("closed");
                phone = run.Connect();
                phone.Say("apps");
                // A new phone gets the full menu, with the script's profile still listed.
                Assert.StartsWith("MENU \"Remote Controller\" \"1\" \"watch\"", phone.Next());
            }
        }

        [Fact]
        public void MouseControllerMovesThePointerAndSendsTheDesktopAroundIt()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Start();
                TestPhone phone = run.Connect();
                X11.Xdotool("mousemove 500 400");
                phone.Pick("Mouse Controller");
                Assert.EndsWith("picture1.jpg 176x208", phone.Expect("MOUSE_PICTURE"));
                // The first presses move 3 pixels each.
                phone.Say("mouse key 11", "mouse key 13", "mouse release");
                // The pointer moves apart from the phone link, so its place is polled for up to 5
                // s.
                for (int i = 0; i < 50 && !X11.Xdotool("getmouselocation").StartsWith("x:503 y:403 "); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.StartsWith("x:503 y:403 ", X11.Xdotool("getmouselocation"));
                phone.Say("mouse unload");
                phone.Expect("MENU \"Remote Controller\"");
            }
        }

        [Fact]
        public void ZoomInSendsHalfTheRegionAroundThePointer()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Start();
                TestPhone phone = run.Connect();
                // 40 pixels right of and below the main frame's corner: the frame fills the top
                // left of the picture, 48 pixels of its 176 wide at first, 8 once zoomed in.
                X11.Xdotool("mousemove " + (X11.Frame("X") + X11.Frame("WIDTH") + 40) + " " + (X11.Frame("Y") + X11.Frame("HEIGHT") + 40));
                phone.Pick("Mouse Controller");
                // The second field is the picture file; the second picture is not measured.
                string normal = phone.Expect("MOUSE_PICTURE").Split(' ')[1];
                phone.Expect("MOUSE_PICTURE");
                // Key 7 zooms in, after which a new picture is awaited.
                phone.Say("mouse key 7", "mouse shown");
                string zoomed = phone.Expect("MOUSE_PICTURE").Split(' ')[1];
                // A 176-wide picture centred on a pointer 40 px past the frame's edge shows 88 −
                // 40 = 48 px of frame; zoomed in, 44 − 40 = 4 px scaled twice gives 8. The ranges
                // allow a few pixels either way.
                Assert.InRange(frameWidth(normal), 44, 52);
                Assert.InRange(frameWidth(zoomed), 6, 12);
            }
        }

        /// <summary>
        /// Counts the pixels from the left of row 4 that are brighter than 0.5, up to the first one
        /// that is not; returns the full width if none is.
        /// </summary>
        private static int frameWidth(string picture)
        {
            using (Bitmap bitmap = new Bitmap(picture))
            {
                int x = 0;
                while (x < bitmap.Width && bitmap.GetPixel(x, 4).GetBrightness() > 0.5)
                    x++;
                return x;
            }
        }
    }
}
