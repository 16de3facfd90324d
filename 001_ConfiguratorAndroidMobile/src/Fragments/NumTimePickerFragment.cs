/*
 * Lets the user enter hours, minutes and seconds in three numeric fields and hands the total back
 * through INumTimePicker. The opener passes an opaque sender, a view and a starting time. OnAttach
 * finds a listener, and CreateUI builds the fields. The OK handler sums the fields, caps the
 * result at 12 hours, calls the listener with the original sender and view, and closes the dialog.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using System;
using System.Linq;
using Dialog = Android.App.Dialog;

namespace Configurator.AndroidMobile.Fragments
{
    /// <summary>
    /// Picker for hours, minutes and seconds. It returns the result through INumTimePicker on the
    /// attached context or on the screen that opened it.
    /// </summary>
    public class NumTimePickerFragment : DialogFragment
    {
        public static string TAG = "NumTimePickerFragment";

        private LinearLayout _mainLayout;
        private TimeSpan _timespan;
        private INumTimePicker _listener;
        private Button _okBtn;
        /// <summary>
        /// The sender and sender view are never read here; they go back to the listener unchanged
        /// so it can tell which row asked.
        /// </summary>
        private object _sender;
        private View _senderView;

        /// <summary>
        /// Set only by the parameterless constructor that Android uses when recreating the
        /// fragment. That instance has no sender or start time, so it dismisses itself in
        /// OnCreateView.
        /// </summary>
        private bool isNeedDismiss;

        public NumTimePickerFragment()
        {
            isNeedDismiss = true;
        }

        public NumTimePickerFragment(object sender, View senderView, TimeSpan timespan)
        {
            _sender = sender;
            _senderView = senderView;
            _timespan = timespan;
        }

        /// <summary>
        /// The listener is the attached context where it implements the interface, else the screen
        /// that opened the picker: the last fragment shown that implements it. With neither,
        /// pressing OK only closes the dialog.
        /// </summary>
        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
            _listener = context as INumTimePicker ?? FragmentManager?.Fragments.OfType<INumTimePicker>().LastOrDefault(f => f != this);
        }

        public override void OnDetach()
        {
            base.OnDetach();
            // Dropping the listener on detach stops this fragment from holding a screen it is no
            // longer attached to.
            _listener = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.modal, container, false);

            view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            _mainLayout = view.FindViewById<LinearLayout>(Resource.Id.linerLayout);
            _okBtn = view.FindViewById<Button>(Resource.Id.CloseBtn);

            // CreateUI wires the OK button, so it runs after the button is found.
            CreateUI();

            return view;
        }

        private void CreateUI()
        {
            View hoursEdit;
            View minutesEdit;
            View secondsEdit;

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Hours, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Minutes, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Seconds, 1);
            _mainLayout.AddView(headerRow);

            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 3);
            // Each field starts at its part of the given time; for example, 01:30:00 fills 1, 30
            // and 0.
            View hoursCell = UIHelper.CreateEditCell(MainActivity.Context, _timespan.Hours.ToString(), 1, InputTypes.ClassNumber, 2, null, out hoursEdit);
            (hoursEdit as EditText).SetFilters(new IInputFilter[] { new InputFilterMinMax("0", "12") });
            row.AddView(hoursCell);
            View minutesCell = UIHelper.CreateEditCell(MainActivity.Context, _timespan.Minutes.ToString(), 1, InputTypes.ClassNumber, 2, null, out minutesEdit);
            (minutesEdit as EditText).SetFilters(new IInputFilter[] { new InputFilterMinMax("0", "59") });
            row.AddView(minutesCell);
            View secondsCell = UIHelper.CreateEditCell(MainActivity.Context, _timespan.Seconds.ToString(), 1, InputTypes.ClassNumber, 2, null, out secondsEdit);
            (secondsEdit as EditText).SetFilters(new IInputFilter[] { new InputFilterMinMax("0", "59") });
            row.AddView(secondsCell);
            _mainLayout.AddView(row);

            _okBtn.Click += (sender, e) =>
            {
                // An empty field counts as 0; any other text is parsed as a whole number.
                var hh = string.IsNullOrEmpty((hoursEdit as EditText).Text) ? 0 : Int32.Parse((hoursEdit as EditText).Text);
                var mm = string.IsNullOrEmpty((minutesEdit as EditText).Text) ? 0 : Int32.Parse((minutesEdit as EditText).Text);
                var ss = string.IsNullOrEmpty((secondsEdit as EditText).Text) ? 0 : Int32.Parse((secondsEdit as EditText).Text);

                // The result starts from zero and adds each part, so 2 h, 15 min and 30 s give
                // 8130 seconds.
                _timespan = TimeSpan.Zero;
                _timespan = _timespan.Add(TimeSpan.FromHours(hh));
                _timespan = _timespan.Add(TimeSpan.FromMinutes(mm));
                _timespan = _timespan.Add(TimeSpan.FromSeconds(ss));

                // Anything above 43200 seconds (12 hours) is clamped; for example, 12:59:00
                // becomes 12:00:00. The input filter alone keeps hours within 0 to 12.
                if(_timespan.TotalSeconds > 43200)
                    _timespan = TimeSpan.FromSeconds(43200);

                if (_listener != null)
                {
                    _listener.OnNumTimePickerResult(_sender, _senderView, _timespan); 
                }
                Dismiss();
            };
        }
    }
}
