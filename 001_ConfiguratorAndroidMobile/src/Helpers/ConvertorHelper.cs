/*
 * Turns raw values from device view models into what the Android UI shows: numbers parsed from
 * text, display strings, view visibility and text colour. Most members take a boxed object and
 * cast it to the type they expect, so a value of another runtime type makes the cast throw.
 * Visibility is decided by searching the value text for localized strings from Languages.Language,
 * so it follows the current UI language. ConnectedDeviceConverter builds a label for a connected
 * device, and DeviceIdToColourConverter picks its colour, with the boot-mode types it lists in
 * red.
 */
using Android.Graphics;
using Android.Views;
using NorbeRex.Lun11Mod5.Model.Enums;
using NorbeRex.Lun11Mod5.ViewModel;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Configurator.AndroidMobile.Helpers
{
    static class ConvertorHelper
    {
        /// <summary>
        /// Parse failures leave result at 0, so "abc", "-1" and "5000000000" all give 0. The ushort
        /// and byte variants below fall back the same way, e.g. "70000" gives 0 as a ushort and
        /// "256" gives 0 as a byte.
        /// </summary>
        public static uint StringToUInt(this string value)
        {
            uint result = 0;
            uint.TryParse(value, out result);

            return result;
        }

        public static ushort StringToUShort(this string value)
        {
            ushort result = 0;
            ushort.TryParse(value, out result);

            return result;
        }

        public static byte StringToByte(this string value)
        {
            byte result = 0;
            byte.TryParse(value, out result);

            return result;
        }
        /// <summary>
        /// Blanks zone ids whose last six characters are all F or all 0. For example, "0A12FFFFFF"
        /// and "1000000" give an empty string, while "0A12FF01" is returned as is. The test is case
        /// sensitive, so an id ending in "ffffff" is kept.
        /// </summary>
        public static string WirelesZoneIdStringConverter(object value)
        {
            var ConverValue = (string)value;

            if ((ConverValue.EndsWith("FFFFFF")) || (ConverValue.EndsWith("000000")))
            {
                return string.Empty;
            }
            else
            {
                return ConverValue;
            }
        }

        /// <summary>
        /// The parameter only chooses between the Lun25 texts and the general ones. Value must be a
        /// boxed bool, and it picks the vandal-resistant or the ordinary reader wording.
        /// </summary>
        public static string TextForCommentTANConverter(object value, string parameter)
        {
            if (parameter == "Lun25")
            {
                if (!(bool)value)
                {
                    return Languages.Language.NotVandalReaderL25;
                }
                else
                {
                    return Languages.Language.VandalReaderL25;
                }
            }
            else
            {
                if (!(bool)value)
                {
                    return Languages.Language.NotVandalReader;
                }
                else
                {
                    return Languages.Language.VandalReader;
                }
            }
        }

        /// <summary>
        /// Hides the view when the text contains the localized address module or embedded name;
        /// null stays visible. Invisible keeps the view's layout space, unlike Gone.
        /// </summary>
        public static ViewStates Lun25GroupNumbersToVisibilityConverters(object value)
        {
            if (value != null)
            {
                if (((string)value).Contains(Languages.Language.AddressModule) || ((string)value).Contains(Languages.Language.EmbeddedLind25))
                {
                    return ViewStates.Invisible;
                }
            }
            return ViewStates.Visible;
        }

        /// <summary>
        /// A non-null parameter flips the rule: the view stays visible only for a null value or one
        /// containing the fire second alarm text. Without a parameter, only values containing the
        /// address module text are hidden.
        /// </summary>
        public static ViewStates GroupNumbersToVisibilityConverters(object value, object parameter = null)
        {
            if (parameter != null)
            {
                if (value == null)
                {
                    return ViewStates.Visible;
                }
                if (((string)value).Contains(Languages.Language.FireSecondAlarm))
                {
                    return ViewStates.Visible;
                }
                return ViewStates.Invisible;
            }
            else
            {
                if (value != null)
                {
                    if (((string)value).Contains(Languages.Language.AddressModule))
                    {
                        return ViewStates.Invisible;
                    }
                }
                return ViewStates.Visible;
            }
        }

        /// <summary>
        /// Values naming CCP or force user code hide the view; anything else, null included, shows
        /// it.
        /// </summary>
        public static ViewStates PhoneNumbersToVisibilityConverters(object value)
        {
            if (value != null)
            {
                if (((string)value).Contains(Languages.Language.CCP) || ((string)value).Contains(Languages.Language.ForceUserCode))
                {
                    return ViewStates.Invisible;
                }
            }
            return ViewStates.Visible;
        }

        /// <summary>
        /// Value must be a boxed int, and the parameter picks the format and PGM offset. mod2_3_4
        /// adds 28, so 5 gives "5 (PGM33)". OutsLun27C turns 3 into "PM3". Any unlisted parameter
        /// turns 5 into "PGM5".
        /// </summary>
        public static string OutNumberConverter(object value, object parameter)
        {
            int localOutNumber = (int)value;
            if ((string)parameter == "mod2_3_4")
                return string.Format("{0} (PGM{1})", localOutNumber, localOutNumber + 28);
            else if ((string)parameter == "OutsLun27C")
                return string.Format("PM{0}", localOutNumber);
            else if ((string)parameter == "WrlsOutsLun25m2")
            {
                // Numbers below 10 get two leading spaces so one- and two-digit labels line up: 7
                // gives "  7 (PGM9)", 12 gives "12 (PGM14)".
                if (localOutNumber < 10)
                {
                    return string.Format("  {0} (PGM{1})", localOutNumber, localOutNumber + 2);
                }
                else
                {
                    return string.Format("{0} (PGM{1})", localOutNumber, localOutNumber + 2);
                }
            }
            else if ((string)parameter == "WrlsOutsLun11m3456")
            {
                // Same padding with offset 36: 4 gives "  4 (PGM40)", 15 gives "15 (PGM51)".
                if (localOutNumber < 10)
                {
                    return string.Format("  {0} (PGM{1})", localOutNumber, localOutNumber + 36);
                }
                else
                {
                    return string.Format("{0} (PGM{1})", localOutNumber, localOutNumber + 36);
                }
            }
            else
                return string.Format("PGM{0}", localOutNumber);
        }

        /// <summary>
        /// Keeps the last seven characters as the id, so "QR:ABC1234567" gives "1234567". Seven
        /// characters come back whole, and fewer give an empty string.
        /// </summary>
        public static string ParseCrowIdFromQR(this string inputData)
        {
            if (inputData.Length > 6)
            {
                return inputData.Substring(inputData.Length - 7);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Looks up the display text in GroupsViewModel.GroupTypes and stops at the first entry
        /// whose value equals it. If no entry matches, type keeps the default value of GroupType.
        /// Returns true only for the wired fire and wired perimeter types.
        /// </summary>
        public static bool GroupTypeToVisibilityConverterLun11m5(object value)
        {
            GroupType type = new GroupType();
            foreach (var item in GroupsViewModel.GroupTypes)
            {
                if (item.Value == (string)value)
                {
                    type = item.Key;
                    break;
                }
            }

            if ((GroupType.WiredGroupFire == type) || (GroupType.WiredGroupPerimeter == type))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The label is chosen by AppDeviceId, and RealAppId only tells the UC200 variants of
        /// Lun25m2 and Lun29C apart. For example, AppDeviceId Lun29C with RealAppId Lun29C_UC200
        /// gives "Lun29C(UC200)".
        /// </summary>
        public static string ConnectedDeviceConverter(IDeviceInfo deviceInfo)
        {
            // Both locals hold RealAppId; the first is compared in the application-mode cases, the
            // second in the boot-mode cases.
            DeviceType AppDeviceType = deviceInfo.RealAppId;
            DeviceType bootDeviceType = deviceInfo.RealAppId;
            string displayName = string.Empty;
            switch (deviceInfo.AppDeviceId)
            {
                case DeviceType.Lun11:
                    displayName = "Lun11";
                    break;
                case DeviceType.Lun11_boot:
                    displayName = "Lun11 No App";
                    break;


                case DeviceType.Lun11m2:
                    displayName = "Lun11m2";
                    break;
                case DeviceType.Lun11m2_boot:
                    displayName = "Lun11m2 No App";
                    break;


                case DeviceType.Lun11m3:
                    displayName = "Lun11m3";
                    break;
                case DeviceType.Lun11m3_boot:
                    displayName = "Lun11m3 No App";
                    break;

                case DeviceType.Lun11m4:
                    displayName = "Lun11m4";
                    break;
                case DeviceType.Lun11m4_boot:
                    displayName = "Lun11m4 No App";
                    break;


                case DeviceType.Lun11m5:
                    displayName = "Lun11m5";
                    break;
                case DeviceType.Lun11m5_boot:
                    displayName = "Lun11m5 No App";
                    break;

                case DeviceType.Lun11m6:
                    displayName = "Lun11m6";
                    break;
                case DeviceType.Lun11m6_boot:
                    displayName = "Lun11m6 No App";
                    break;

                case DeviceType.Lun11m8:
                    displayName = "Lun11m8";
                    break;
                case DeviceType.Lun11m8_boot:
                    displayName = "Lun11m8 No App";
                    break;


                case DeviceType.Lun23:
                    displayName = "Lun23";
                    break;
                case DeviceType.Lun23_boot:
                    displayName = "Lun23 No App";
                    break;


                case DeviceType.Lun25:
                    displayName = "Lun25";
                    break;
                case DeviceType.Lun25_boot:
                    displayName = "Lun25 No App";
                    break;

                case DeviceType.Lun25m2:
                    if (AppDeviceType == DeviceType.Lun25m2_UC200)
                        displayName = "Lun25m2(UC200)";
                    else
                        displayName = "Lun25m2";
                    break;
                case DeviceType.Lun25m2_boot:
                    if (bootDeviceType == DeviceType.Lun25m2_UC200_boot)
                        displayName = "Lun25mod2(UC200) No App";
                    else
                        displayName = "Lun25mod2 No App";
                    break;

                case DeviceType.Lun27C:
                    displayName = "Lun27C";
                    break;
                case DeviceType.Lun27C_boot:
                    displayName = "Lun27C No App";
                    break;

                case DeviceType.Lun29C:
                    if(AppDeviceType == DeviceType.Lun29C_UC200)
                        displayName = "Lun29C(UC200)";
                    else
                        displayName = "Lun29C";
                    break;
                case DeviceType.Lun29C_boot:
                    if (bootDeviceType == DeviceType.Lun29C_UC200_boot)
                        displayName = "Lun29C(UC200) No App";
                    else
                        displayName = "Lun29C No App";
                    break;

                case DeviceType.Lun29C_4G:
                    displayName = "Lun29C-4G";
                    break;
                case DeviceType.Lun29C_4G_boot:
                    displayName = "Lun29C-4G No App";
                    break;

                case DeviceType.LunTK:
                    displayName = "LunTK";
                    break;
                case DeviceType.LunTK_boot:
                    displayName = "LunTK No App";
                    break;

                case DeviceType.Lun19:
                    displayName = "Lun19";
                    break;
                // Ids with no case above fall back to the device info's own ToString text.
                default:
                    displayName = deviceInfo.ToString();
                    break;
            }
            return displayName;
        }

        /// <summary>
        /// The boot-mode types listed here, the UC200 boot types included, map to the red text
        /// colour. Every other value maps to white.
        /// </summary>
        public static Color DeviceIdToColourConverter(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.Lun11_boot:
                case DeviceType.Lun11m2_boot:
                case DeviceType.Lun23_boot:
                case DeviceType.Lun11m3_boot:
                case DeviceType.Lun11m4_boot:
                case DeviceType.Lun25_boot:
                case DeviceType.Lun11m5_boot:
                case DeviceType.Lun11m6_boot:
                case DeviceType.Lun27C_boot:
                case DeviceType.Lun25m2_boot:
                case DeviceType.Lun25m2_UC200_boot:
                case DeviceType.LunTK_boot:
                case DeviceType.Lun29C_boot:
                case DeviceType.Lun29C_UC200_boot:
                case DeviceType.Lun11m8_boot:
                case DeviceType.Lun29C_4G_boot:
                    return Constants.MainConstants.RED_TEXT_COLOR;

                default:
                    return Constants.MainConstants.WHITE_COLOR;
            }
        }

        /// <summary>
        /// Deletes tabs, line feeds and carriage returns anywhere, then trims, so " a\tb\r\n" gives
        /// "ab".
        /// </summary>
        public static string RemoveHideSymbols(string text)
                => Regex.Replace(text, @"\t|\n|\r", string.Empty).Trim();

        /// <summary>
        /// Puts one space in place of each such character before trimming, so "a\r\nb" gives "a  b"
        /// with two spaces.
        /// </summary>
        public static string RplaceHideSymbolsToSpace(this string text)
                => Regex.Replace(text, @"\t|\n|\r", " ").Trim();
    }
}
