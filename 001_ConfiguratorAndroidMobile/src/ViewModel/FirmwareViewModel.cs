/*
 * Exposes a device's boot and firmware details to the configurator and converts the device image
 * to and from configuration packages. The constructor builds a label-to-value table of boot
 * parameters. For the two LUN TK device types it copies the device's informal data; for all other
 * types it reads fixed BootParameters fields under localized labels. Configurations serializes the
 * device into a single Boot package, and LoadFromConfigurationDto feeds the first package's buffer
 * back into the same device object. Version, boot version and Id are read from the device on each
 * access rather than cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;
using Languages;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile.ViewModel
{
    public class FirmwareViewModel : ConfigurationViewModel
    {
        private readonly IDeviceBody _dev;
        private readonly int _baseAddress;
        readonly Dictionary<string, object> _bootParams;

        public FirmwareViewModel(IDeviceBody dev, int baseAddress)
            : base(string.Empty)
        {
            _dev = dev;
            _baseAddress = baseAddress;
            // Either of the two LUN TK identifiers selects the informal-data branch; any other
            // AppDeviceId uses the fixed boot fields.
            if(_dev.AppDeviceId != DeviceType.LUN_TK &&
                _dev.AppDeviceId != DeviceType.LunTK)
            {
                // Keys join localized text with fixed suffixes; Dictionary initializers throw on
                // duplicate keys, so these localized labels must stay distinct in every language.
                _bootParams = new Dictionary<string, object>
                {
                    {Language.ProcType, dev.BootParameters.Processor},
                    {Language.DeviceType + " (DevID)", dev.BootParameters.DeviceId},
                    {Language.BootId + " (BootID)", dev.BootParameters.BootId},
                    {Language.BootVersionLong + " (BootVer)", dev.BootParameters.BootVersion},
                    {Language.FileVersion + " SecF.a", dev.BootParameters.VerSecF},
                    {Language.PCBId, dev.BootParameters.Name},
                    {Language.RevPCB, dev.BootParameters.Revision},
                    {Language.MountingOption + " (mod)", dev.BootParameters.Modification},
                    {Language.EncryptionKeyId, dev.BootParameters.KeyId},
                    {Language.CompatibilitySetting, dev.BootParameters.ParAppBoot}
                };
            }
            else
            {
                _bootParams = new Dictionary<string, object>();
                // Entries are copied once at construction, so later additions to the device's
                // informal data do not appear in BootParameters.
                foreach (var item in _dev.InformalDataDictionary)
                {
                    _bootParams.Add(item.Key, item.Value);
                }
            }
        }

        public override IEnumerable<IConfigurationDto> Configurations()
        {
            var packages = new List<IConfigurationDto>();
            // Exactly one package is produced, at the base address given to the constructor;
            // LoadFromConfigurationDto reads back only index 0, so this order matters.
            packages.Add(new ConfigurationDto(_dev.ToBuffer(), _baseAddress, TypeConfigEnum.Boot));
            return packages;
        }

        public override object Configuration
        {
            // Returns the live device object, the same instance that FromBuffer overwrites when a
            // configuration is loaded.
            get { return _dev; }
            protected set { throw new NotImplementedException(); }
        }

        public override object ConfigurationProxy { get; protected set; }
        public override object ConfigurationAdditional { get { return null; } protected set { } }

        public override object ConfigurationGroupPasswords { get { return null; } protected set { } }

        public override void UpdateCategory(object param)
        {
            throw new NotImplementedException();
        }

        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
            // ToList enumerates the input once; an empty sequence throws ArgumentException, and
            // any packages after the first are ignored.
            var packages = configurations.ToList();
            if (packages.Count < 1)
                throw new ArgumentException("Length of configurations must be more than 0");

            _dev.FromBuffer(packages[0].Buffer);
        }

        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations, LocalOperation operation)
        {
            // The operation argument has no effect; loading behaves the same as the
            // single-argument overload.
            LoadFromConfigurationDto(configurations);
        }

        public override void LoadFromKeysConfigurationDto(IEnumerable<IConfigurationDto> configurations) { throw new NotImplementedException(); }

        public Dictionary<string, object> BootParameters => _bootParams;

        public DeviceType AppDeviceId => _dev.AppDeviceId;

        public string AppVersion => _dev.AppVersion;

        public override string Version => _dev.AppVersion;

        public override int BootVersion => _dev.BootParameters.BootVersion;

        /// <summary>
        /// Casts the raw numeric DeviceId from the boot block to DeviceType; this can differ from
        /// AppDeviceId, which the device reports separately.
        /// </summary>
        public override DeviceType Id => (DeviceType)_dev.BootParameters.DeviceId;
    }
}
