using System;
using NorbeRex.SharedResources.Enums;

namespace Configurator.AndroidMobile.Dictionary
{
    /// <summary>
    /// One line of ActivityViewModelDict: the screen that edits a view model class on a device type.
    /// </summary>
    internal class ActivityViewModelItem
    {
        private readonly DeviceType _deviceType;
        private readonly string _viewModel;
        private readonly Type _activity;

        public DeviceType GetDeviceType => _deviceType;

        public string GetViewModel => _viewModel;

        public Type GetActivity => _activity;

        public ActivityViewModelItem(DeviceType deviceType, string viewModel, Type activity)
        {
            _deviceType = deviceType;
            _viewModel = viewModel;
            _activity = activity;
        }
    }
}
