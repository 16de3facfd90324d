/*
 * Extension helpers that turn objects into bytes and back, plus small byte and string checks.
 * StructToByteArray and ByteArrayToStruct work on the marshaled unmanaged layout: both size the
 * data with Marshal.SizeOf, stage it in a block from AllocHGlobal and free that block afterwards.
 * ObjectToByteArray and ByteArrayToObject work through BinaryFormatter, so bytes from one pair are
 * read by the matching method of the same pair. The remaining helpers format bytes as hex and test
 * bits or digits, and none of them keep state.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

namespace NorbeRex.SharedResources
{
    public static class CommonExtensions
    {
        /// <summary>
        /// Copies the marshaled layout of obj rather than its managed fields, so obj must be a type
        /// Marshal.SizeOf accepts; the result length equals that marshaled size.
        /// </summary>
        public static byte[] StructToByteArray(this object obj)   {
            int length = Marshal.SizeOf(obj);
            byte[] array = new byte[length];
            IntPtr pointer = Marshal.AllocHGlobal(length);
            // Passing false skips DestroyStructure on the block, which here is freshly
            // allocated and uninitialized.
            Marshal.StructureToPtr(obj, pointer, false);
            Marshal.Copy(pointer, array, 0, length);
            Marshal.FreeHGlobal(pointer);
            return array;
        }

        /// <summary>
        /// Serializes the whole object graph, so obj and every type it references must be
        /// serializable or Serialize throws.
        /// </summary>
        public static byte[] ObjectToByteArray(this object obj)  {
            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())  {
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static object ByteArrayToObject(this byte[] arrBytes)   {
            using (var memStream = new MemoryStream()) {
                var binForm = new BinaryFormatter();
                // The bytes are written into a fresh stream, so the position is rewound before
                // Deserialize reads from the start.
                memStream.Write(arrBytes, 0, arrBytes.Length);
                memStream.Seek(0, SeekOrigin.Begin);
                var obj = binForm.Deserialize(memStream);
                return obj;
            }
        }

        /// <summary>
        /// obj supplies only the target type and size; it is replaced by a new boxed instance read
        /// from the unmanaged copy of arr.
        /// </summary>
        public static void ByteArrayToStruct(this byte[] arr, ref object obj)  {
            int size = Marshal.SizeOf(obj);
            IntPtr ptrAddr = Marshal.AllocHGlobal(size);

            // A short array is padded with 0xFF up to the marshaled size: size 8 and arr of 5
            // bytes leaves bytes 5 to 7 as 0xFF. Longer arrays are cut to size.
            if (arr != null && size > arr.Length)
                                                              {
                                                                  byte[] bytesBuffer = Enumerable.Repeat((byte)0xff, size).ToArray();
                                                                  Buffer.BlockCopy(arr, 0, bytesBuffer, 0, arr.Length);
                                                                  Marshal.Copy(bytesBuffer, 0, ptrAddr, size);
                                                              }
            else
                                                              {
                                                                  Marshal.Copy(arr, 0, ptrAddr, size);
                                                              }

            obj = Marshal.PtrToStructure(ptrAddr, obj.GetType());
            Marshal.FreeHGlobal(ptrAddr);
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits: "0" is prefixed and the last two characters
        /// are kept, so 0x0A gives "0A" and 0xFF gives "FF". An empty sequence gives an empty
        /// string.
        /// </summary>
        public static string ToHexString(this IEnumerable<byte> arr)  {
            return arr.Select(item => ("0" + (item.ToString("X"))))
                      .Aggregate(string.Empty, (current, s1) => current + s1.Substring(s1.Length - 2, 2));
        }

        /// <summary>
        /// True only when every bit of flag is set in value; a zero flag always yields true.
        /// </summary>
        public static bool HasFlag(this byte value, byte flag)
        {
            return (value & flag) == flag;
        }

        /// <summary>
        /// Returns whether bit bitNumber is 1 in value, leaving value unchanged: value 0x05 with
        /// bitNumber 2 gives 0x05 &amp; 0x04 = 4, so true.
        /// </summary>
        public static bool SetBit(this byte value, byte bitNumber)
                                  {
            return (value & (1 << bitNumber)) > 0;
        }

        public static bool IsDigitValue(this string value)
        {
            // An empty string yields true; char.IsDigit accepts any Unicode decimal digit, not
            // only 0 to 9.
            for (var index = 0; index < value.Length; index++)
            {
                if (!char.IsDigit(value, index))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
