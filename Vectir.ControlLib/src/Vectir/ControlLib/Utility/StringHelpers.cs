/*
 * Converts strings to and from their raw in-memory UTF-16 bytes and formats byte counts with
 * binary-unit suffixes.
 */
namespace Vectir.ControlLib.Utility
{
    using System;
	
    public static class StringHelpers
    {
        public static byte[] GetBytes(string str)
        {
            // Each char takes two bytes in the machine's byte order, with no encoding step or
            // terminator, so "AB" becomes 4 bytes.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public static string GetString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        public static string FormatByteSize(double bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            int order = 0;
            // Divides by 1024 until the value is below 1024: 1536 becomes 1.5 with order 1, giving
            // "1.5 KB", and "0.##" drops trailing zeros, so 1024 gives "1 KB".
            while (bytes >= 1024)
            {
                order++;
                bytes = bytes / 1024;
            }
            return string.Format("{0:0.##} {1}", bytes, sizes[order]);
        }
    }
}
