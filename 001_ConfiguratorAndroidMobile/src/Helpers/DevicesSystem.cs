/*
 * Finds device plugins by loading each .dll in a folder and creating every exported class
 * assignable to ConfigurationViewModel. The instances live in supportedDevices, which LoadDevices
 * rebuilds on each call, and the indexer later finds them by DisplayName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Util;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Interfaces;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile.Helpers
{
    /// <summary>
    /// Встраивание dll
    /// </summary>
    public class DevicesSystem : IDevicesSystem
    {

        readonly List<ConfigurationViewModel> supportedDevices = new List<ConfigurationViewModel>();
        /// <summary>
        /// Выполниь поиск идентификатора устройства в плагинах
        /// </summary>
        /// <param name="path">Путь к папке с плагинами</param>
        public IEnumerable<ConfigurationViewModel> LoadDevices(string path)
        {
            supportedDevices.Clear();

            try
            {
                foreach (string fileOn in Directory.GetFiles(path, "*.dll"))
                {
                    Assembly assembly;
                    // A file that cannot be loaded as an assembly is skipped and the scan goes on.
                    try
                    {
                        assembly = Assembly.LoadFrom(fileOn);
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                    if (assembly != null)
                    {
                        Type[] asmTypes = assembly.GetExportedTypes();
                        Type thePlugingType = typeof(ConfigurationViewModel);
                        foreach (Type typeOn in asmTypes)
                        {
                            // Each match is created through its public parameterless constructor.
                            if (typeOn.IsClass == true && thePlugingType.IsAssignableFrom(typeOn) == true)
                            {
                                supportedDevices.Add((ConfigurationViewModel)Activator.CreateInstance(typeOn));
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any other failure, such as a missing folder or a type that cannot be created,
                // ends the scan. Devices added before the failure stay in the result.
                Log.WriteLine(LogPriority.Debug, MainConstants.APP_MAIN_TAG, ex.Message);
            }

            // Returns a copy, so callers cannot change the internal list.
            return supportedDevices.ToArray();

        }

        /// <summary>
        /// Индексатор
        /// </summary>
        public ConfigurationViewModel this[string deviceName]
        => supportedDevices.FirstOrDefault(device => device.DisplayName==deviceName);
    }

}
