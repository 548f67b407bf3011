using System;
using System.Runtime.InteropServices;

namespace SyvaRel { 
    public class PlatformInvokeGDI32 {
        /// <summary>
        /// SRCCOPY makes BitBlt copy source pixels straight to the destination.
        /// </summary>
        public const int SRCCOPY = 0x00CC0020;


        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        public static extern IntPtr DeleteDC(IntPtr hDc);
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern IntPtr DeleteObject(IntPtr hDc);
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, int RasterOp);
        /// <summary>
        /// Handles from CreateCompatibleDC and CreateCompatibleBitmap must be freed with DeleteDC
        /// and DeleteObject. A bitmap should be deselected from its DC before deletion.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);
    }

}
