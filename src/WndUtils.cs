using System;
using System.Runtime.InteropServices;

namespace RainUtils
{
    /// <summary>
    /// Window helpers that scale against the 768 design height used by the margin converters.
    /// </summary>
    public static class WndUtils
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// Returns the height of the window's client area divided by 768, e.g. 1.5 for a 1152-high
        /// window; 1 when the handle names no window or the height is not above 0.
        /// </summary>
        public static double GetHeightScale(int hwnd)
        {
            RECT rect;
            if (GetClientRect(new IntPtr(hwnd), out rect))
            {
                int height = rect.Bottom - rect.Top;
                if (height > 0)
                {
                    return height / 768.0;
                }
            }
            return 1;
        }
    }
}
