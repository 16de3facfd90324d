/*
 * Android Binder that hands a bound client the DeviceOperationService instance given at
 * construction.
 */
using Android.OS;

namespace Configurator.AndroidMobile.Services
{
    class DeviceOperationServiceBinder : Binder
    {
        private DeviceOperationService service;
        public DeviceOperationServiceBinder(DeviceOperationService service)
        {
            this.service = service;
        }

        /// <summary>
        /// Returns the same service object on every call.
        /// </summary>
        public DeviceOperationService GetBackgroundService()
        {
            return service;
        }
    }
}
