/*
 * Gives scripts a set of calls that pass dialogs, menus, text, input prompts, timers, vibration
 * and process launches on to a Logic instance, most of them after turning null strings into empty
 * ones. Callers stage dialog options in the public go_ fields before calling DisplayDialog or
 * DisplayTitleDialog. Those methods pass the options along and then reset them, so each set of
 * options applies to a single dialog. Menu entries build up across calls and are sent together
 * when a call asks to display. A one-second timer thread advances an elapsed-seconds counter while
 * it is started, and DisplayTitleDialog can format that count as a time string; the constructor
 * also starts a background queue thread, and kill stops the timer and that thread.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Threading;


namespace SyvaRel
{
    public class RemoteController
    {
        private Logic myLogic = null;
        /// <summary>
        /// Entries gathered by DisplayMenu calls made with Display false; emptied after each call
        /// that displays.
        /// </summary>
        ArrayList menuList = new ArrayList();
        /// <summary>
        /// Entries gathered by DisplaySortedMenu in the same way as menuList.
        /// </summary>
        ArrayList sortedMenu = new ArrayList();
        Timer timeTimer = null;
        public Boolean CanShowImage = true;
        public int PhoneWidth;
        public int PhoneHeight;
        public int PhoneWidthMax;
        public int PhoneHeightMax;
        public int PhoneWidthSmall;
        public int PhoneHeightSmall;
        /// <summary>
        /// The constructor makes each of these three arrays 100 long, so the Set and Get store
        /// methods accept indexes 0 to 99 and throw IndexOutOfRangeException for any other index.
        /// </summary>
        private string[] textStorage = null;
        private int[] storage = null;
        private object[] objects = null;
        public int go_Button_value_stop = 1;
        public int go_Button_value_play = 2;
        public int go_Button_value_pause = 3;
        /// <summary>
        /// The go_ fields from here down to go_ImagePathDD_Default are options for the next
        /// DisplayDialog or DisplayTitleDialog call; after that call, resetGO puts each of them
        /// back to the value given here.
        /// </summary>
        public string go_ImagePath = "";
        public Boolean go_SimpleTime = false;
        public int go_Duration = 0;
        public int go_PlayerPostion = 0;
        public int go_Button = 0;
        public Boolean go_Mute = false;
        public Boolean go_Shuffle = false;
        public Boolean go_Repeat = false;
        public string go_ImagePathDD = "";
        public Boolean go_DeleteImage = false;
        public string go_ImagePathDD_Default = "";
        /// <summary>
        /// Elapsed-time state: timerCount counts seconds and is advanced by timeTimerCallback while
        /// timerRunning is true; timerEndEnabled and timerEndTime make toTime add a remaining-time
        /// part.
        /// </summary>
        private Boolean timerRunning = false;
        private int timerCount = 0;
        private Boolean timerEndEnabled = false;
        private int timerEndTime = 0;
        /// <summary>
        /// Compared with 40 in SetLeftSoftKeyText; below that value the soft key call does nothing.
        /// </summary>
        public int phoneClientVersion = 0;
        public string userDataPath;

        /// <summary>
        /// Holds the arguments for either a title dialog or a plain dialog, and isTitleDialog tells
        /// the queue's Work loop which set to read and which Logic method to call.
        /// </summary>
        private class DisplayTitleDialogData
        {
            public DisplayTitleDialogData()
            {

            }

            public bool isTitleDialog;
            public string title;
            public string subTitle;
            public string text;
            public string imgPath;
            public bool remove;
            public string time;

            public string Text;
            public int go_Duration;
            public int go_PlayerPostion;
            public int go_Button;
            public bool go_Mute;
            public bool go_Shuffle;
            public bool go_Repeat;
            public string go_ImagePathDD;
            public bool go_DeleteImage;
            public string go_ImagePathDD_Default;
            public void setTitleDialog(string title, string subTitle, string text, string imgPath, bool remove, string time)
            {
                this.isTitleDialog = true;
                this.title = title;
                this.subTitle = subTitle;
                this.text = text;
                this.imgPath = imgPath;
                this.remove = remove;
                this.time = time;

            }

            public void setDialog(string text, int go_Duration, int go_PlayerPostion, int go_Button, bool go_Mute, bool go_Shuffle, bool go_Repeat, string go_ImagePathDD, bool go_DeleteImage, string go_ImagePathDD_Default)
            {
                this.isTitleDialog = false;
                this.Text = text;
                this.go_Duration = go_Duration;
                this.go_PlayerPostion = go_PlayerPostion;
                this.go_Button = go_Button;
                this.go_Mute = go_Mute;
                this.go_Shuffle = go_Shuffle;
                this.go_Repeat = go_Repeat;
                this.go_ImagePathDD = go_ImagePathDD;
                this.go_DeleteImage = go_DeleteImage;
                this.go_ImagePathDD_Default = go_ImagePathDD_Default;
            }

        }

        /// <summary>
        /// Runs Logic dialog calls on its own thread in the order they were queued; a null entry
        /// ends the thread.
        /// </summary>
        class ProducerConsumerQueue : IDisposable
        {
            Thread worker;
            Logic l;
            /// <summary>
            /// Set on each enqueue to wake the worker when it is waiting on an empty queue.
            /// </summary>
            EventWaitHandle wh = new AutoResetEvent(false);
            object locker = new object();
            Queue tasks = new Queue();
            public ProducerConsumerQueue(Logic l)
            {
                this.l = l;
                worker = new Thread(Work);
                worker.Start();
            }
            public void EnqueueTask(DisplayTitleDialogData task)
            {
                lock (locker)
                {
                    try
                    {
                        tasks.Enqueue(task);
                        wh.Set();
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            public void Dispose() { EnqueueTask(null); worker.Join(); wh.Close(); }
            void Work()
            {
                while (true)
                {
                    // The lock is held only while an item is taken, so the Logic call runs without
                    // blocking EnqueueTask. If a Set happens between the empty check and WaitOne,
                    // the AutoResetEvent stays signalled and the item is still picked up.
                    DisplayTitleDialogData task = null;
                    lock (locker)
                        if (tasks.Count > 0)
                        {
                            task = (DisplayTitleDialogData)tasks.Dequeue();
                            // null is the stop marker that Dispose queues; breaking here leaves
                            // any items queued after it unprocessed.
                            if (task == null) break;
                        }
                    if (task != null)
                    {
                        if (task.isTitleDialog)
                        {
                            l.ShowTitleDialog(task.title, task.subTitle, task.text, task.imgPath, task.remove, task.time);
                        }
                        else
                        {
                            l.ShowDialog(task.Text, task.go_Duration, task.go_PlayerPostion, task.go_Button, task.go_Mute, task.go_Shuffle, task.go_Repeat, task.go_ImagePathDD, task.go_DeleteImage, task.go_ImagePathDD_Default);
                        }
                    }
                    else
                    {
                        wh.WaitOne();
                    }
                }
            }
        }

        public RemoteController(Logic inLogic)
        {
            this.myLogic = inLogic;
            this.textStorage = new string[100];
            this.storage = new int[100];
            this.objects = new object[100];

            // create a timer that calls a function every second
            TimerCallback callback = new TimerCallback(timeTimerCallback);
            // Kept in timeTimer until kill disposes it; ticks arrive on a thread-pool thread, not
            // on the caller's thread.
            timeTimer = new Timer(callback, null, 1000, 1000);
            worker = new ProducerConsumerQueue(inLogic);
        }

        private ProducerConsumerQueue worker;

        public void DisplayDialog(string Text)
        {
            if (Text == null) Text = "";
            // Passes the staged go_ options, then clears them so the next dialog starts from the
            // defaults.
            myLogic.ShowDialog(Text, go_Duration, go_PlayerPostion, go_Button, go_Mute, go_Shuffle, go_Repeat, go_ImagePathDD, go_DeleteImage, go_ImagePathDD_Default);
            resetGO();
        }

        public void DisplayTitleDialog(string Title, string subTitle, string Text)
        {
            if (Title == null) Title = "";
            if (subTitle == null) subTitle = "";
            if (Text == null) Text = "";
            // With go_SimpleTime set, the last argument is the counter formatted by toTime
            // (timerCount 75 gives "1:15"); otherwise it is empty. go_ImagePath and go_DeleteImage
            // fill the image and remove arguments.
            if (go_SimpleTime)
            {
                myLogic.ShowTitleDialog(Title, subTitle, Text, go_ImagePath, go_DeleteImage, toTime(timerCount, timerEndTime));
            }
            else
            {
                myLogic.ShowTitleDialog(Title, subTitle, Text, go_ImagePath, go_DeleteImage, "");
            }
            resetGO();
        }

        public void DisplayImage(string ImageFileName, Boolean remove)
        {
            if (ImageFileName == null) ImageFileName = "";
            // Only the file name and the remove flag come from the caller; the other three
            // arguments are fixed.
            myLogic.ShowImage(ImageFileName, "", remove, false, null);
        }

        /// <summary>
        /// Builds a menu over several calls: each call with Display false adds its Menu string if
        /// it is not empty. A call with Display true adds its own entry, sends all gathered entries
        /// with that call's Title and empties the list. For example, "a" and "b" with false and
        /// then "c" with true sends ["a","b","c"] with count 3.
        /// </summary>
        public void DisplayMenu(string Title, string Menu, Boolean Display)
        {
            if (Title == null) Title = "";
            if (Menu == null) Menu = "";

            if (Display)
            {
                try
                {
                    if (Menu.Length > 0) menuList.Add(Menu);
                }
                catch (Exception e)
                {
                }

                // we want to send the array now, then clear the buffer.
                string[] sendList = (string[])menuList.ToArray(typeof(string));
                myLogic.ShowMenu(Title, sendList, menuList.Count, false);
                // The count above is read before Clear; clearing afterwards makes the next menu
                // start empty.
                menuList.Clear();
            }
            else
            {
                try
                {
                    if (Menu.Length > 0) menuList.Add(Menu);
                }
                catch (Exception e)
                {
                }
            }

        }
        /// <summary>
        /// Gathers entries the same way as DisplayMenu but orders them with Array.Sort's default
        /// string comparison before sending, so entries added as "b" then "a" arrive as "a","b".
        /// </summary>
        public void DisplaySortedMenu(string Title, string Menu, Boolean Display)
        {
            if (Title == null) Title = "";
            if (Menu == null) Menu = "";

            if (Display)
            {
                try
                {
                    if (Menu.Length > 0) sortedMenu.Add(Menu);
                }
                catch (Exception e)
                {
                }

                // we want to send the array now, then clear the buffer.
                string[] sendList = (string[])sortedMenu.ToArray(typeof(string));
                Array.Sort(sendList);
                myLogic.ShowSortedMenu(Title, sendList, sortedMenu.Count);
                sortedMenu.Clear();
            }
            else
            {
                try
                {
                    if (Menu.Length > 0) sortedMenu.Add(Menu);
                }
                catch (Exception e)
                {
                }
            }

        }
        public void DisplayPercentInput(string Title, int StartingPercent)
        {
            if (Title == null) Title = "";
            myLogic.ShowPercentInput(Title, StartingPercent);
        }
        public void DisplayProgress(string Text)
        {
            if (Text == null) Text = "";
            myLogic.ShowProgress(Text);
        }

        public void DisplayText(string Title, string Text)
        {
            if (Title == null) Title = "";
            if (Text == null) Text = "";
            myLogic.ShowText(Title, Text, false);
        }

        public void SetLeftSoftKeyText(string Text)
        {
            if (phoneClientVersion >= 40)
            {
                if (Text == null) Text = "";
                // Sent through ShowText with an empty title and the last flag true, which is what
                // tells it apart from DisplayText.
                myLogic.ShowText("", Text, true);
            }
        }

        public void DisplayTextInput(string Title, string InitialText)
        {
            if (Title == null) Title = "";
            if (InitialText == null) InitialText = "";
            myLogic.ShowTextInput(Title, InitialText);
        }

        public void StartTimer(int i)
        {
            myLogic.startScriptTimer(i);
        }
        public void StopTimer()
        {
            myLogic.stopScriptTimer();
        }

        public void SetStore(int index, int val)
        {
            storage[index] = val;
        }

        public int GetStore(int index)
        {
            return storage[index];
        }

        public void SetObjStore(int index, Object obj)
        {
            objects[index] = obj;
        }

        public Object GetObjStore(int index)
        {
            return objects[index];
        }

        public void SetTextStore(int index, string val)
        {
            textStorage[index] = val;
        }

        public string GetTextStore(int index)
        {
            return textStorage[index];
        }

        /// <summary>
        /// Clears the staged dialog options and stops the script timer before asking Logic to
        /// unload.
        /// </summary>
        public void UnLoad()
        {
            resetGO();
            myLogic.stopScriptTimer();
            myLogic.unLoad();
        }

        public void Debug(String s)
        {
            myLogic.debug(s);
        }
        public void Debug(int s)
        {
            myLogic.debug(s.ToString());
        }

        public void Vibrate(int mSec)
        {
            myLogic.Vibrate(mSec);
        }

        public void StartTimeObject()
        {
            timerRunning = true;
        }
        public void StopTimeObject()
        {
            timerRunning = false;
        }
        public void SetTimeObject(int time)
        {
            timerCount = time;
        }
        public int GetTimeObject()
        {
            return timerCount;
        }

        /// <summary>
        /// enable decides whether toTime adds the remaining-time part; endTime is measured in the
        /// same seconds as timerCount.
        /// </summary>
        public void SetEndTimeObject(Boolean enable, int endTime)
        {
            timerEndTime = endTime;
            timerEndEnabled = enable;
        }
        public int GetEndTimeObject()
        {
            return timerEndTime;
        }
        /// <summary>
        /// Counts LaunchFile calls since the last force call.
        /// </summary>
        int fCount = 0;

        /// <summary>
        /// Looks up the window by name through Win32.FindWindow and sends it the message. When the
        /// lookup gives 0, it returns 0 without sending; otherwise it returns the result of
        /// SendMessage.
        /// </summary>
        public int SendMessage(String windowName, int Msg, int wParam, long lParam)
        {
            int ret = 0;
            int hwnd = Win32.FindWindow(windowName, null);
            if (hwnd != 0)
            {
                ret = Win32.SendMessage(hwnd, Msg, wParam, lParam);
            }
            else
            {
                ret = 0;
            }
            return ret;
        }

        public Boolean IsProcessRunning(String name)
        {
            Boolean ret = false;
            // True when at least one running process has the given name.
            Process[] processes = Process.GetProcessesByName(name);
            if (processes.Length > 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Every second call also calls myLogic.force and restarts the count: the first call only
        /// launches, the second launches and forces, the third only launches again.
        /// </summary>
        public void LaunchFile(String path)
        {
            myLogic.executeExecutable(path, "");
            fCount += 1;
            if (fCount > 1)
            {
                myLogic.force();
                fCount = 0;
            }
        }
        /// <summary>
        /// Cached after the first GetMediaPlayer call; UnloadMediaPlayer releases it and clears the
        /// cache, so the next GetMediaPlayer asks Logic again.
        /// </summary>
        WMPLib.IWMPPlayer player = null;
        public object GetMediaPlayer()
        {
            if (player == null)
            {
                player = (WMPLib.IWMPPlayer)myLogic.getMediaPlayer();
            }
            return player;
        }

        public void UnloadMediaPlayer()
        {
            if (player != null)
            {
                myLogic.releaseMediaPlayer();
                player = null;
            }
        }

        /// <summary>
        /// Disposes the tick timer, then the queue. The queue's Dispose queues the stop marker and
        /// joins the worker, so kill returns only after that thread has ended.
        /// </summary>
        public void kill()
        {
            timeTimer.Dispose();
            worker.Dispose();
        }

        /// <summary>
        /// Runs once a second on a timer thread and counts only between StartTimeObject and
        /// StopTimeObject.
        /// </summary>
        private void timeTimerCallback(object state)
        {
            if (timerRunning)
            {
                timerCount++;
            }
        }

        /// <summary>
        /// Formats s seconds as minutes:seconds, padding the seconds to two digits but not the
        /// minutes. When timerEndEnabled is set, it appends " / " and the time left until endTime.
        /// For s 75 and endTime 200, 125 seconds remain, giving "1:15 / 2:05". If endTime is 0 or
        /// has passed, the suffix is " / 0:00"; with the end time disabled the result is "1:15".
        /// </summary>
        private string toTime(int s, int endTime)
        {
            int remainingSeconds = s % 60;
            int totalMinutes = s / 60;
            string remainingSecondsStr = remainingSeconds.ToString();
            if (remainingSecondsStr.Length == 1)
            {
                remainingSecondsStr = "0" + remainingSecondsStr;
            }
            string endTimeStr;
            if (timerEndEnabled)
            {
                endTimeStr = " / 0:00";
                if (endTime > 0)
                {
                    int timeleft = endTime - s;
                    if (timeleft > 0)
                    {
                        int remainingSeconds2 = timeleft % 60;
                        int totalMinutes2 = timeleft / 60;
                        string remainingSeconds2Str = remainingSeconds2.ToString();
                        if (remainingSeconds2Str.Length == 1)
                        {
                            remainingSeconds2Str = "0" + remainingSeconds2Str;
                        }
                        endTimeStr = " / " + totalMinutes2.ToString() + ":" + remainingSeconds2Str;
                    }
                }
            }
            else
            {
                endTimeStr = "";
            }
            return totalMinutes.ToString() + ":" + remainingSecondsStr + endTimeStr;
        }

        /// <summary>
        /// Puts the go_ options back to their field defaults; called after every dialog and on
        /// UnLoad.
        /// </summary>
        private void resetGO()
        {
            go_ImagePath = "";
            go_SimpleTime = false;
            go_Duration = 0;
            go_PlayerPostion = 0;
            go_Button = 0;
            go_Mute = false;
            go_Shuffle = false;
            go_Repeat = false;
            go_ImagePathDD = "";
            go_DeleteImage = false;
            go_ImagePathDD_Default = "";
        }
    }

}
