/*
 * An Android input filter that accepts an edit only if the field's resulting text parses as an
 * integer within two bounds, given in either order.
 */
using Android.Text;
using Java.Lang;

namespace Configurator.AndroidMobile.Helpers
{
    public class InputFilterMinMax : Java.Lang.Object, IInputFilter
    {
        private int min;
        private int max;

        public InputFilterMinMax(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
        public InputFilterMinMax(string min, string max)
        {
            this.min = Integer.ParseInt(min);
            this.max = Integer.ParseInt(max);
        }

        /// <summary>
        /// Rebuilds the text as it would be after the edit. Returning null keeps the change, and an
        /// empty string drops the new input. With bounds 1 and 100, typing "0" after "10" gives 100
        /// and is kept, and another "0" gives 1000 and is dropped.
        /// </summary>
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            try
            {
                string startStr = dest.ToString().Substring(0, dstart);
                string insertStr = source.ToString();
                string endStr = dest.ToString().Substring(dend);
                string newVal = startStr + insertStr + endStr;
                int input = Integer.ParseInt(newVal);
                if (IsInRange(min, max, input))
                    return null;
            }
            catch (NumberFormatException nfe)
            {
            }
            return new String("");
        }

        private bool IsInRange(int a, int b, int c)
        {
            return b > a ? c >= a && c <= b : c >= b && c <= a;
        }
    }
}
