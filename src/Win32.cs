using System;
using System.Runtime.InteropServices;

namespace SyvaRel { 
    public class Win32 {
        /// <summary>
        /// Flags for dwFlags. A click is a DOWN input followed by the matching UP.
        /// </summary>
        public const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        public const int MOUSEEVENTF_LEFTUP = 0x0004;
        public const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        public const int MOUSEEVENTF_RIGHTUP = 0x0010;

        public struct POINTAPI {
            public int x;
            public int y;
        }

        // One mouse input of SendInput; type 0 is a mouse event.
        public struct Input {
            public int type;
            public int dx;
            public int dy;
            public int mouseData;
            public int dwFlags;
            public int time;
            public int dwExtra;
        }

        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        public static extern bool GetCursorPos(ref POINTAPI lpPoint);
        [DllImport("user32.dll", EntryPoint = "SetCursorPos")]
        public static extern bool SetCursorPos(int x, int y);
        /// <summary>
        /// cbSize must equal the byte size of one Input. The result is the number of inputs that
        /// were inserted.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendInput")]
        public static extern int SendInput(int nInputs, Input[] pInputs, int cbSize);
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, long lParam);
    }
}
