/*
 * Shows the progress layout as a dialog without a title bar. It holds no data, so it has nothing
 * to restore when the framework recreates it.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Dialog = Android.App.Dialog;

namespace Configurator.AndroidMobile.Fragments
{
    public class ProgressFragment : DialogFragment
    {
        public static string TAG = "ProgressFragment";

        public ProgressFragment()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.progress, container, false);

            return view;
        }
    }
}
