using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BTRemote
{
    public partial class ScreenCapture
    {
        private const int CURSOR_SHOWING = 0x00000001;

        /// <summary>
        /// The pointer as it shows now, or null when it is hidden; x and y get the screen position
        /// of the pointer image's top-left corner (its hot spot taken off), where CaptureImage draws it.
        /// </summary>
        private Image CaptureCursor(ref int x, ref int y)
        {
            CursorInfo cursorInfo = new CursorInfo();
            cursorInfo.cbSize = Marshal.SizeOf(typeof(CursorInfo));
            if (!GetCursorInfo(ref cursorInfo) || (cursorInfo.flags & CURSOR_SHOWING) == 0) return null;

            IntPtr icon = CopyIcon(cursorInfo.hCursor);
            if (icon == IntPtr.Zero) return null;

            Image cursor = null;
            IconInfo iconInfo;
            if (GetIconInfo(icon, out iconInfo))
            {
                x = cursorInfo.ptScreenPos.x - iconInfo.xHotspot;
                y = cursorInfo.ptScreenPos.y - iconInfo.yHotspot;
                using (Icon cursorIcon = Icon.FromHandle(icon))
                    cursor = cursorIcon.ToBitmap();
                if (iconInfo.hbmMask != IntPtr.Zero) NativeMethods.DeleteObject(iconInfo.hbmMask);
                if (iconInfo.hbmColor != IntPtr.Zero) NativeMethods.DeleteObject(iconInfo.hbmColor);
            }
            DestroyIcon(icon);
            return cursor;
        }//capture cursor

        [StructLayout(LayoutKind.Sequential)]
        private struct CursorPoint
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CursorInfo
        {
            public int cbSize;
            public int flags;
            public IntPtr hCursor;
            public CursorPoint ptScreenPos;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct IconInfo
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorInfo(ref CursorInfo pci);

        [DllImport("user32.dll")]
        private static extern IntPtr CopyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        private static extern bool GetIconInfo(IntPtr hIcon, out IconInfo piconinfo);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }
}
