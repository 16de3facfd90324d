using System;
using Android.Content;

namespace Configurator.AndroidMobile.Receivers
{
    /// <summary>
    /// Receiver for getting USB attached event
    /// </summary>
    class UsbDeviceAttachedReceiver : BroadcastReceiver
    {
        private readonly MainActivity activity;
        private readonly string TAG = typeof(UsbDeviceAttachedReceiver).Name;

        /// <summary>
        /// Constructor with parent activity
        /// </summary>
        /// <param name="activity"></param>
        public UsbDeviceAttachedReceiver(MainActivity activity)
        {
            this.activity = activity;
        }

        /// <summary>
        /// The method triggers when USB attached event fired
        /// </summary>
        /// <param name="context"></param>
        /// <param name="intent"></param>
        public override async void OnReceive(Context context, Intent intent)
        {
            // async void: any exception thrown by the list refresh is not returned to the
            // broadcast system.
            await activity.PopulateListAsync();
        }
    }
}
