using Android.Content;
using Configurator.AndroidMobile.RS232Monitor;

namespace Configurator.AndroidMobile.Receivers
{
    /// <summary>
    /// Receiver for getting USB detached event
    /// </summary>
    class UsbDeviceDetachedReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Closes the serial connection, which reports the device as disconnected. The HID monitor
        /// finds a detached device by its own poll.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            RS232DeviceMonitor.GetInstance(context).Close();
        }
    }
}
