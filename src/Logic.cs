using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace SyvaRel
{
    /// <summary>
    /// Joins the phone to the applications: sends the main menu, starts the chosen key map, file
    /// action, script or the mouse controller, hands each phone event to the one that runs, and
    /// builds the packets that show things on the phone.
    /// </summary>
    public class Logic
    {
        // Packet types
        private const byte TYPE_COMMAND = 0;
        private const byte TYPE_MOUSE = 1;

        // PC -> phone commands
        private const byte CMD_DISCONNECT = 0;
        private const byte CMD_MENU = 1;
        private const byte CMD_SORTED_MENU = 2;
        private const byte CMD_DIALOG = 3;
        private const byte CMD_TITLE_DIALOG = 4;
        private const byte CMD_IMAGE = 5;
        private const byte CMD_TEXT = 6;
        private const byte CMD_TEXT_INPUT = 7;
        private const byte CMD_PERCENT_INPUT = 8;
        private const byte CMD_PROGRESS = 9;
        private const byte CMD_VIBRATE = 10;
        private const byte CMD_ALIVE = 11;
        private const byte CMD_VERSION = 12;
        // PC -> phone mouse command
        private const byte CMD_MOUSE_PICTURE = 2;

        // Which application runs
        private const int RUN_NONE = 0;
        private const int RUN_KEY_MAP = 1;
        private const int RUN_MOUSE = 2;
        private const int RUN_SCRIPT = 3;

        private Presenter myPresenter;
        private Write myWrite;
        private application myApplication;
        private RemoteController myRemoteController;
        private Input myInput;
        private ExecuteData executeData = new ExecuteData();
        private MSScriptControl.ScriptControl script = null;
        private System.Windows.Forms.Timer keyRepeatTimer;
        private System.Threading.Timer scriptTimer = null;
        private WMPLib.WindowsMediaPlayer mediaPlayer = null;
        private int state = Constants.STATE_DISCONNECTED;
        private int running = RUN_NONE;
        private bool aliveAnswered = true;
        // The main menu last sent: item names and their App type
        private List<KeyValuePair<string, int>> menu = new List<KeyValuePair<string, int>>();
        // Size of the desktop region sent to the mouse controller
        private int regionWidth = 0;
        private int regionHeight = 0;

        public Logic(Presenter presenter, Settings settings, Write write)
        {
            myPresenter = presenter;
            myWrite = write;
            myApplication = new application(settings, this);
            myRemoteController = new RemoteController(this);
            myRemoteController.userDataPath = Presenter.userDataPath;
            myApplication.registerRemoteController(myRemoteController);
            myInput = new Input(this, settings);

            keyRepeatTimer = new System.Windows.Forms.Timer();
            keyRepeatTimer.Interval = 100;
            keyRepeatTimer.Tick += new EventHandler(keyRepeatTick);
        }

        #region Phone events

        /// <summary>
        /// The one entry for packets from the phone; runs on the UI thread.
        /// </summary>
        public void execute(byte[] packet)
        {
            // Mouse packets go to the mouse input whatever application runs, and are never decoded
            // as text.
            if (packet[0] == TYPE_MOUSE)
            {
                myInput.executePacket(packet, Constants.MOUSE_ACCELERATION);
                return;
            }

            // Text from the phone starts after the 4-byte header and is ISO-8859-1, one char per
            // byte, while send writes UTF-8. A packet shorter than 4 bytes throws here.
            string text = Encoding.GetEncoding("iso-8859-1").GetString(packet, 4, packet.Length - 4);
            switch (packet[1])
            {
                case Constants.PACK_RSP_VERSION:
                    myRemoteController.phoneClientVersion = toInt(text);
                    break;
                case Constants.PACK_SCREENPROPERTY:
                    // Six comma-separated sizes are expected. Fewer throw
                    // IndexOutOfRangeException, and a size that is not a number becomes -1.
                    string[] sizes = text.Split(',');
                    myRemoteController.PhoneWidth = toInt(sizes[0]);
                    myRemoteController.PhoneHeight = toInt(sizes[1]);
                    myRemoteController.PhoneWidthMax = toInt(sizes[2]);
                    myRemoteController.PhoneHeightMax = toInt(sizes[3]);
                    myRemoteController.PhoneWidthSmall = toInt(sizes[4]);
                    myRemoteController.PhoneHeightSmall = toInt(sizes[5]);
                    break;
                case Constants.PACK_CANSHOWIMAGE:
                    // Only exactly "1" turns images on; while it is off, sendImage sends nothing.
                    myRemoteController.CanShowImage = text == "1";
                    break;
                case Constants.PACK_RSP_ALIVE:
                    aliveAnswered = true;
                    break;
                case Constants.PACK_QUERYFORAPP:
                    // The phone asks for the main menu, so whatever runs is ended first.
                    unLoad();
                    break;
                case Constants.PACK_DISCONNECT:
                    myPresenter.dropPhone();
                    break;
                case Constants.PACK_MENUTEXTINPUT:
                    // With nothing running, a menu answer picks a main-menu item, by name here and
                    // by index below. With duplicate names, such as "a.txt" and "a.js", FindIndex
                    // gives the first after sorting. No match gives -1, which choose ignores.
                    if (running == RUN_NONE)
                        choose(menu.FindIndex(delegate (KeyValuePair<string, int> item) { return item.Key == text; }));
                    else
                        applicationEvent(packet, text);
                    break;
                case Constants.PACK_MENUINTINPUT:
                    if (running == RUN_NONE)
                        choose(toInt(text));
                    else
                        applicationEvent(packet, text);
                    break;
                default:
                    // All other packets belong to the running application. With the mouse
                    // controller or nothing running, applicationEvent drops them.
                    applicationEvent(packet, text);
                    break;
            }
        }

        private void applicationEvent(byte[] packet, string text)
        {
            if (running == RUN_KEY_MAP)
            {
                // Cleared for each event, so no field of the last packet carries over.
                executeData.clearAll();
                executeData.Key = text;
                switch (packet[1])
                {
                    case Constants.PACK_KEYPRESS:
                        executeData.Action = Presenter.ACTION_KEY_PRESS;
                        break;
                    case Constants.PACK_KEYRELEASE:
                        executeData.Action = Presenter.ACTION_KEY_RELEASE;
                        break;
                    case Constants.PACK_BACK:
                        executeData.Action = Presenter.ACTION_EXIT_KEYMAP;
                        break;
                    case Constants.PACK_NEXT:
                        executeData.Action = Presenter.ACTION_FIRE;
                        break;
                    default:
                        // Other packet kinds never reach the key map.
                        return;
                }
                myApplication.execute(packet, executeData);
            }
            else if (running == RUN_SCRIPT)
            {
                switch (packet[1])
                {
                    case Constants.PACK_KEYPRESS:
                        scriptEvent(Constants.TYPE_etKeyPress, text, 0, "");
                        break;
                    case Constants.PACK_KEYRELEASE:
                        scriptEvent(Constants.TYPE_etKeyRelease, text, 0, "");
                        break;
                    case Constants.PACK_BACK:
                        scriptEvent(Constants.TYPE_etBack, "", 0, "");
                        break;
                    case Constants.PACK_NEXT:
                        scriptEvent(Constants.TYPE_etNext, "", 0, "");
                        break;
                    case Constants.PACK_INTEGERINPUT:
                    case Constants.PACK_MENUINTINPUT:
                        // A number that does not parse reaches the script as -1.
                        scriptEvent(Constants.TYPE_etIntegerInput, "", toInt(text), "");
                        break;
                    case Constants.PACK_TEXTINPUT:
                    case Constants.PACK_MENUTEXTINPUT:
                        scriptEvent(Constants.TYPE_etTextInput, "", 0, text);
                        break;
                }
            }
        }

        private static int toInt(string text)
        {
            int value;
            // Failure gives -1, the same as a real "-1" input, and choose treats both as no pick.
            return int.TryParse(text, out value) ? value : -1;
        }

        #endregion

        #region Main menu and applications

        /// <summary>
        /// No application runs any more; the main menu goes to the phone: the profiles, sorted by
        /// name, then the Mouse Controller and Disconnect.
        /// </summary>
        public void showMain()
        {
            // Set first, so the next menu answer is read as a pick.
            running = RUN_NONE;
            menu.Clear();
            // Throws when the Profiles folder does not exist. GetFiles gives no set order, hence
            // the sort below.
            foreach (string file in Directory.GetFiles(profilesPath()))
            {
                // Lower-cased, so ".TXT" or ".Js" count too.
                string extension = Path.GetExtension(file).ToLower();
                int type;
                // Each .txt file is read again whenever the menu is built, to tell a file action
                // from a key map.
                if (extension == ".txt")
                    type = isFileAction(file) ? Constants.APP_FILE_ACTION : Constants.APP_KEY_MAP;
                else if (extension == ".js")
                    type = Constants.APP_JAVA_SCRIPT;
                else if (extension == ".vbs")
                    type = Constants.APP_VB_SCRIPT;
                else
                    continue;
                menu.Add(new KeyValuePair<string, int>(Path.GetFileNameWithoutExtension(file), type));
            }
            // Sorted before the two fixed entries are added, so they always stay last. The indices
            // the phone sends back refer to this list, so it must match what the phone was shown.
            menu.Sort(delegate (KeyValuePair<string, int> a, KeyValuePair<string, int> b) { return string.Compare(a.Key, b.Key); });
            // Both fixed entries share one type; choose tells them apart by name.
            menu.Add(new KeyValuePair<string, int>(Constants.STR_MOUSE_CONTROLLER, Constants.APP_INTERNAL_SCRIPT));
            menu.Add(new KeyValuePair<string, int>(Constants.STR_DISCONNECT, Constants.APP_INTERNAL_SCRIPT));

            string[] names = menu.ConvertAll(delegate (KeyValuePair<string, int> item) { return item.Key; }).ToArray();
            ShowMenu(Constants.STR_SUPER_NODE_NAME, names, names.Length, true);
        }

        private static string profilesPath()
        {
            return Path.Combine(Presenter.userDataPath, "Profiles");
        }

        private static bool isFileAction(string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                // The match is case-sensitive and only at the start of a line; any other .txt file
                // is a key map.
                if (line.StartsWith("PATH="))
                    return true;
            }
            return false;
        }

        private void choose(int index)
        {
            // Also covers the -1 of a failed lookup or parse.
            if (index < 0 || index >= menu.Count)
                return;
            string name = menu[index].Key;
            switch (menu[index].Value)
            {
                case Constants.APP_KEY_MAP:
                    running = RUN_KEY_MAP;
                    myApplication.setActiveApplication(name);
                    break;
                // A file action starts its program and goes straight back to the main menu;
                // running stays RUN_NONE.
                case Constants.APP_FILE_ACTION:
                    OpenFileActionObj action = new OpenFileActionObj();
                    application.openFileActionToRam(name, action);
                    executeExecutable(action.PATH, action.PARAMETERS);
                    showMain();
                    break;
                case Constants.APP_JAVA_SCRIPT:
                    runScript("JScript", name + ".js");
                    break;
                case Constants.APP_VB_SCRIPT:
                    runScript("VBScript", name + ".vbs");
                    break;
                default:
                    // Any internal entry other than the mouse controller is Disconnect.
                    if (name == Constants.STR_MOUSE_CONTROLLER)
                    {
                        running = RUN_MOUSE;
                        // Zero makes sendDesktop start again at the phone's screen size.
                        regionWidth = 0;
                        myInput.startMouse();
                    }
                    else
                    {
                        myPresenter.post(Constants.MSG_PC_DISCONNECT, null);
                    }
                    break;
            }
        }

        private void runScript(string language, string fileName)
        {
            // Set before loading, since scriptEvent runs only while RUN_SCRIPT is set; unLoad
            // resets it when loading fails.
            running = RUN_SCRIPT;
            script = new MSScriptControl.ScriptControl();
            try
            {
                script.Language = language;
                // The script reaches the controller under the global name RemoteController.
                script.AddObject("RemoteController", myRemoteController, false);
                script.AddCode(File.ReadAllText(Path.Combine(profilesPath(), fileName)));
            }
            catch (Exception e)
            {
                debug("Script " + fileName + " could not be loaded: " + e.Message);
                unLoad();
                return;
            }
            // This is the first event, sent after all code is added. The script must define a
            // function Event taking type, key, number and text.
            scriptEvent(Constants.TYPE_etActivate, "", 0, "");
        }

        private void scriptEvent(int type, string key, int intValue, string text)
        {
            // Events that come after the script ended, such as an already posted timer message,
            // are dropped here.
            if (running != RUN_SCRIPT || script == null)
                return;
            try
            {
                // A script error is only logged; the script stays loaded and gets later events.
                script.Run("Event", type, key, intValue, text);
            }
            catch (Exception e)
            {
                debug("Script error: " + e.Message);
            }
        }

        /// <summary>
        /// Ends the running application and sends the main menu.
        /// </summary>
        public void unLoad()
        {
            endApplication();
            showMain();
        }

        /// <summary>
        /// Resets the client as unLoad does; may be called from a timer thread.
        /// </summary>
        public void force()
        {
            // Goes through the presenter's invoke instead of running unLoad on the caller's
            // thread.
            myPresenter.invoke(unLoad);
        }

        private void endApplication()
        {
            // Timers stop before the script is reset. A timer message already posted is dropped by
            // scriptEvent once script is null.
            stopKeyRepeatTimer();
            stopScriptTimer();
            if (script != null)
            {
                script.Reset();
                script = null;
            }
            myApplication.endExecution();
            myInput.resetMouseController(false);
            running = RUN_NONE;
        }

        public void executeExecutable(string path, string parameters)
        {
            // A file action without a path starts nothing. A null path would throw here, outside
            // the try.
            if (path.Length == 0)
                return;
            try
            {
                Process.Start(path, parameters);
            }
            catch (Exception e)
            {
                debug("Could not start " + path + ": " + e.Message);
            }
        }

        public void startKeyRepeatTimer()
        {
            keyRepeatTimer.Start();
        }

        public void stopKeyRepeatTimer()
        {
            keyRepeatTimer.Stop();
        }

        private void keyRepeatTick(object sender, EventArgs e)
        {
            // Every 100 ms while started, the key map runs with no packet and no data.
            myApplication.execute(null, null);
        }

        public void startScriptTimer(int ms)
        {
            // Only one script timer exists at a time.
            stopScriptTimer();
            // ms is both the first delay and the period. 0 fires once at once, and a negative
            // value other than -1 throws.
            scriptTimer = new System.Threading.Timer(new System.Threading.TimerCallback(scriptTimerCallback), null, ms, ms);
        }

        public void stopScriptTimer()
        {
            if (scriptTimer != null)
            {
                scriptTimer.Dispose();
                scriptTimer = null;
            }
        }

        private void scriptTimerCallback(object state)
        {
            // This runs on a thread-pool thread, so it only posts a message instead of calling the
            // script.
            myPresenter.post(Constants.MSG_SCRIPT_TIMER, null);
        }

        public void scriptTimerTick()
        {
            scriptEvent(Constants.TYPE_etTimer, "", 0, "");
        }

        public object getMediaPlayer()
        {
            // Each call makes a new player; only the last one handed out is closed by
            // releaseMediaPlayer.
            mediaPlayer = new WMPLib.WindowsMediaPlayer();
            return mediaPlayer;
        }

        public void releaseMediaPlayer()
        {
            if (mediaPlayer != null)
            {
                mediaPlayer.close();
                mediaPlayer = null;
            }
        }

        public void kill()
        {
            myRemoteController.kill();
        }

        #endregion

        #region Link

        public void write(byte[] packet)
        {
            myWrite.write(packet);
        }

        public bool isConnected(byte[] data)
        {
            return state == Constants.STATE_CONNECTED;
        }

        public void connected()
        {
            state = Constants.STATE_CONNECTED;
            // A new link starts as answered, so the first aliveCheck does not drop it for a
            // question asked on an earlier link.
            aliveAnswered = true;
            send(TYPE_COMMAND, CMD_VERSION, Constants.CURRENT_VERSION);
        }

        /// <summary>
        /// The link is closed, whatever closed it (out of range too): nothing waits for the phone
        /// any more.
        /// </summary>
        public void disconnected()
        {
            myWrite.disconnect();
            myWrite.phoneOutOfRange();
            endApplication();
            state = Constants.STATE_DISCONNECTED;
        }

        public void pcDisconnect()
        {
            endApplication();
            send(TYPE_COMMAND, CMD_DISCONNECT);
        }

        /// <summary>
        /// Asks the phone whether it is there; when the last question had no answer the phone is
        /// out of range and the link closes.
        /// </summary>
        public void aliveCheck()
        {
            if (state != Constants.STATE_CONNECTED)
                return;
            // Two checks in a row with no answer between them drop the phone. The call interval
            // sets how long the phone may stay silent.
            if (!aliveAnswered)
            {
                debug("The phone is out of range");
                // The script hears of it while the link still stands.
                scriptEvent(Constants.TYPE_etOutOfRange, "", 0, "");
                myPresenter.dropPhone();
                return;
            }
            // Cleared before asking; PACK_RSP_ALIVE in execute sets it again.
            aliveAnswered = false;
            send(TYPE_COMMAND, CMD_ALIVE);
        }

        /// <summary>
        /// Sends one packet; each field is a 2-byte length and its bytes: text as UTF-8, numbers in
        /// decimal, flags as "1" or "0", an image as its bytes.
        /// </summary>
        private void send(byte type, byte command, params object[] fields)
        {
            MemoryStream payload = new MemoryStream();
            foreach (object field in fields)
            {
                byte[] bytes;
                // A null field goes out as an empty field, since Convert.ToString gives "" for
                // null.
                if (field is byte[])
                    bytes = (byte[])field;
                else if (field is bool)
                    bytes = Encoding.UTF8.GetBytes((bool)field ? "1" : "0");
                else
                    bytes = Encoding.UTF8.GetBytes(Convert.ToString(field));
                // The length is big-endian, 2 bytes, so up to 65535; a longer field keeps only the
                // low 16 bits of its length. A 300-byte field starts 0x01 0x2C.
                payload.WriteByte((byte)(bytes.Length >> 8));
                payload.WriteByte((byte)bytes.Length);
                payload.Write(bytes, 0, bytes.Length);
            }
            // The 4-byte header holds the type, the command, then the payload length. One field
            // "ab" gives a 4-byte payload 00 02 'a' 'b' and an 8-byte packet.
            byte[] packet = new byte[payload.Length + 4];
            packet[0] = type;
            packet[1] = command;
            Common.setLengthAtPos(packet, 2, (int)payload.Length);
            payload.ToArray().CopyTo(packet, 4);
            write(packet);
        }

        #endregion

        #region Phone screens

        public void ShowDialog(string text, int duration, int position, int button, bool mute, bool shuffle, bool repeat, string imagePath, bool deleteImage, string imagePathDefault)
        {
            send(TYPE_COMMAND, CMD_DIALOG, text, duration, position, button, mute, shuffle, repeat);
            // A missing or null path falls back to the default image. With neither present, only
            // the text goes.
            string image = File.Exists(imagePath) ? imagePath : imagePathDefault;
            if (File.Exists(image))
                sendImage(image, "", deleteImage, false, null, myRemoteController.PhoneWidthSmall, myRemoteController.PhoneHeightSmall);
        }

        public void ShowTitleDialog(string title, string subTitle, string text, string imagePath, bool remove, string time)
        {
            // The mode field tells the phone whether an image follows, so both depend on the same
            // test.
            bool notify = myRemoteController.CanShowImage && File.Exists(imagePath);
            send(TYPE_COMMAND, CMD_TITLE_DIALOG, notify ? Constants.TITLECANVAS_TEXT_IMAGE_NOTIFY : Constants.TITLECANVAS_TEXT, title, subTitle, text, time);
            if (notify)
                sendImage(imagePath, "", remove, false, null, myRemoteController.PhoneWidthSmall, myRemoteController.PhoneHeightSmall);
        }

        public void ShowImage(string fileName, string text, bool remove, bool mouse, Bitmap image)
        {
            // Mouse pictures fit the normal screen size; other images fit the largest size the
            // phone gave.
            if (mouse)
                sendImage(fileName, text, remove, true, image, myRemoteController.PhoneWidth, myRemoteController.PhoneHeight);
            else
                sendImage(fileName, text, remove, false, image, myRemoteController.PhoneWidthMax, myRemoteController.PhoneHeightMax);
        }

        /// <summary>
        /// Sends image, or else the file, scaled to fit width x height, as JPEG.
        /// </summary>
        private void sendImage(string fileName, string text, bool remove, bool mouse, Bitmap image, int width, int height)
        {
            // When the phone cannot show images, nothing is sent, not even the text of a
            // CMD_IMAGE.
            if (!myRemoteController.CanShowImage)
                return;
            try
            {
                // Read into memory, so the Bitmap does not hold the file open. A given image stays
                // the caller's and is not disposed here.
                Bitmap source = image != null ? image : new Bitmap(new MemoryStream(File.ReadAllBytes(fileName)));
                // One scale for both sides keeps the aspect ratio and enlarges smaller images. A
                // 640x480 file into 176x208: min(0.275, 0.433) = 0.275, giving 176x132.
                double scale = Math.Min((double)width / source.Width, (double)height / source.Height);
                // At least 1 pixel per side, since a zero size throws.
                Bitmap picture = new Bitmap(Math.Max(1, (int)(source.Width * scale)), Math.Max(1, (int)(source.Height * scale)));
                using (Graphics g = Graphics.FromImage(picture))
                    g.DrawImage(source, 0, 0, picture.Width, picture.Height);
                MemoryStream jpeg = new MemoryStream();
                picture.Save(jpeg, ImageFormat.Jpeg);
                picture.Dispose();
                if (image == null)
                    source.Dispose();

                // A mouse picture carries only the JPEG; an image command carries the text, the
                // remove flag and the JPEG.
                if (mouse)
                    send(TYPE_MOUSE, CMD_MOUSE_PICTURE, jpeg.ToArray());
                else
                    send(TYPE_COMMAND, CMD_IMAGE, text, remove, jpeg.ToArray());
            }
            catch (Exception e)
            {
                debug("Image " + fileName + " not sent: " + e.Message);
            }
        }

        /// <summary>
        /// Sends the desktop around (x, y): zoom in halves the region, zoom out doubles it while it
        /// fits the screen.
        /// </summary>
        public void sendDesktop(int x, int y, int zoom)
        {
            Bitmap desktop = CaptureScreen.GetDesktopImage();
            if (desktop == null)
                return;
            // The first picture after the mouse controller starts covers the phone's screen size.
            if (regionWidth <= 0)
            {
                regionWidth = myRemoteController.PhoneWidth;
                regionHeight = myRemoteController.PhoneHeight;
            }
            // Both sides halve together, so 176x208 becomes 88x104; zoom in stops once either side
            // is 1. Zoom out doubles only while the doubled region still fits the desktop.
            if (zoom == Constants.PIC_ZOOM_IN && regionWidth > 1 && regionHeight > 1)
            {
                regionWidth /= 2;
                regionHeight /= 2;
            }
            else if (zoom == Constants.PIC_ZOOM_OUT && regionWidth * 2 <= desktop.Width && regionHeight * 2 <= desktop.Height)
            {
                regionWidth *= 2;
                regionHeight *= 2;
            }
            // The region never exceeds the desktop. A width or height of 0 or less, such as -1
            // from an unreadable size, makes Clone fail, and that is only logged.
            int width = Math.Min(regionWidth, desktop.Width);
            int height = Math.Min(regionHeight, desktop.Height);
            // Centred on (x, y), then pushed inside the desktop. On a desktop 1024 wide with width
            // 176 and x 1000: 1000 - 88 = 912, capped at 1024 - 176 = 848.
            int left = Math.Max(0, Math.Min(x - width / 2, desktop.Width - width));
            int top = Math.Max(0, Math.Min(y - height / 2, desktop.Height - height));
            try
            {
                Bitmap region = desktop.Clone(new Rectangle(left, top, width, height), desktop.PixelFormat);
                ShowImage("", "", false, true, region);
                region.Dispose();
            }
            catch (Exception e)
            {
                debug("Desktop not sent: " + e.Message);
            }
            // Disposed on success and failure alike.
            desktop.Dispose();
        }

        public void ShowMenu(string title, string[] items, int n, bool main)
        {
            object[] fields = new object[n + 2];
            fields[0] = title;
            fields[1] = main;
            // The fields are the title, the main-menu flag, then the first n items; n above
            // items.Length throws.
            Array.Copy(items, 0, fields, 2, n);
            send(TYPE_COMMAND, CMD_MENU, fields);
        }

        public void ShowSortedMenu(string title, string[] items, int n)
        {
            // Same as ShowMenu, without the main-menu flag.
            object[] fields = new object[n + 1];
            fields[0] = title;
            Array.Copy(items, 0, fields, 1, n);
            send(TYPE_COMMAND, CMD_SORTED_MENU, fields);
        }

        public void ShowPercentInput(string title, int percent)
        {
            send(TYPE_COMMAND, CMD_PERCENT_INPUT, title, percent);
        }

        public void ShowProgress(string text)
        {
            send(TYPE_COMMAND, CMD_PROGRESS, text);
        }

        public void ShowText(string title, string text, bool softKey)
        {
            send(TYPE_COMMAND, CMD_TEXT, title, text, softKey);
        }

        public void ShowTextInput(string title, string initialText)
        {
            send(TYPE_COMMAND, CMD_TEXT_INPUT, title, initialText);
        }

        public void Vibrate(int mSec)
        {
            send(TYPE_COMMAND, CMD_VIBRATE, mSec);
        }

        #endregion

        #region Debug output

        public void debug(string s)
        {
            // Each line carries the presenter's written and acked frame counts.
            Console.WriteLine("debug: " + s + " (frames written " + myPresenter.writeCount + ", acked " + myPresenter.writeAckCount + ")");
        }

        public void mouseDebugSendPic()
        {
            Console.WriteLine("mouse: picture sent");
        }

        public void mouseDebugSendPicAck()
        {
            Console.WriteLine("mouse: the phone shows the picture");
        }

        public void mouseDebugSendPicFail()
        {
            Console.WriteLine("mouse: picture held back, the phone has not shown the last one");
        }

        public void mouseDebugForce()
        {
            Console.WriteLine("mouse: the client is reset");
        }

        #endregion
    }
}
