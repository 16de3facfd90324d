/*
 * Fits strings to fixed-size buffers and cuts them at the first NUL.
 */
using System.Text;

namespace NorbeRex.SharedResources.Extensions
{
    public static class StringExtensions
    {
        public static string RemoveNullTeminateCharacters(this string value)
        {
           // Keeps the text before the first '\0'; a string without one is returned whole.
           return value.Split(new char[] { '\0' })[0];
        }

        public static char[] ConvertStringToCharArray(this string value, uint sizeArray)
        {
            char[] array = value.ToCharArray();
            // Remaining slots stay '\0'; a string longer than sizeArray throws.
            char[] ch = new char[sizeArray];

            for (int i = 0; i < array.Length; i++)
            {
                ch[i] = array[i];
            }

            return ch;
        }

        public static byte[] ConvertStringToByteArray(this string value)
        {
            byte[] array = Encoding.ASCII.GetBytes(value);
            // The result is always 32 bytes, zero-padded; more than 32 ASCII bytes throw.
            byte[] byteArray = new byte[32];

            for (int i = 0; i < array.Length; i++)
                                           {
                                               byteArray[i] = array[i];
                                           }

            return byteArray;
        }
    }
}
