/*
 * Shows a two-column hours and minutes form in the modal layout, filled from the time that
 * NewInstance parsed. On the close button it turns the two fields into a DateTime for the
 * callback. NewInstance is the way to get a working picker: the parameterless constructor marks
 * the fragment for dismissal, and only the initializer in NewInstance clears that mark. A fragment
 * the framework recreates has neither a time nor a callback, so OnCreateView closes it before
 * building anything.
 */
using System;
using System.Globalization;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;

namespace Configurator.AndroidMobile.Fragments
{
    /// <summary>
    /// Picker for a time of day (hours and minutes). It starts at the "HH:mm" text it is given and
    /// hands the chosen time, on today's date, to the callback.
    /// </summary>
    public class TimePickerFragment : DialogFragment
    {
        public static string TAG = "TimePickerFragment";

        private TimeSpan _time;
        private Action<DateTime> _onSelectTime;

        private bool isNeedDismiss;

        public TimePickerFragment()
        {
            isNeedDismiss = true;
        }

        /// <summary>
        /// A default text that is not a time starts the picker at 00:00.
        /// </summary>
        public static TimePickerFragment NewInstance(string defaultTime, Action<DateTime> onSelectTime)
        {
            DateTime time;
            // When parsing fails, time keeps its default value, whose TimeOfDay is zero.
            DateTime.TryParseExact(defaultTime, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
            // The object initializer runs after the parameterless constructor, so the true that
            // the constructor sets is overwritten with false here.
            return new TimePickerFragment { isNeedDismiss = false, _time = time.TimeOfDay, _onSelectTime = onSelectTime };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.modal, container, false);

            // The view is inflated first but not used on this path, and null is returned so that
            // nothing is shown while the dialog closes.
            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            var mainLayout = view.FindViewById<LinearLayout>(Resource.Id.linerLayout);

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Hours, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Minutes, 1);
            mainLayout.AddView(headerRow);

            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 2);
            // The field starts at the hour without padding; for example 07:30 shows 7 here and 30
            // in the minutes field.
            row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _time.Hours.ToString(), 1, InputTypes.ClassNumber, 2, null, out View hoursEdit));
            (hoursEdit as EditText).SetFilters(new IInputFilter[] { new InputFilterMinMax("0", "23") });
            row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _time.Minutes.ToString(), 1, InputTypes.ClassNumber, 2, null, out View minutesEdit));
            (minutesEdit as EditText).SetFilters(new IInputFilter[] { new InputFilterMinMax("0", "59") });
            mainLayout.AddView(row);

            view.FindViewById<Button>(Resource.Id.CloseBtn).Click += (sender, e) =>
            {
                // An emptied field counts as 0. For example, hours "7" with minutes "" give 07:00.
                var hh = string.IsNullOrEmpty((hoursEdit as EditText).Text) ? 0 : Int32.Parse((hoursEdit as EditText).Text);
                var mm = string.IsNullOrEmpty((minutesEdit as EditText).Text) ? 0 : Int32.Parse((minutesEdit as EditText).Text);
                // The hours and minutes are added to midnight of today, so 7 and 5 give today at
                // 07:05. With no callback set, the button only closes the dialog.
                _onSelectTime?.Invoke(DateTime.Today.AddHours(hh).AddMinutes(mm));
                Dismiss();
            };
            return view;
        }
    }
}
