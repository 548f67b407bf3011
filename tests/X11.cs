using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SyvaRel.Tests
{
    /// <summary>
    /// The X display the program runs on: xdotool, and a window asked to close as a window
    /// manager's close button does (WM_DELETE_WINDOW).
    /// </summary>
    public static class X11
    {
        /// <summary>
        /// Output is read to the end before waiting, so a full pipe cannot keep xdotool from
        /// exiting.
        /// </summary>
        public static string Xdotool(string arguments)
        {
            Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = xdotool.StandardOutput.ReadToEnd();
            xdotool.WaitForExit();
            return output;
        }

        /// <summary>
        /// A value of the main frame's geometry: X, Y, WIDTH or HEIGHT.
        /// </summary>
        public static int Frame(string name)
        {
            // --shell prints one NAME=value line per field; the first line that matches is used.
            foreach (string line in Xdotool("search --name \"" + Constants.PROGRAM_NAME + "\" getwindowgeometry --shell").Split('\n'))
                if (line.StartsWith(name + "="))
                    return int.Parse(line.Substring(name.Length + 1));
            throw new InvalidOperationException("no main frame");
        }

        /// <summary>
        /// Laid out as the 64-bit Xlib client message; Size pads it to the full XEvent of 24 longs,
        /// which XSendEvent copies.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 192)]
        private struct XClientMessageEvent
        {
            public int type;
            public ulong serial;
            public int send_event;
            public IntPtr display;
            public ulong window;
            public ulong message_type;
            public int format;
            public long l0;
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")]
        private static extern ulong XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")]
        private static extern int XSendEvent(IntPtr display, ulong window, bool propagate, long mask, ref XClientMessageEvent e);
        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        public static void Close(ulong window)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XClientMessageEvent e = new XClientMessageEvent();
            // 33 is ClientMessage in X; format 32 makes the data be read as longs, so l0 holds the
            // atom.
            e.type = 33;
            e.window = window;
            e.format = 32;
            e.message_type = XInternAtom(display, "WM_PROTOCOLS", false);
            e.l0 = (long)XInternAtom(display, "WM_DELETE_WINDOW", false);
            // An empty mask with no propagation sends the event to the client that created the
            // window.
            XSendEvent(display, window, false, 0, ref e);
            // Closing the display flushes the queued event to the server.
            XCloseDisplay(display);
        }
    }
}
