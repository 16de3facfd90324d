/*
 * Extension helpers that convert device-side encodings to display values and back: IP bytes to
 * dotted text, ASCII strings packed into a uint, zone numbers split into a group and a position,
 * and WPF digit keys to numbers. None of the methods keep state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Input;


namespace NorbeRex.SharedResources.Extensions
{
        public static class CommonExtension
        {
            public static string GetIPStringNew(this byte[] IP)
            {
                if (IP == null)
                {
                    return string.Empty;
                }

                string address = IP[0] + "." + IP[1] + "." + IP[2] + "." + IP[3];
                address = address == "0.0.0.0" || address == "255.255.255.255" ? "" : address;

                IPAddress tester;
                IPAddress.TryParse(address, out tester);
                return tester != null ? tester.ToString() : string.Empty;
            }

            public static string GetPhoneNumber(this string number)
            {
                return number ?? string.Empty;
            }

            public static ulong SetPhoneNumber(this string number)
            {
                // AllowLeadingSign alone admits a leading + but rejects spaces or separators,
                // which throw FormatException.
                return ulong.Parse(number, System.Globalization.NumberStyles.AllowLeadingSign);
            }


            public static T KeyByValue<T>(this IDictionary<T, string> dic, string value)
            {
                // Returns the first key, in enumeration order, whose value equals value, or
                // default(T) when none does.
                return (from item in dic.Where(item => item.Value == value) select item.Key).FirstOrDefault();
            }


            public static string GetValueByIndex<T>(this IDictionary<T, string> dic, int index)
            {
                if (index < 0 || index >= dic.Count)
                {
                    return string.Empty;
                }

                // Index follows the order in which dic enumerates its Values.
                var res = new List<string>(dic.Values);

                return res[index];
            }

            /// <summary>
            /// The offset and index pairs split a number into a group and a position within groups
            /// of 32, 16 or 8: 37 gives zoneOffset32 1 and zoneIndex32 5, or zoneOffset8 4 and
            /// zoneIndex8 5.
            /// </summary>
            public static int zoneOffset32(this int value)
            {
                return value / 32;
            }

            public static int zoneIndex32(this int value)
            {
                return value % 32;
            }

            public static int zoneOffset16(this int value)
            {
                return value / 16;
            }

            public static int zoneIndex16(this int value)
            {
                return value % 16;
            }

            public static int zoneOffset8(this int value)
            {
                return value / 8;
            }

            public static int zoneIndex8(this int value)
            {
                return value % 8;
            }

            public static uint ToASCIIByteUIntNew(this string value)
            {
                // BitConverter reads the first four ASCII bytes in machine order; fewer than four
                // characters throw, and characters past the fourth are ignored.
                return BitConverter.ToUInt32(Encoding.ASCII.GetBytes(value.ToCharArray()), 0);
            }
            
            public static byte[] ToASCIIByteArrayNew(this string value)
            {
               return Encoding.ASCII.GetBytes(value.ToCharArray());
            }

            public static uint StrToUInt32New(this string value)
            {
                var array = ToASCIIByteArrayNew(value);
                // Unused positions stay 0xFF, so on a little-endian machine "12" gives bytes 31 32
                // FF FF, which is 0xFFFF3231; more than four characters overrun the array and
                // throw.
                var bytes = Enumerable.ToArray(Enumerable.Repeat((byte)0xff, 4));
                for (var i = 0; i < array.Length; i++)
                {
                    bytes[i] = array[i];
                }

                return BitConverter.ToUInt32(bytes, 0);
            }

            public static string ToNumString(this uint userPassword)
            {
                // Decodes the four bytes of the value as ASCII in machine order; bytes above 0x7F,
                // such as 0xFF padding, come back as '?'.
                return new string(Encoding.ASCII.GetChars(BitConverter.GetBytes(userPassword)));
            }

            public static string ToNumString(this byte[] array)
            {
                return new string(Encoding.ASCII.GetChars(array));
            }

            public static int ToNumber(this Key key)
            {
                // Maps both top-row and numeric-keypad digit keys; any other key returns -1.
                switch (key)
                {
                    case Key.D0:
                    case Key.NumPad0:
                        return 0;
                    case Key.D1:
                    case Key.NumPad1:
                        return 1;
                    case Key.D2:
                    case Key.NumPad2:
                        return 2;
                    case Key.D3:
                    case Key.NumPad3:
                        return 3;
                    case Key.D4:
                    case Key.NumPad4:
                        return 4;
                    case Key.D5:
                    case Key.NumPad5:
                        return 5;
                    case Key.D6:
                    case Key.NumPad6:
                        return 6;
                    case Key.D7:
                    case Key.NumPad7:
                        return 7;
                    case Key.D8:
                    case Key.NumPad8:
                        return 8;
                    case Key.D9:
                    case Key.NumPad9:
                        return 9;
                }

                return -1;
            }
        }
    }
