/*
 * Provides validation rules for Android EditText fields: each rule inspects the field's text, sets
 * its Error property to a localized message on failure or to null on success, and returns whether
 * the input is acceptable. Setting Error to null on success clears an earlier error marker, so a
 * rule can be re-run on every text change. Whether an empty field passes is decided per method. A
 * few overloads only test a string or number and leave no marker.
 */
using Android.Widget;
using Android.Views;
using System.Globalization;
using System.Text.RegularExpressions;
using Languages;
using NorbeRex.SharedResources;
using System.Text;
using System.Linq;

namespace Configurator.AndroidMobile.Helpers
{
    static class ValidateHelper
    {
        public static bool ValidateEmpty(View view)
        {
            // Null text fails just as empty text does.
            var edit = view as EditText;
            if (string.IsNullOrEmpty(edit.Text))
            {
                edit.Error = Language.FieldCannotBeEmpty;
                return false;
            }
            edit.Error = null;
            return true;
        }

        public static bool ValidateLength(string text, int len)
        {
            return text.Length == len;
        }

        /// <summary>
        /// Empty text passes here; only non-empty text of the wrong length is flagged. With len 4,
        /// "" clears the error, "12" fails and "1234" passes.
        /// </summary>
        public static bool ValidateLength(View view, int len)
        {
            var edit = view as EditText;
            if (!string.IsNullOrEmpty(edit.Text) && !ValidateLength(edit.Text, len))
            {
                edit.Error = string.Format(Language.NumberOfCharactersMustBe, len);
                return false;
            }
            edit.Error = null;
            return true;
        }

        /// <summary>
        /// Unlike the overload above, empty text also fails unless len is 0.
        /// </summary>
        public static bool ValidateLengthWithEmpty(View view, int len)
        {
            var edit = view as EditText;
            if (!ValidateLength(edit.Text, len))
            {
                edit.Error = string.Format(Language.NumberOfCharactersMustBe, len);
                return false;
            }
            edit.Error = null;
            return true;
        }

        public static bool ValidateInterval(string text, int start, int end)
        {
            return text.Length >= start && text.Length <= end;
        }

        public static bool ValidateInterval(int num, int start, int end)
        {
            return num >= start && num <= end;
        }

        /// <summary>
        /// A non-numeric entry gets a different message from an out-of-range number. With start 1
        /// and end 10, "11" fails with the range message ending "1 - 10", and "x" fails with the
        /// numbers-only message.
        /// </summary>
        public static bool ValidateInterval(this View view, int start, int end)
        {
            EditText edit = view as EditText;
            if (int.TryParse(edit.Text, out int num))
            {
                if (!ValidateInterval(num, start, end))
                {                    
                    edit.Error = Language.ValueMustBeInTheRange + " " + start + " - " + end;
                    return false;
                }
                edit.Error = null;
                return true;
            }
            else
            {
                edit.Error = Language.InvalidCharactersAllowedNum;
                return false;
            }
        }

        /// <summary>
        /// Empty text always fails with the range message, even when min is 0. For out-of-range
        /// text the message names a single count when min equals max: with 8 and 8, "abc" reports
        /// that 8 characters are required.
        /// </summary>
        public static bool LengthCheckRule(EditText edit, int min, int max)
        {
            var len = edit.Text;
            if (string.IsNullOrEmpty(len))
            {
                edit.Error = string.Format(Language.MaximumNumberCharactersRange, min, max);
                return false;
            }
            if (len.Length < min || len.Length > max)
            {
                if (min == max)
                {
                    edit.Error = string.Format(Language.NumberOfCharactersMustBe, min);
                    return false;
                }
                edit.Error = string.Format(Language.MaximumNumberCharactersRange, min, max);
                return false;
            }
            edit.Error = null;
            return true;
        }

        /// <summary>
        /// Requires exactly four dot-separated parts, each an integer from 0 to 255.
        /// NumberStyles.None admits digits only, so a sign, surrounding spaces or an empty part as
        /// in "1..2.3" fail as non-numeric, while "256" parses and then fails the range check.
        /// Leading zeros, as in "010", are accepted.
        /// </summary>
        public static bool IPv4ValidationRule(EditText view, CultureInfo cultureInfo)
        {
            var text = view.Text;
            if (string.IsNullOrEmpty(text))
            {
                view.Error = Language.PleaseEnterIp;
                return false;
            }
            var octets = text.Split('.');
            if (octets.Length != 4)
            {
                view.Error = Language.IpOctetsSeparateDot;
                return false;
            }
            foreach (var octet in octets)
            {
                if (!int.TryParse(octet, System.Globalization.NumberStyles.None, cultureInfo.NumberFormat, out int number))
                {
                    
                    view.Error = Language.OctetsMustBeNum;
                    return false;
                }
                if (number < 0 || number > 255)
                {                    
                    view.Error = Language.OctetsMustBeBeetwen;
                    return false;
                }
            }
            view.Error = null;
            return true;
        }

        public static bool PasswordValidationRule(EditText view)
        {
            string text = view.Text;
            // Accepts 1 to 32 characters from printable ASCII 0x21 to 0x7E, which excludes space.
            Regex regex = new Regex(@"^[!-~]{1,32}$");

            if (text != null && regex.IsMatch(text))
            {
                view.Error = null;
                return true;
            }
            else
            {
                // Builds the text shown in the error: every allowed character is replaced,
                // wherever it occurs, by '-', so only forbidden ones stay visible; "ab c" becomes
                // "-- -". A string of only allowed characters longer than 32 also fails and shows
                // as all dashes.
                var appSymbols = text;
                if (text != null)                
                {
                    for (int i = 0; i < appSymbols.Length; i++)
                    {
                        if (Regex.IsMatch(appSymbols[i].ToString(), @"^[!-~]{1,32}$"))
                        {
                            appSymbols = appSymbols.Replace(appSymbols[i], '-');
                        }
                    }
                }
                
                view.Error = Language.ForbiddenCharacter + " [" + appSymbols + "].";
                return false;
            }            
        }

        public static bool WifiPasswordValidationRule(EditText view)
        {
            string text = view.Text;

            // An empty password is accepted here, unlike in PasswordValidationRule.
            if (text != null && text.Length == 0)
            {
                view.Error = null;
                return true;
            }
            // Same as the password rule, but the class starts at 0x20, so space is allowed.
            Regex regex = new Regex(@"^[ -~]{1,32}$");

            if (text != null && regex.IsMatch(text))
            {
                view.Error = null;
                return true;
            }
            else
            {
                var appSymbols = text;
                if (text != null)
                {
                    for (int i = 0; i < appSymbols.Length; i++)
                    {
                        if (Regex.IsMatch(appSymbols[i].ToString(), @"^[ -~]{1,32}$"))
                        {
                            appSymbols = appSymbols.Replace(appSymbols[i], '-');
                        }
                    }
                }

                view.Error = Language.ForbiddenCharacter + " [" + appSymbols + "].";
                return false;
            }
        }

        public static bool HexValueWoARule(EditText view, CultureInfo cultureInfo)
        {
            var text = view.Text;
            int value = 0;
            // Parsing uses en-US hex rules and the result must fit an int, so "FFFFFFFF" parses as
            // -1 and more than eight significant digits fail.
            if (int.TryParse(text, System.Globalization.NumberStyles.HexNumber, new CultureInfo("en-US"), out value) || string.IsNullOrEmpty(text))
            {
                var valText = text;
                // After a successful parse or empty text, any 'A' in either case is rejected: "1F"
                // passes, "1A" fails. Null text reaches this point through the empty test and
                // fails because valText is null.
                if (valText != null && !valText.ToUpper().Contains("A"))
                {
                    view.Error = null;
                    return true;
                }
                else
                {
                    view.Error = Language.AllowedOnlyNumbersBCDEF;
                    return false;
                }
            }
            view.Error = Language.AllowedOnlyNumbersBCDEF;
            return false;
        }

        public static bool HexValueRuleUint64(EditText view)
        {
            ulong value = 0;

            var text = view.Text;
            // Text longer than 16 characters is rejected unless it parses. Up to 16 hex digits fits
            // ulong. Text is read without a null check.
            if (text.Length > 16 && !ulong.TryParse(text, System.Globalization.NumberStyles.HexNumber, new CultureInfo("en-US"), out value))
            {
                view.Error = Language.AllowedOnlyNumbersABCDEF;
                return false;
            }
            // Empty text passes; otherwise the text must parse as a hexadecimal ulong, so
            // "FFFFFFFFFFFFFFFF" passes and "G1" fails.
            if (ulong.TryParse(text, System.Globalization.NumberStyles.HexNumber, new CultureInfo("en-US"), out value) || string.IsNullOrEmpty(text))
            {
                view.Error = null;
                return true;
            }
            view.Error = Language.AllowedOnlyNumbersABCDEF;
            return false;
        }

       

        /// <summary>
        /// Fails when another entry, one whose Num differs from editNum, already holds the same
        /// value, so the entry being edited never conflicts with itself. Values are compared with
        /// ==, so for strings a difference in case counts as a different value. Empty text always
        /// passes.
        /// </summary>
        public static bool CheckValueExists(EditText view, System.Collections.Generic.List<NumValue> values, int editNum)
        {
            var value = view.Text;

            if (!string.IsNullOrEmpty(value) && values.Any(v => v.Num != editNum && v.Value == value))
            {
                view.Error = Language.DevIdExists;
                return false;
            }
            else
            {
                view.Error = null;
                return true;
            }
        }

        /// <summary>
        /// Same parse as HexValueWoARule, but 'A' is allowed and null or empty text passes.
        /// </summary>
        public static bool HexValueARule(EditText view, CultureInfo cultureInfo)
        {
            var text = view.Text;
            int value = 0;

            var valText = text;

            if (int.TryParse(text, System.Globalization.NumberStyles.HexNumber, new CultureInfo("en-US"), out value) || string.IsNullOrEmpty(text))
            {
                view.Error = null;
                return true;
            }
            view.Error = Language.AllowedOnlyNumbersABCDEF;
            return false;
        }

        public static bool ValidateCharacters(this EditText view)
        {
            var text = view.Text;
            bool correctSymbols = false;                        
            var str = text;
           
            if (string.IsNullOrEmpty(str))
                correctSymbols = true;
            else
            {
                // Round-tripping through ASCII turns each non-ASCII character into '?', which then
                // fails the alphanumeric test, so "é" is rejected.
                var appLetters = Encoding.UTF8.GetChars(Encoding.ASCII.GetBytes(str.ToCharArray()));
                // Each character is tested alone as a one-character string; the loop stops at the
                // first character that fails.
                Regex regex = new Regex(@"^[a-zA-Z0-9]");

                foreach (var symb in appLetters)
                {
                    correctSymbols = regex.IsMatch(symb.ToString());
                    if (!correctSymbols)
                        break;
                }
            }

            if (correctSymbols)
            {
                view.Error = null;
                return true;
            }
            else
            {
                view.Error = Language.InvalidCharacters;
                return false;
            }
        }

        public static bool ValidateBiggest(EditText viewLess, EditText viewMore, string error)
        {
            // Both fields are parsed, and each one that fails gets its own error marker.
            int valLess = -1;
            int valMore = -1;
            bool lessOk = int.TryParse(viewLess.Text, out valLess);
            bool moreOk = int.TryParse(viewMore.Text, out valMore);

            if (lessOk && moreOk)
            {
                // Equal values pass; only a first value strictly greater than the second fails,
                // and both fields get the same message: 5 and 3 fail, 3 and 3 pass.
                if (valLess > valMore)
                {
                    viewLess.Error = error;
                    viewMore.Error = error;
                    return false;
                }
                viewLess.Error = null;
                viewMore.Error = null;
                return true;
            }
            else
            {
                // A field that did parse keeps whatever Error it had before.
                if(!lessOk)
                {
                    viewLess.Error = Language.InvalidCharactersAllowedNum;
                }

                if(!moreOk)
                {
                    viewMore.Error = Language.InvalidCharactersAllowedNum;
                }

                return false;
            }
        }

        /// <summary>
        /// Displays an error computed elsewhere: a non-empty message marks the field and returns
        /// false, while null or empty clears it.
        /// </summary>
        public static bool ValidateEditError(object view, string error)
        {
            var viewEdit = view as EditText;
            if (!string.IsNullOrEmpty(error))
            {
                viewEdit.Error = error;
                return false;
            }
            viewEdit.Error = null;
            return true;
        }

        public static bool USSDCommandValidationRule(EditText view, CultureInfo cultureInfo)
        {
            string text = view.Text;
            if (string.IsNullOrEmpty(text))
            {
                view.Error = null;
                return true;
            }
            // Every character is checked because the pattern is anchored with ^ and $, so "abc#"
            // fails. The commas inside the class are literal characters.
            Regex regex = new Regex(@"^([0-9,\*,\#])+$");
            if (regex.IsMatch(text))
            {
                view.Error = null;
                return true;
            }
            view.Error = Language.IncorrectFormatData + " 0-9,*,#";
            return false;
        }

        public static bool CellPhoneValidationRule(EditText view)
        {
            string text = view.Text;
            if (string.IsNullOrEmpty(text))
            {
                view.Error = null;
                return true;
            }
            // Any number of leading '+' followed by digits: "+380" and "++1" pass, "12+3" fails,
            // and "+" alone passes.
            Regex regex = new Regex(@"^(\+*[0-9]*)$");
            if (regex.IsMatch(text))
            {
                view.Error = null;
                return true;
            }
            view.Error = Language.IncorrectFormatData + ":[0..9,+]";
            return false;
        }

        public static bool StrToByteConvertValidate(EditText view)
        {
            string text = view.Text;

            byte bytePortNumber = 0;
            // byte.TryParse limits the value to 0 to 255 under the current culture, so "256" and
            // empty text fail, and the text is inserted into the error_control_port resource
            // message.
            if(byte.TryParse(text, out bytePortNumber))
            {
                view.Error = null;
                return true;
            }
            view.Error = string.Format(Android.App.Application.Context.GetString(Resource.String.error_control_port), text);
            return false;
        }

        /// <summary>
        /// Checks run in order: the capacity string must be an integer, then the field must be,
        /// then the field must be above 0, then it must not exceed the capacity. With capacity
        /// "10", "0" fails as not greater than 0, "11" fails the memory check and "10" passes. A
        /// non-numeric capacity is reported on this field with the capacity text in the message.
        /// </summary>
        public static bool CheckNumberOfPicturesMemoryFrames(EditText view, string CameraMemoryStorage)
        {
            var text = view.Text;     



            if(!int.TryParse(CameraMemoryStorage, out int cameraMemory))
            {
                view.Error = string.Format(Android.App.Application.Context.GetString(Resource.String.error_control_port), CameraMemoryStorage);
                return false;
            }

            if (!int.TryParse(text, out int textNum))
            {
                view.Error = string.Format(Android.App.Application.Context.GetString(Resource.String.error_control_port), text);
                return false;
            }
            
            if (string.IsNullOrEmpty(text) || int.Parse(text) <= 0)
            {
                view.Error = Language.NumberOfPicturesGreaterThan0;
                return false;
            }
            if (textNum > cameraMemory)
            {
                view.Error = Language.NumberOfPicturesMemoryFrames;
                return false;
            }
            view.Error = null;
            return true;
        }

        /// <summary>
        /// Only checks that something was entered; the text is not checked as an IP address or a
        /// domain.
        /// </summary>
        public static bool DomainNameValidate(EditText view)
        {
            string text = view.Text;
            if (!string.IsNullOrEmpty(text))
            {
                view.Error = null;
                return true;
            }

            view.Error = Language.EnterIpOrDomain;
            return false;
        }
    }
}
