using System;
using System.Drawing;

namespace SyvaRel
{
	/// <summary>
	/// Takes a copy of the screen through GDI handles rather than managed drawing.
	/// </summary>
	public class CaptureScreen
	{
		public CaptureScreen()
		{
		}

		// Capture Desktop
		protected static IntPtr m_HBitmap;

		public static System.Drawing.Bitmap GetDesktopImage ()
		{
			// Get a handle to the desktop window
			IntPtr hWnd = PlatformInvokeUSER32.GetDesktopWindow();

			// Get the device context for the desktop window
			IntPtr hSrceDC = PlatformInvokeUSER32.GetDC (hWnd);

			// Get a handle to a device context
			IntPtr hMemoryDC = PlatformInvokeGDI32.CreateCompatibleDC (hSrceDC);

			// Get the size of the current window
			SIZE wndSize;
			// SM_CXSCREEN and SM_CYSCREEN give the primary monitor size only, so other monitors of
			// a multi-monitor desktop are not included.
			wndSize.cx = PlatformInvokeUSER32.GetSystemMetrics(PlatformInvokeUSER32.SM_CXSCREEN);
			wndSize.cy = PlatformInvokeUSER32.GetSystemMetrics(PlatformInvokeUSER32.SM_CYSCREEN);

			// Create a bitmap object
			m_HBitmap = PlatformInvokeGDI32.CreateCompatibleBitmap (hSrceDC,
				wndSize.cx,
				wndSize.cy);

			// CreateCompatibleBitmap returns zero on failure, and the caller then gets null
			// instead of an image.
			if (m_HBitmap != IntPtr.Zero) 
			{
				// Select the bitmap into the device context
				IntPtr hOld = PlatformInvokeGDI32.SelectObject (hMemoryDC, m_HBitmap);

				// Copy the device context
				PlatformInvokeGDI32.BitBlt (hMemoryDC, 
					0, 0, 
					wndSize.cx, wndSize.cy, 
					hSrceDC, 
					0, 0, 
					PlatformInvokeGDI32.SRCCOPY);

				// Restore the device context
				PlatformInvokeGDI32.SelectObject (hMemoryDC, hOld);

				// Free the memory
				PlatformInvokeGDI32.DeleteDC (hMemoryDC);

				// Release the device context
				PlatformInvokeUSER32.ReleaseDC (hWnd, hSrceDC);

				// FromHbitmap builds a managed Bitmap from the handle. m_HBitmap is static, so
				// calls made at the same time share it.
				System.Drawing.Bitmap desktop = System.Drawing.Image.FromHbitmap (m_HBitmap);

				// The managed Bitmap holds its own copy, so the handle is freed.
				PlatformInvokeGDI32.DeleteObject (m_HBitmap);
				return desktop;
			}

			// The device contexts are freed on failure too.
			PlatformInvokeGDI32.DeleteDC (hMemoryDC);
			PlatformInvokeUSER32.ReleaseDC (hWnd, hSrceDC);
			return null;
		}
	}//class CaptureScreen
}
