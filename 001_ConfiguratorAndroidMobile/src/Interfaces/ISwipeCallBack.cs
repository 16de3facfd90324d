/*
 * Reports for a view whether a left swipe, a right swipe or no swipe happened.
 */
using Android.Views;

namespace Configurator.AndroidMobile.Interfaces
{
    public interface ISwipeCallBack
    {
        void onLeftSwipe(View view);
        void onRightSwipe(View view);
        void onNothingSwiped(View view);
    }
}
