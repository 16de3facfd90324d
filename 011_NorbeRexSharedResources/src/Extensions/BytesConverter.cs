/*
 * Writes an int as four bytes, or an Int16 as two, into buf at offset, least significant byte
 * first on any platform.
 */
using System;

namespace NorbeRex.SharedResources.Extensions
{
    public static class BytesConverter
    {
        public static void ConvertIntToLittleEndianByteArray(int address, byte[] buf, int offset)
        {
            // GetBytes follows machine order, which on a little-endian machine already matches;
            // 0x12345678 at offset 2 fills buf[2..5] with 78 56 34 12.
            if (BitConverter.IsLittleEndian)
            {
                BitConverter.GetBytes(address).CopyTo(buf, offset);
            }
            else
            {
                byte[] b = BitConverter.GetBytes(address);
                Array.Reverse(b);
                Array.Copy(b, 0, buf, offset, 4);
            }
        }

        public static void ConvertIntToLittleEndianByteArray(Int16 address, byte[] buf, int offset)
        {
            if (BitConverter.IsLittleEndian)
            {
                BitConverter.GetBytes(address).CopyTo(buf, offset);
            }
            else
            {
                byte[] b = BitConverter.GetBytes(address);
                Array.Reverse(b);
                Array.Copy(b, 0, buf, offset, 2);
            }
        }
    }
}
