/*
 * Turns key events from a remote into keystrokes for the foreground program, driven by a KEY=value
 * profile. setActiveApplication loads a profile into the shared keyMapData, may start its
 * executable and enters the main state; execute then routes each ExecuteData by state. In main,
 * sendKeyToApp picks the profile string for a key, and generateSendKeyString and
 * keyToValidSendData turn it into SendKeys syntax. savedExecuteData keeps the last event so a null
 * event replays it. Static methods read and rewrite key map and open-file-action profiles from a
 * file or a CRLF-separated string. registerRemoteController must precede setActiveApplication.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices; 

namespace SyvaRel
{
    public class application
    {
        [DllImport("user32.dll")]
        private static extern short VkKeyScan(char ch);

        [DllImport("user32.dll")]
        static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        [DllImport("user32.dll")]
        static extern Int32 FindWindow(String _ClassName, String _WindowName);

        [DllImport("User32.dll")]
        public static extern Int32 SetForegroundWindow(int hWnd);


        /// <summary>
        /// Values of state. In STATE_NO_APP execute drops every event, in STATE_MAIN key events
        /// become keystrokes, and in STATE_HELP only the exit action is acted on, which returns to
        /// main.
        /// </summary>
        private const int STATE_NO_APP = 0;
        private const int STATE_MAIN = 1;
        private const int STATE_HELP = 2;


        //System objects

        //Remote classes
        private Logic myLogic;
        


        //Stored objects
        private Settings mySettings;


        /// <summary>
        /// The one profile object for the whole instance. keyMapToRAM fills it in place and
        /// setActiveApplication clears it first, so every reader sees the most recently loaded
        /// profile.
        /// </summary>
        private KeyMapObj keyMapData;


        /// <summary>
        /// Current mode, one of the STATE_ constants. setActiveApplication sets it to main, the
        /// star key sets it to help, and endExecution or the exit action in main sets it back to
        /// no-app.
        /// </summary>
        private int state;
        /// <summary>
        /// Assigned only through registerRemoteController. setActiveApplication and the help paths
        /// use it directly, so it has to be registered before a profile is activated.
        /// </summary>
        private RemoteController myRemoteController;
        /// <summary>
        /// Name of the profile last activated, passed along with the help text when help is shown.
        /// </summary>
        private string keyMapName;
        /// <summary>
        /// A copy of the last event handed to sendKeyToApp. executeMain replays it whenever it
        /// receives a null event, which is how a held key is sent again.
        /// </summary>
        private ExecuteData savedExecuteData;


        /// <summary>
        /// Starts in STATE_NO_APP, so execute ignores every event until setActiveApplication has
        /// loaded a profile.
        /// </summary>
        public application(Settings mySettings, Logic inLogic)
        {            
            keyMapData = new KeyMapObj();

            this.mySettings = mySettings;


            myLogic = inLogic;

            // Created up front because saveExecuteData writes into this instance rather than
            // replacing it, and a replay before any key has been pressed would read it.
            savedExecuteData = new ExecuteData();

            state = STATE_NO_APP;
        }

        /// <summary>
        /// Stores the controller used for soft key text, dialogs and help display; a later call
        /// replaces the earlier one.
        /// </summary>
        public void registerRemoteController(RemoteController remote)
        {
            myRemoteController = remote;
        }


        /// <summary>
        /// Dispatches one event by state. The byte array is handed on unchanged, and a null
        /// executeData is accepted in main, where it means send the last key again.
        /// </summary>
        public void execute(byte[] data, ExecuteData executeData)
        {

            switch (state)
            {
                // Before a profile is active, or after it has been left, events are discarded
                // without effect.
                case STATE_NO_APP:
                    //Do nothing
                    break;
                case STATE_MAIN:
                    executeMain(data, executeData);
                    break;
                case STATE_HELP:
                    executeHelp(data, executeData);
                    break;
            }
        }

        /// <summary>
        /// Only resets the mode; keyMapData and savedExecuteData keep their contents until the next
        /// setActiveApplication or key event.
        /// </summary>
        public void endExecution()
        {
            state = application.STATE_NO_APP;
        }

        /// <summary>
        /// Activates profile s by loading Profiles\s.txt into keyMapData, starting the profile's
        /// executable when EXECUTABLE is set, then showing the help text on the left soft key and
        /// the application text as a dialog. The state is set to main before loading, so if the
        /// file is missing keyMapToRAM shows its message and returns, and this method still carries
        /// on with keyMapData as clearAll left it.
        /// </summary>
        public void setActiveApplication(string s)
        {

            // Holds the index of the %ProgramFolder% token, and after the adjustment the index
            // just past it.
            int slashPos;


            state = application.STATE_MAIN;

            
            // The same KeyMapObj is reused, so it is cleared first: keys missing from the new
            // profile keep nothing of the previously loaded one.
            keyMapData.clearAll();
            // Reads from the file because the last argument is true; the empty payload string is
            // then not used.
            keyMapToRAM(s, keyMapData, "", true);


            // Only profiles with a non-empty EXECUTABLE start a program; otherwise activation just
            // loads and displays the profile.
            if (keyMapData.EXECUTABLE.Length > 0)
            {
                // In a path containing "%ProgramFolder%", the text after the 15-character token is
                // appended to Program Files, so "%ProgramFolder%\App\a.exe" becomes
                // "C:\Program Files\App\a.exe" on a typical system.
                slashPos = keyMapData.EXECUTABLE.IndexOf("%ProgramFolder%", 0, keyMapData.EXECUTABLE.Length);

                // Without the token, the path is started as written.
                string executePath = keyMapData.EXECUTABLE;
                if (slashPos != -1)
                {
                    slashPos += 15;
                    // Any text in front of the token is dropped along with it, so only what
                    // follows is joined to the Program Files folder.
                    executePath = keyMapData.EXECUTABLE.Substring(slashPos, keyMapData.EXECUTABLE.Length - slashPos);
                    executePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + executePath;
                }
                myLogic.executeExecutable(executePath, "");
            }                     
            
            // Set only after loading, so help shows the name of the profile that is now active.
            keyMapName = s;
            // Both texts come from the profile just loaded and are passed as they stand;
            // multi-line values carry CRLF between the lines gathered up to [End].
            myRemoteController.SetLeftSoftKeyText(keyMapData.HELP_TEXT);
            myRemoteController.DisplayDialog(keyMapData.APP_TEXT);
        }




        #region Execute methods
        //Method that runs when you chose an application
        //Executes the data

        private void executeMain(byte[] data, ExecuteData executeData)
        {
            // result tells whether the mapping was anything other than <None>, so there is
            // something to send; repeat receives the Rep flag of the mapping.
            bool result, repeat = false;
            string sendString = "";


            // A null event means the saved event is sent again. Passing savedExecuteData makes
            // sendKeyToApp save it onto itself, which changes nothing. The returned repeat flag is
            // not used, so a replay neither starts nor stops the timer.
            if (executeData == null)
            {
                //Repeat sending previous key
                sendKeyToApp(savedExecuteData, out repeat);
                return;
            }

            switch (executeData.Action)
            {
                // Exiting in main unloads through Logic and drops to no-app, so later events are
                // ignored until another profile is activated.
                case Presenter.ACTION_EXIT_KEYMAP:
                    myLogic.unLoad();
                    state = application.STATE_NO_APP;
                    break;

                // Fire sends the NUM_FIRE mapping directly. Unlike key f, which uses the same
                // mapping, it neither updates savedExecuteData nor starts the repeat timer, even
                // when the mapping contains Rep.
                case Presenter.ACTION_FIRE:

                    sendString = "";
                    // sendString starts empty because generateSendKeyString appends to it. For a
                    // mapping of Ctrl + Right Arrow it becomes ^({RIGHT}); for <None> it stays
                    // empty and result is false.
                    result = generateSendKeyString(keyMapData.NUM_FIRE, ref sendString, out repeat);


                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }

                    break;
                case Presenter.ACTION_KEY_PRESS:
                    // Pressing star in main opens help rather than sending the KEY_STAR mapping.
                    if (executeData.Key == "*")
                    {
                        // A held repeat key is released in help, where its release is not seen.
                        myLogic.stopKeyRepeatTimer();
                        // Shows the help text together with the profile name; help stays active
                        // until the exit action arrives in executeHelp.
                        myRemoteController.DisplayText(keyMapName, keyMapData.HELP_TEXT);
                        state = application.STATE_HELP;

                    }
                    else
                    {
                        // Every other key goes through sendKeyToApp, which also records it for
                        // replay; repeat comes back true only when the key's mapping contains Rep.
                        sendKeyToApp(executeData, out repeat);
                        if (repeat)
                        {
                            //Start key repeat timer
                            myLogic.startKeyRepeatTimer();
                        }

                    }
                    break;
                // Any key release stops repeating, whichever key was held.
                case Presenter.ACTION_KEY_RELEASE:
                    myLogic.stopKeyRepeatTimer();
                    break;

            }
        }

        /// <summary>
        /// Help mode reacts only to the exit action, which restores the application dialog and
        /// returns to main without unloading. Key presses and releases are ignored here, so nothing
        /// is sent while help is shown.
        /// </summary>
        private void executeHelp(byte[] data, ExecuteData executeData)
        {

            // Unlike executeMain, this has no null check: the key-repeat timer is stopped when help
            // opens, so no repeat tick arrives here.
            switch (executeData.Action)
            {
                case Presenter.ACTION_EXIT_KEYMAP:
                    myRemoteController.DisplayDialog(keyMapData.APP_TEXT);
                    state = application.STATE_MAIN;
                    break;

            }

        }
        

        /// <summary>
        /// True only when EXECUTABLE is non-empty and Interaction.AppActivateProcessName returns
        /// true for it; the &amp;&amp; skips that call for a profile without an executable. The raw
        /// EXECUTABLE text is used, not the path with %ProgramFolder% resolved as in
        /// setActiveApplication.
        /// </summary>
        private bool isAppRunning()
        {
            
            if (keyMapData.EXECUTABLE.Length > 0 && Interaction.AppActivateProcessName(keyMapData.EXECUTABLE) == true)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Looks up the profile string for the pressed key, converts it and sends it to the active
        /// window with SendKeys.SendWait, which waits until the keystrokes are processed. Keys 0 to
        /// 9 use NUM0 to NUM9, * and # use KEY_STAR and KEY_POUND, and c uses KEY_CLEAR. The arrows
        /// &gt; &lt; ^ v use NUM_RIGHT, NUM_LEFT, NUM_UP and NUM_DOWN, and f uses NUM_FIRE. Any
        /// other key sends nothing and leaves repeat false.
        /// </summary>
        private void sendKeyToApp(ExecuteData executeData, out bool repeat)
        {

            bool result;

            // Fresh for each call, since generateSendKeyString appends to it.
            string sendString = "";
            // An out parameter must be assigned on every path; setting it here also means a key
            // with no case reports no repeat.
            repeat = false;
            // Saved before sending, even for keys without a case, so a later null event replays
            // exactly this key.
            saveExecuteData(executeData);

            switch (executeData.Key)
            {
                // Each case follows the same three steps: pick the mapping, build the string, and
                // send it only when the mapping is not <None>.
                case "0":
                    result = generateSendKeyString(keyMapData.NUM0, ref sendString, out repeat);
                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);

                    }
                    break;
                case "1":
                    result = generateSendKeyString(keyMapData.NUM1, ref sendString, out repeat);


                    if (result == true)
                    {


                        System.Windows.Forms.SendKeys.SendWait(sendString);


                    }
                    break;
                case "2":

                    result = generateSendKeyString(keyMapData.NUM2, ref sendString, out repeat);
                    if (result == true)
                    {

                        System.Windows.Forms.SendKeys.SendWait(sendString);


                    }
                    break;
                case "3":

                    result = generateSendKeyString(keyMapData.NUM3, ref sendString, out repeat);
                    if (result == true)
                    {

                        System.Windows.Forms.SendKeys.SendWait(sendString);


                    }
                    break;
                case "4":

                    result = generateSendKeyString(keyMapData.NUM4, ref sendString, out repeat);

                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }
                    break;
                case "5":

                    result = generateSendKeyString(keyMapData.NUM5, ref sendString, out repeat);

                    if (result == true)
                    {

                        System.Windows.Forms.SendKeys.SendWait(sendString);


                    }
                    break;
                case "6":

                    result = generateSendKeyString(keyMapData.NUM6, ref sendString, out repeat);

                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }

                    break;
                case "7":
                    result = generateSendKeyString(keyMapData.NUM7, ref sendString, out repeat);

                    if (result == true)
                    {

                        System.Windows.Forms.SendKeys.SendWait(sendString);


                    }

                    break;
                case "8":

                    result = generateSendKeyString(keyMapData.NUM8, ref sendString, out repeat);

                    if (result == true)
                    {


                        System.Windows.Forms.SendKeys.SendWait(sendString);

                    }
                    break;
                case "9":

                    result = generateSendKeyString(keyMapData.NUM9, ref sendString, out repeat);

                    if (result == true)
                    {



                        System.Windows.Forms.SendKeys.SendWait(sendString);


                    }

                    break;

                case "*":

                    result = generateSendKeyString(keyMapData.KEY_STAR, ref sendString, out repeat);
                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }

                    break;

                case "#":

                    result = generateSendKeyString(keyMapData.KEY_POUND, ref sendString, out repeat);
                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }

                    break;

                case "c":
                    result = generateSendKeyString(keyMapData.KEY_CLEAR, ref sendString, out repeat);

                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }

                    break;

                case ">":
                    result = generateSendKeyString(keyMapData.NUM_RIGHT, ref sendString, out repeat);

                    if (result == true)
                    {


                        System.Windows.Forms.SendKeys.SendWait(sendString);

                    }

                    break;

                case "<":
                    result = generateSendKeyString(keyMapData.NUM_LEFT, ref sendString, out repeat);

                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }
                    break;

                case "^":
                    result = generateSendKeyString(keyMapData.NUM_UP, ref sendString, out repeat);

                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }
                    break;

                case "v":
                    result = generateSendKeyString(keyMapData.NUM_DOWN, ref sendString, out repeat);

                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }
                    break;

                // Key f shares NUM_FIRE with the fire action, but coming through here it is saved
                // for replay and can start repeating.
                case "f":
                    result = generateSendKeyString(keyMapData.NUM_FIRE, ref sendString, out repeat);

                    if (result == true)
                    {
                        System.Windows.Forms.SendKeys.SendWait(sendString);
                    }

                    break;

            }
        }

        #endregion
        
        #region Other methods

        /// <summary>
        /// Builds a SendKeys string from a mapping such as Ctrl + Shift + A and appends it to
        /// returnText. Each modifier word found opens a group, ^( for Ctrl, +( for Shift and %( for
        /// Alt, which is closed after the key so the modifier is held while the key is sent. Rep
        /// adds nothing to the string and only sets repeat. Returns false for &lt;None&gt;, leaving
        /// returnText untouched.
        /// </summary>
        private bool generateSendKeyString(string text, ref string returnText, out bool repeat)
        {

            int length, startPos;
            string key;

            bool ctrl, shift, alt, rValue;

            // If no modifier word is found, the whole mapping is the key name.
            key = text;

            ctrl = false;
            shift = false;
            alt = false;
            repeat = false;


            // The mapping <None> is matched exactly and means nothing is sent.
            if (!text.Equals("<None>"))
            {


                // Each keyword check resets key to the text after that keyword, so the key comes
                // from the last keyword found in the order Ctrl, Shift, Alt, Rep. Profiles must
                // list modifiers in that order: Shift + Ctrl + A would leave key as Ctrl + A.
                startPos = text.IndexOf("Ctrl", 0, text.Length);
                if (startPos != -1)
                {
                    // Skips the four letters of Ctrl and the three characters after it, so Ctrl +
                    // A gives key A. With other spacing the cut lands elsewhere, and the Trim
                    // below only removes spaces.
                    startPos += 7;
                    length = text.Length;
                    key = text.Substring(startPos, length - startPos);
                    returnText = returnText + "^(";
                    ctrl = true;

                }
                startPos = text.IndexOf("Shift", 0, text.Length);
                if (startPos != -1)
                {
                    // Five letters of Shift plus three: in Ctrl + Shift + A, Shift starts at 7,
                    // the cut starts at 15, and key is A.
                    startPos += 8;
                    length = text.Length;
                    key = text.Substring(startPos, length - startPos);
                    returnText = returnText + "+(";
                    shift = true;

                }
                startPos = text.IndexOf("Alt", 0, text.Length);
                if (startPos != -1)
                {
                    // Alt plus three characters: Alt + F4 gives key F4 and the prefix %(.
                    startPos += 6;
                    length = text.Length;
                    key = text.Substring(startPos, length - startPos);
                    returnText = returnText + "%(";
                    alt = true;

                }

                // A mapping containing Rep anywhere asks for key repeat. For example, Ctrl + Rep +
                // Right Arrow yields key Right Arrow, the string ^({RIGHT}) and repeat true.
                startPos = text.IndexOf("Rep", 0, text.Length);
                if (startPos != -1)
                {
                    startPos += 6;
                    length = text.Length;
                    key = text.Substring(startPos, length - startPos);
                    repeat = true;
                }


                // Spaces around the key name would stop keyToValidSendData from matching.
                key = key.Trim();


                key = keyToValidSendData(key);

                // The key text goes inside every opened group, and the closing parentheses below
                // add one per group, so Ctrl + Shift + A becomes ^(+(a)).
                returnText = returnText + key;

                if (ctrl == true)
                {
                    returnText += ")";
                }
                if (shift == true)
                {
                    returnText += ")";
                }
                if (alt == true)
                {
                    returnText += ")";
                }

                // Anything other than <None> counts as something to send.
                rValue = true;
            }
            else
            {
                rValue = false;
            }
            return rValue;





        }

        /// <summary>
        /// Converts a key name from the profile into SendKeys syntax. Names not listed pass through
        /// in lower case, so "A" sends an unshifted "a". Characters that SendKeys treats as special
        /// are sent in braces.
        /// </summary>
        private string keyToValidSendData(string key)
        {
            string returnString = "";
            // Matching is exact and case-sensitive, so a name such as up arrow in lower case falls
            // to the default and is typed as letters.
            switch (key)
            {
                case "Up Arrow":
                    returnString = "{UP}";
                    break;
                case "Down Arrow":
                    returnString = "{DOWN}";
                    break;
                case "Left Arrow":
                    returnString = "{LEFT}";
                    break;
                case "Right Arrow":
                    returnString = "{RIGHT}";
                    break;
                case "Page Up":
                    returnString = "{PGUP}";
                    break;
                case "Page Down":
                    returnString = "{PGDN}";
                    break;
                case "Home":
                    returnString = "{HOME}";
                    break;
                case "End":
                    returnString = "{END}";
                    break;
                case "Insert":
                    returnString = "{INSERT}";
                    break;
                case "Delete":
                    returnString = "{DELETE}";
                    break;
                case "Tab":
                    returnString = "{TAB}";
                    break;

                case "Backspace":
                    returnString = "{BACKSPACE}";
                    break;

                case "Printscreen":
                    returnString = "{PRTSC}";
                    break;

                // SendKeys types a plain space literally, so no braces are needed.
                case "Spacebar":
                    returnString = " ";
                    break;

                case "Enter":
                    returnString = "{ENTER}";
                    break;

                case "Escapte":
                    returnString = "{ESC}";
                    break;

                case "Esc":
                    returnString = "{ESC}";
                    break;
                case "F1":
                    returnString = "{F1}";
                    break;
                case "F2":
                    returnString = "{F2}";
                    break;
                case "F3":
                    returnString = "{F3}";
                    break;

                case "F4":
                    returnString = "{F4}";
                    break;

                case "F5":
                    returnString = "{F5}";
                    break;

                case "F6":
                    returnString = "{F6}";
                    break;

                case "F7":
                    returnString = "{F7}";
                    break;

                case "F8":
                    returnString = "{F8}";
                    break;

                case "F9":
                    returnString = "{F9}";
                    break;

                case "F10":
                    returnString = "{F10}";
                    break;

                case "F11":
                    returnString = "{F11}";
                    break;

                case "F12":
                    returnString = "{F12}";
                    break;
                case "[":
                    returnString = "{[}";
                    break;

                case "]":
                    returnString = "{]}";
                    break;

                // To SendKeys a plus sign means Shift, so it is braced to type the character
                // itself.
                case "+":
                    returnString = "{+}";
                    break;

                // These characters have meaning in SendKeys syntax; wrapping them in braces types
                // them literally, so { becomes {{}.
                case "^":
                case "%":
                case "~":
                case "(":
                case ")":
                case "{":
                case "}":
                    returnString = "{" + key + "}";
                    break;

                // An unlisted multi-letter name is not recognised as a key: Space would be typed
                // as the five letters s, p, a, c, e.
                default:
                    returnString = key;
                    returnString = returnString.ToLower();
                    break;
            }

            return returnString;
        }


        #endregion

        #region Keymap methods
        /// <summary>
        /// Rewrites a key map profile with the values in obj. The template lines come from
        /// Profiles\oldFileName.txt when inFile is true, otherwise from the CRLF-separated
        /// mapValue. Known KEY= lines are replaced by obj's value, # and [ lines are kept, and
        /// every other line is dropped. The result is written to Profiles\obj.NAME.txt; in file
        /// mode the old file is deleted first, so a changed NAME renames the profile.
        /// </summary>
        public static void saveKeyMap(string oldFileName, KeyMapObj obj, string mapValue, bool inFile)
        {
            string path;
            System.IO.FileStream myStream = null;
            string outText;

            System.IO.StreamReader myReader = null;
            int pos;
            string line;
            string modLine;
            bool match;


            string text;

            outText = "";

            line = "";
            modLine = "";
            text = "";

            path = "";
            try
            {
                if (inFile)
                {
                    path = Presenter.userDataPath + @"\Profiles\" + oldFileName + ".txt";


                    if (System.IO.File.Exists(path))
                    {
                        myStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    }
                    else
                    {
                        // A missing template file only shows a message, and nothing is written.
                        MessageBox.Show("Could not open the KeyMap " + oldFileName + "!", "PC Remote Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    myReader = new System.IO.StreamReader(myStream);
                    myReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);

                    line = myReader.ReadLine();
                }
                else
                {
                    text = mapValue;
                    // In string mode readNextLine takes the first line off text, each later call
                    // takes the next, and null marks the end just as ReadLine does for the file.
                    readNextLine(ref line, ref text);
                }

                #region While line not null

                while (line != null)
                {
                    // modLine defaults to the line itself, and match decides whether it is
                    // written, so lines that match nothing and are not # or [ lines are left out
                    // of the output.
                    modLine = line;
                    match = false;

                    // Every check searches the whole line, not just its start, and the checks run
                    // in this order, so if one line contains several keys the last matching check
                    // decides modLine.
                    pos = line.IndexOf("EXECUTABLE=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "EXECUTABLE=" + obj.EXECUTABLE;
                        match = true;
                    }

                    pos = line.IndexOf("CLASSNAME=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "CLASSNAME=" + obj.CLASSNAME;
                        match = true;
                    }

                    // TEXT= starts a multi-line block. The following lines up to the one
                    // containing [End] are skipped and replaced by obj.APP_TEXT, and the [End]
                    // line is written back followed by a blank line. If no [End] line follows,
                    // line becomes null, the IndexOf call throws and the catch reports the error.
                    pos = line.IndexOf("TEXT=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "TEXT=" + obj.APP_TEXT;

                        bool done = true;
                        while (done)
                        {
                            if (inFile)
                            {
                                line = myReader.ReadLine();
                            }
                            else
                            {
                                readNextLine(ref line, ref text);
                            }
                            // The block ends at any line containing [End], not only a line equal
                            // to it.
                            pos = line.IndexOf("[End]", 0, line.Length);
                            if (pos != -1)
                            {
                                modLine = modLine + "\r\n" + "[End]" + "\r\n";
                                done = false;
                            }
                        }

                        match = true;

                    }

                    // HELP= is handled the same way as TEXT=, using obj.HELP_TEXT.
                    pos = line.IndexOf("HELP=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "HELP=" + obj.HELP_TEXT;

                        bool done = true;
                        while (done)
                        {
                            if (inFile)
                            {
                                line = myReader.ReadLine();
                            }
                            else
                            {
                                readNextLine(ref line, ref text);
                            }
                            pos = line.IndexOf("[End]", 0, line.Length);
                            if (pos != -1)
                            {
                                modLine = modLine + "\r\n" + "[End]" + "\r\n";
                                done = false;
                            }
                        }

                        match = true;

                    }


                    pos = line.IndexOf("TITLE=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "TITLE=" + obj.TITLE;
                        match = true;
                    }
                    pos = line.IndexOf("RIGHT=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "RIGHT=" + obj.NUM_RIGHT;
                        match = true;
                    }

                    pos = line.IndexOf("LEFT=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "LEFT=" + obj.NUM_LEFT;
                        match = true;
                    }

                    pos = line.IndexOf("UP=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "UP=" + obj.NUM_UP;
                        match = true;
                    }
                    pos = line.IndexOf("DOWN=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "DOWN=" + obj.NUM_DOWN;
                        match = true;
                    }
                    pos = line.IndexOf("FIRE=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "FIRE=" + obj.NUM_FIRE;
                        match = true;
                    }
                    pos = line.IndexOf("0=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "0=" + obj.NUM0;
                        match = true;
                    }
                    pos = line.IndexOf("1=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "1=" + obj.NUM1;
                        match = true;
                    }
                    pos = line.IndexOf("2=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "2=" + obj.NUM2;
                        match = true;
                    }
                    pos = line.IndexOf("3=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "3=" + obj.NUM3;
                        match = true;
                    }
                    pos = line.IndexOf("4=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "4=" + obj.NUM4;
                        match = true;
                    }
                    pos = line.IndexOf("5=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "5=" + obj.NUM5;
                        match = true;
                    }
                    pos = line.IndexOf("6=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "6=" + obj.NUM6;
                        match = true;
                    }
                    pos = line.IndexOf("7=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "7=" + obj.NUM7;
                        match = true;
                    }
                    pos = line.IndexOf("8=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "8=" + obj.NUM8;
                        match = true;
                    }
                    pos = line.IndexOf("9=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "9=" + obj.NUM9;
                        match = true;
                    }

                    pos = line.IndexOf("STAR=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "STAR=" + obj.KEY_STAR;
                        match = true;
                    }
                    pos = line.IndexOf("HASH=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "HASH=" + obj.KEY_POUND;
                        match = true;
                    }
                    pos = line.IndexOf("CLEAR=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "CLEAR=" + obj.KEY_CLEAR;
                        match = true;
                    }


                    // Lines with no key are kept only as # comments or [ section lines; blank
                    // lines and unknown keys are dropped.
                    if (match == false)
                    {

                        if (line.StartsWith("#"))
                        {
                            match = true;
                        }
                        if (line.StartsWith("["))
                        {
                            match = true;
                        }
                        // A stand-alone [End] line outside a TEXT or HELP block gets an extra line
                        // break, matching the blank line written after those blocks.
                        if (line.StartsWith("[End]"))
                        {
                            modLine = modLine + "\r\n";
                        }

                    }




                    if (match == true)
                    {
                        outText = outText + modLine + "\r\n";
                    }

                    // The next line is read only at the end of the iteration; the TEXT and HELP
                    // blocks have already advanced past their own lines.
                    if (inFile)
                    {
                        line = myReader.ReadLine();
                    }
                    else
                    {
                        readNextLine(ref line, ref text);
                    }


                }//End of while

                #endregion While line not null


                // Reader and stream are closed before the delete, so the file is no longer open
                // when it is removed.
                if (inFile)
                {
                    myReader.Close();
                    myStream.Close();

                    System.IO.File.Delete(path);

                }



                // The target name comes from obj.NAME, not oldFileName, and the path is built the
                // same way as when loading.
                path = Presenter.userDataPath + @"\Profiles\" + obj.NAME + ".txt";



                // File.Create replaces any existing file of that name.
                myStream = System.IO.File.Create(path);

                System.IO.StreamWriter writer = new System.IO.StreamWriter(myStream);
                writer.Flush();
                writer.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);

                // A blank first line is written before the content, and WriteLine adds a line
                // break after outText, which already ends in one. keyMapToRAM skips empty lines,
                // so these do not change what is loaded.
                writer.WriteLine();
                writer.WriteLine(outText);

                writer.Flush();
                writer.Close();
                myStream.Close();

            }
            catch (Exception e)
            {
                // The stream is closed here only if it was opened; the message includes the full
                // exception text.
                if (myStream != null) myStream.Close();
                MessageBox.Show("Could not save key map: " + e.ToString(), "PC Remote Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Fills obj from a key map profile, read from Profiles\keyMapName.txt when isInFile is
        /// true or from the CRLF-separated mapPayload otherwise. Empty lines and lines starting
        /// with # are skipped, and each KEY= line sets the matching field. Fields absent from the
        /// input are not touched, so callers that reuse an object clear it first, as
        /// setActiveApplication does.
        /// </summary>
        public static void keyMapToRAM(string keyMapName, KeyMapObj obj, string mapPayload, bool isInFile)
        {
            string path = "";
            string line="";
            string text ="";
            int pos;

            System.IO.StreamReader myReader = null;

            System.IO.FileStream inFile = null;

            try
            {

                if (isInFile)
                {

                    // The profile file sits in Profiles under Presenter.userDataPath, the same
                    // place saveKeyMap writes to.
                    path = Presenter.userDataPath + @"\Profiles\" + keyMapName + ".txt";


                    if (System.IO.File.Exists(path))
                    {
                        inFile = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    }
                    else
                    {
                        MessageBox.Show("Could not open the KeyMap " + keyMapName + "!", "PC Remote Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    myReader = new System.IO.StreamReader(inFile);
                    myReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                    line = myReader.ReadLine();

                }
                else
                {

                    text = mapPayload;
                    // In string mode the first line is taken off text here, and text shrinks with
                    // every later call.
                    readNextLine(ref line, ref text);

                }
               


                // NAME is set from the argument in both modes, before any line is read; no line in
                // the profile sets it.
                obj.NAME = keyMapName;





                #region Read settings

                while (line != null)
                {


                    // Blank and # lines are skipped here. TEXT and HELP continuation lines are
                    // consumed inside their own loops below, so they are never parsed as keys.
                    if (line.StartsWith("#") == false && line.Length > 0)
                    {
                        pos = line.IndexOf("EXECUTABLE=", 0, line.Length);
                        if (pos != -1)
                        {
                            // The value is cut at the fixed key length rather than at pos, so this
                            // is correct only when the key starts the line. Surrounding spaces are
                            // trimmed from the values.
                            obj.EXECUTABLE = line.Substring(11, line.Length - 11);
                            obj.EXECUTABLE = obj.EXECUTABLE.Trim();
                        }
                        pos = line.IndexOf("CLASSNAME=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.CLASSNAME = line.Substring(10, line.Length - 10);
                            obj.CLASSNAME = obj.CLASSNAME.Trim();
                        }

                        pos = line.IndexOf("TITLE=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.TITLE = line.Substring(6, line.Length - 6);
                            obj.TITLE = obj.TITLE.Trim();
                        }
                        // TEXT= collects a multi-line value: the rest of its own line, untrimmed,
                        // then each following line joined with CRLF until a line containing [End],
                        // which is not included. For TEXT=Hello followed by a line World and then
                        // [End], APP_TEXT becomes Hello, CRLF, World.
                        pos = line.IndexOf("TEXT=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.APP_TEXT = line.Substring(5, line.Length - 5);

                            if (isInFile)
                            {
                                line = myReader.ReadLine();
                            }
                            else
                            {
                                readNextLine(ref line, ref text);
                            }


                            // If the input ends before [End], line is null and IndexOf throws; the
                            // catch then shows the error, and obj keeps what was read so far.
                            pos = line.IndexOf("[End]", 0, line.Length);
                            while (pos == -1)
                            {
                                obj.APP_TEXT = obj.APP_TEXT + "\r\n" + line;

                                if (isInFile)
                                {
                                    line = myReader.ReadLine();
                                }
                                else
                                {
                                    readNextLine(ref line, ref text);
                                }

                                pos = line.IndexOf("[End]", 0, line.Length);

                            }

                        }
                        // HELP= is read the same way into HELP_TEXT.
                        pos = line.IndexOf("HELP=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.HELP_TEXT = line.Substring(5, line.Length - 5);

                            if (isInFile)
                            {
                                line = myReader.ReadLine();
                            }
                            else
                            {
                                readNextLine(ref line, ref text);
                            }

                            pos = line.IndexOf("[End]", 0, line.Length);
                            while (pos == -1)
                            {
                                obj.HELP_TEXT = obj.HELP_TEXT + "\r\n" + line;

                                if (isInFile)
                                {
                                    line = myReader.ReadLine();
                                }
                                else
                                {
                                    readNextLine(ref line, ref text);
                                }


                                pos = line.IndexOf("[End]", 0, line.Length);

                            }

                        }

                        // Single-line values are trimmed after the fixed cut, so RIGHT= Right
                        // Arrow gives Right Arrow.
                        pos = line.IndexOf("RIGHT=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM_RIGHT = line.Substring(6, line.Length - 6);
                            obj.NUM_RIGHT = obj.NUM_RIGHT.Trim();
                        }

                        pos = line.IndexOf("LEFT=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM_LEFT = line.Substring(5, line.Length - 5);
                            obj.NUM_LEFT = obj.NUM_LEFT.Trim();
                        }

                        pos = line.IndexOf("UP=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM_UP = line.Substring(3, line.Length - 3);
                            obj.NUM_UP = obj.NUM_UP.Trim();
                        }
                        pos = line.IndexOf("DOWN=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM_DOWN = line.Substring(5, line.Length - 5);
                            obj.NUM_DOWN = obj.NUM_DOWN.Trim();
                        }
                        pos = line.IndexOf("FIRE=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM_FIRE = line.Substring(5, line.Length - 5);
                            obj.NUM_FIRE = obj.NUM_FIRE.Trim();
                        }
                        pos = line.IndexOf("0=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM0 = line.Substring(2, line.Length - 2);
                            obj.NUM0 = obj.NUM0.Trim();
                        }
                        pos = line.IndexOf("1=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM1 = line.Substring(2, line.Length - 2);
                            obj.NUM1 = obj.NUM1.Trim();
                        }
                        pos = line.IndexOf("2=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM2 = line.Substring(2, line.Length - 2);
                            obj.NUM2 = obj.NUM2.Trim();
                        }
                        pos = line.IndexOf("3=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM3 = line.Substring(2, line.Length - 2);
                            obj.NUM3 = obj.NUM3.Trim();
                        }
                        pos = line.IndexOf("4=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM4 = line.Substring(2, line.Length - 2);
                            obj.NUM4 = obj.NUM4.Trim();
                        }
                        pos = line.IndexOf("5=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM5 = line.Substring(2, line.Length - 2);
                            obj.NUM5 = obj.NUM5.Trim();
                        }
                        pos = line.IndexOf("6=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM6 = line.Substring(2, line.Length - 2);
                            obj.NUM6 = obj.NUM6.Trim();
                        }
                        pos = line.IndexOf("7=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM7 = line.Substring(2, line.Length - 2);
                            obj.NUM7 = obj.NUM7.Trim();
                        }
                        pos = line.IndexOf("8=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM8 = line.Substring(2, line.Length - 2);
                            obj.NUM8 = obj.NUM8.Trim();
                        }
                        pos = line.IndexOf("9=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.NUM9 = line.Substring(2, line.Length - 2);
                            obj.NUM9 = obj.NUM9.Trim();
                        }

                        // STAR, HASH and CLEAR fill KEY_STAR, KEY_POUND and KEY_CLEAR, which
                        // sendKeyToApp reads for the *, # and c keys.
                        pos = line.IndexOf("STAR=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.KEY_STAR = line.Substring(5, line.Length - 5);
                            obj.KEY_STAR = obj.KEY_STAR.Trim();
                        }
                        pos = line.IndexOf("HASH=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.KEY_POUND = line.Substring(5, line.Length - 5);
                            obj.KEY_POUND = obj.KEY_POUND.Trim();
                        }
                        pos = line.IndexOf("CLEAR=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.KEY_CLEAR = line.Substring(6, line.Length - 6);
                            obj.KEY_CLEAR = obj.KEY_CLEAR.Trim();
                        }

                    }



                    // Advances after each line, including after a TEXT or HELP block, whose [End]
                    // line is passed over this way.
                    if (isInFile)
                    {
                        line = myReader.ReadLine();
                    }
                    else
                    {
                        readNextLine(ref line, ref text);
                    }
                }

                #endregion Read settings

                if (isInFile)
                {
                    myReader.Close();
                    inFile.Close();
                }

            }
            catch (Exception e)
            {
                // After an exception the file is closed here.
                if (inFile != null) inFile.Close();
                // In string mode path is still empty, so the message names no file.
                MessageBox.Show("Error reading " + path + ": " + e.ToString(), "PC Remote Control", MessageBoxButtons.OK, MessageBoxIcon.Information);
                System.Console.WriteLine(e.Message);
            }

        }
        #endregion

        #region OpenFileActions methods
        /// <summary>
        /// Rewrites an open-file-action profile with obj's NAME, PATH and PARAMETERS, using
        /// Profiles\name.txt or the CRLF-separated payload as the template. Unlike saveKeyMap,
        /// every line is kept: lines without these keys, including blanks and comments, pass
        /// through unchanged. The result goes to Profiles\obj.NAME.txt, and in file mode the source
        /// file is deleted first.
        /// </summary>
        public static void openFileActionSave(string name, OpenFileActionObj obj, string payload, bool inFile)
        {
            string path;
            System.IO.FileStream myStream = null;
            string outText;


            System.IO.StreamReader myReader = null;
            string line;
            

            outText = "";
            path = "";

            line = "";

            string modLine;

            string text;

            modLine = "";
            text = "";


            int pos;


            try
            {
                if (inFile)
                {
                    // Key map and file action profiles both use the Profiles folder, so they share
                    // one folder and one set of names.
                    path = Presenter.userDataPath + @"\Profiles\" + name + ".txt";

                    if (System.IO.File.Exists(path))
                    {
                        myStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    }
                    else
                    {
                        MessageBox.Show("Could not open the File action!", "PC Remote Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    //Read content

                    myReader = new System.IO.StreamReader(myStream);
                    


                    myReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);

                    line = myReader.ReadLine();
                }
                else
                {
                    text = payload;

                    readNextLine(ref line, ref text);
                }

                #region While line not null

                while (line != null)
                {
                    modLine = line;


                    // Each key is found anywhere in the line, and a later check overwrites an
                    // earlier one, as in saveKeyMap.
                    pos = line.IndexOf("NAME=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "NAME=" + obj.NAME;

                    }

                    pos = line.IndexOf("PATH=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "PATH=" + obj.PATH;

                    }


                    pos = line.IndexOf("PARAMETERS=", 0, line.Length);
                    if (pos != -1)
                    {
                        modLine = "PARAMETERS=" + obj.PARAMETERS ;

                    }

                    // Every line is written, whether it matched or not.
                    outText = outText + modLine + "\r\n";

                    if (inFile)
                    {
                        line = myReader.ReadLine();
                    }
                    else
                    {
                        readNextLine(ref line, ref text);
                    }




                }//End of while

                #endregion While line not null

                if (inFile)
                {
                    myReader.Close();
                    myStream.Close();

                    System.IO.File.Delete(path);

                }

                path = Presenter.userDataPath + @"\Profiles\" + obj.NAME + ".txt";



                myStream = System.IO.File.Create(path);
                
                System.IO.StreamWriter writer = new System.IO.StreamWriter(myStream);
                writer.Flush();
                writer.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);

                // Adds the same leading blank line as saveKeyMap; the reader skips empty lines.
                writer.WriteLine();
                writer.WriteLine(outText);

                writer.Flush();
                writer.Close();
                myStream.Close();

            }
            catch (Exception e)
            {
                MessageBox.Show("Could not save File action: " + e.ToString(), "PC Remote Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Fills obj from Profiles\name.txt, a file only, reading NAME, PATH and PARAMETERS lines
        /// and skipping empty and # lines. Fields missing from the file keep the values obj already
        /// had, and a missing file leaves obj untouched after the message.
        /// </summary>
        public static void openFileActionToRam(string name, OpenFileActionObj obj)
        {
            string path = "";

            try
            {
                System.IO.FileStream inFile = null;
                string line;
                int pos;

           
                path = Presenter.userDataPath + @"\Profiles\" + name + ".txt";


                if (System.IO.File.Exists(path))
                {
                    inFile = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                }
                else
                {
                    MessageBox.Show("Could not open the open file action " + name + "!", "PC Remote Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //Read content

                System.IO.StreamReader myReader = new System.IO.StreamReader(inFile);
                myReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);

                
                #region Read settings

                line = myReader.ReadLine();

                while (line != null)
                {


                    if (line.StartsWith("#") == false && line.Length > 0)
                    {
                        pos = line.IndexOf("NAME=", 0, line.Length);
                        if (pos != -1)
                        {
                            // Values are cut at the fixed key length, which is correct only when
                            // the key starts the line. Surrounding spaces are trimmed.
                            obj.NAME = line.Substring(5, line.Length - 5);
                            obj.NAME = obj.NAME.Trim();
                        }
                        pos = line.IndexOf("PATH=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.PATH = line.Substring(5, line.Length - 5);
                            obj.PATH = obj.PATH.Trim();
                        }

                        pos = line.IndexOf("PARAMETERS=", 0, line.Length);
                        if (pos != -1)
                        {
                            obj.PARAMETERS = line.Substring(11, line.Length - 11);
                            obj.PARAMETERS = obj.PARAMETERS.Trim();
                        }                       

                    }

                    // Every line advances here, skipped or not; this format has no multi-line
                    // blocks.
                    line = myReader.ReadLine();

                }
                #endregion Read settings

                myReader.Close();
                inFile.Close();

            }
            catch (Exception e)
            {
                // Errors, including a failed open, are reported with the path being read.
                MessageBox.Show("Error reading " + path + ": " + e.ToString(), "PC Remote Control", MessageBoxButtons.OK, MessageBoxIcon.Information);
                System.Console.WriteLine(e.Message);
            }

        }
        #endregion

        #region Data methods

        
        /// <summary>
        /// Takes the text before the first CRLF into nextLine and removes it, plus the CRLF, from
        /// content. A last line without a trailing CRLF is returned whole. Once content is empty,
        /// nextLine becomes null, which ends the callers' loops. A null content also yields null
        /// through the catch.
        /// </summary>
        public static void readNextLine(ref string nextLine, ref string content)
        {

            try
            {


                int pos;


                // Example: content A=1 CRLF B=2 gives A=1 and leaves B=2; the next call gives B=2
                // and leaves content empty; the call after that gives null.
                pos = content.IndexOf("\r\n", 0, content.Length);
                if (pos != -1)
                {
                    nextLine = content.Substring(0, pos);
                    // The +2 skips the two characters of CRLF. A lone LF is not a separator, so
                    // LF-only text comes back as a single line.
                    content = content.Substring((pos+2), (content.Length) - (pos+2));

                }
                else if (content.Length > 0)
                {
                    // The last line may have no CRLF.
                    nextLine = content;
                    content = "";
                }
                else
                {
                    nextLine = null;
                }

            }
            catch (Exception)
            {
                nextLine = null;
            }
            


        }
        /// <summary>
        /// Copies the five fields into the single savedExecuteData object rather than keeping ex,
        /// so the replay does not hold the caller's object.
        /// </summary>
        public void saveExecuteData(ExecuteData ex)
        {
            savedExecuteData.Action = ex.Action;
            savedExecuteData.Key = ex.Key;
            savedExecuteData.IntInput = ex.IntInput;
            savedExecuteData.TextInput = ex.TextInput;
            savedExecuteData.CustomType = ex.CustomType;
        }
        #endregion




        
    }
}
