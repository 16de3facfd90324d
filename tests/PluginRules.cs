using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Configurator.CommonViewModel;

namespace Configurator.Tests
{
    /// <summary>
    /// What the device plug-ins' rule tests share: a device's page view models, its configuration
    /// file as the app writes it, and the app's bundled default files.
    /// </summary>
    public abstract class PluginRules
    {
        /// <summary>The view model of the device's page of this type, found as the app finds the categories.</summary>
        internal static T Page<T>(ConfigurationViewModel device) =>
            ((IEnumerable)device.GetType().GetProperty("Categories").GetValue(device)).Cast<object>()
                .Select(c => c.GetType().GetProperty("CategoryViewModel").GetValue(c)).Where(vm => vm.GetType() == typeof(T)).Cast<T>().Single();

        /// <summary>The serializer MainController builds for a configuration, with the three extra types.</summary>
        internal static XmlSerializer Serializer(ConfigurationViewModel device) =>
            new XmlSerializer(device.Configuration.GetType(), new[]
                { device.ConfigurationProxy.GetType(), device.ConfigurationAdditional.GetType(), device.ConfigurationGroupPasswords.GetType() });

        /// <summary>The configuration file as MainController's SaveConfiguration writes it.</summary>
        protected static string Xml(ConfigurationViewModel device)
        {
            var stream = new MemoryStream();
            Serializer(device).Serialize(stream, device.Configuration);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>A default configuration file the app bundles.</summary>
        protected static string DefaultFile(string name) =>
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../001_ConfiguratorAndroidMobile/Assets/Defaults", name));
    }
}
