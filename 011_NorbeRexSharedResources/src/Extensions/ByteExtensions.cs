/*
 * Trims trailing zero bytes and decodes bytes as ASCII.
 */
using System.Linq;
using System.Text;

namespace NorbeRex.SharedResources.Extensions
{
    public static class ByteExtensions
    {
        public static byte[] RemoveNullTeminateBytes(this byte[] value)
        {
            // Keeps bytes up to the last nonzero one, so inner zeros stay: {0x41,0,0x42,0} gives
            // {0x41,0,0x42}; null or all zeros give an empty array.
            return (value == null) ? new byte[]{ } : value.TakeWhile((v, index) => value.Skip(index).Any(w => w != 0x00)).ToArray();
        }

        public static string ConvertByteArrayToString(this byte[] value)
        {
            return Encoding.ASCII.GetString(value);
        }
    }
}
