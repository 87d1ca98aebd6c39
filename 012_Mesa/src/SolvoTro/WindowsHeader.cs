using System;

namespace SolvoTro
{
    /// <summary>
    /// Win32 message and hit-test numbers (winuser.h) and the word helpers the windows use to answer
    /// WM_NCHITTEST by hand.
    /// </summary>
    public static class WindowsHeader
    {
        public const int WM_ACTIVATE = 0x0006;
        public const int WM_NCHITTEST = 0x0084;
        public const int WM_NCACTIVATE = 0x0086;

        public const int HTBOTTOM = 15;
        public const int HTBOTTOMRIGHT = 17;

        /// <summary>
        /// The low word, signed, as screen coordinates are.
        /// </summary>
        public static int LOWORD(int value)
        {
            return (short)(value & 0xFFFF);
        }

        public static int HIWORD(int value)
        {
            return (short)((value >> 16) & 0xFFFF);
        }

        public static int LOWORD(IntPtr value)
        {
            return LOWORD(unchecked((int)value.ToInt64()));
        }

        public static int HIWORD(IntPtr value)
        {
            return HIWORD(unchecked((int)value.ToInt64()));
        }
    }
}
