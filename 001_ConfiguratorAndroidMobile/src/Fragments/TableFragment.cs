using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Configurator.AndroidMobile.Fragments
{
    /// <summary>
    /// Dialog that shows a table a page built: an optional title, the header row and the data rows
    /// (if any) below it, with a close button. On close the listener (the one set, else the page that
    /// implements ITableFragmentListener) gets OnTableFragmentClose with the view that opened it.
    /// </summary>
    public class TableFragment : DialogFragment
    {
        public static string TAG = "TableFragment";

        private readonly View _sender;
        private readonly string _title;
        private readonly View _header;
        private readonly View _data;
        private ITableFragmentListener _listener;

        private bool isNeedDismiss;

        /// <summary>
        /// The framework recreates the fragment through this constructor. There is no table to
        /// show, so it closes itself.
        /// </summary>
        public TableFragment()
        {
            isNeedDismiss = true;
        }

        public TableFragment(View sender, string title, string tag, View header, View data)
        {
            _sender = sender;
            _title = title;
            _header = header;
            _data = data;
        }

        public void SetListener(ITableFragmentListener listener)
        {
            _listener = listener;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.dialog_template, container, false);

            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            var mainLayout = view.FindViewById<LinearLayout>(Resource.Id.mainLayout);
            if (!string.IsNullOrEmpty(_title))
            {
                mainLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, _title));
            }
            if (_header != null)
            {
                mainLayout.AddView(_header);
            }
            var scrollView = UIHelper.CreateScrollView(MainActivity.Context, UIHelper.DefaultMatchParentFrameLayoutParam);
            if (_data != null)
            {
                scrollView.AddView(_data);
            }
            mainLayout.AddView(scrollView);

            view.FindViewById<Button>(Resource.Id.closeButton).Click += (sender, e) => Dismiss();
            return view;
        }

        public override void OnDismiss(Android.Content.IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            var listener = _listener ?? FragmentManager?.Fragments.OfType<ITableFragmentListener>().FirstOrDefault();
            listener?.OnTableFragmentClose(_sender);
        }
    }
}
