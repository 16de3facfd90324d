/*
 * Notified when a table fragment closes, with the view that triggered it.
 */
using Android.Views;

namespace Configurator.AndroidMobile.Interfaces
{
    public interface ITableFragmentListener
    {
        void OnTableFragmentClose(View sender);
    }
}
