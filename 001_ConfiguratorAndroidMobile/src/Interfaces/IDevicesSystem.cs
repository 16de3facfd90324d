/*
 * Loads configuration view models from a path and looks up one of them by device name.
 */
using Configurator.CommonViewModel;
using System.Collections.Generic;

namespace Configurator.AndroidMobile.Interfaces
{
    public interface IDevicesSystem
    {
        IEnumerable<ConfigurationViewModel> LoadDevices(string path);

        ConfigurationViewModel this[string deviceName] { get; }
    }
}
