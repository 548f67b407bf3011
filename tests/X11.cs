using System;
using System.Runtime.InteropServices;

namespace SyvaRel.Tests
{
    /// <summary>
    /// Asks an X window to close, as a window manager's close button does (WM_DELETE_WINDOW).
    /// </summary>
    public static class X11
    {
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
            e.type = 33;
            e.window = window;
            e.format = 32;
            e.message_type = XInternAtom(display, "WM_PROTOCOLS", false);
            e.l0 = (long)XInternAtom(display, "WM_DELETE_WINDOW", false);
            XSendEvent(display, window, false, 0, ref e);
            XCloseDisplay(display);
        }
    }
}
