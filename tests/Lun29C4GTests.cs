/*
 * Checks the Lun 29C-4G plug-in through its page view models and through the configuration held
 * inside Lun29C4GConfigurationProxy. Edited sets values on the central, password, SMS text and
 * additional pages. The round trips write that device out as two memory blocks or as XML, and
 * expect a fresh device rebuilt from either to serialize the same. The other tests drive one page
 * property or one radio pair and read back the stored fields, including a flag pair, a GPRS flag
 * byte and the ports.
 */
using System;
using System.IO;
using System.Linq;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun29C_4G.Model;
using NorbeRex.Lun29C_4G.ViewModel;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Extensions;
using Xunit;

namespace Configurator.Tests
{
    public class Lun29C4GTests : PluginRules
    {
        static Lun29C4GDeviceViewModel Edited()
        {
            var device = new Lun29C4GDeviceViewModel();
            // Web differs from the Phoenix default, so the round trips carry a changed panel type.
            Page<CentralViewModel>(device).TypeCentral = "Web";
            Page<CentralViewModel>(device).ZoneSmsText64 = "Garage";
            Page<PasswordsViewModel>(device).GroupUserPass[7].UserPass = "123456";
            Page<TextsSmsViewModel>(device).LstTextsSms[0].TextSmsMessage = "ARMED";
            var additional = Page<AdditionalViewModel>(device);
            additional.SntpIp = "pool.ntp.org";
            additional.MasterPassword = "1234";
            additional.SyncTimeCorrection = "-3";
            return device;
        }

        [Fact]
        public void MemoryImage_ReadIntoAFreshPlugIn_GivesTheSameConfiguration()
        {
            var device = Edited();
            var blocks = device.Configurations().ToList();
            // The image is two blocks at fixed base addresses, in this order.
            Assert.Equal(new[] { 0x08071000, 0x08079000 }, blocks.Select(b => b.BaseAddress));

            var read = new Lun29C4GDeviceViewModel();
            // Each block's buffer is copied with ToArray into a new ConfigurationDto, and the set
            // is loaded as a Read operation.
            read.LoadFromConfigurationDto(blocks.Select(b => (NorbeRex.SharedResources.Interfaces.IConfigurationDto)
                new NorbeRex.SharedResources.ConfigurationDto(b.Buffer.ToArray(), b.BaseAddress, b.TypeConfig)), LocalOperation.Read);

            Assert.Equal(Xml(device), Xml(read));
            Assert.Equal("pool.ntp.org", Page<AdditionalViewModel>(read).SntpIp);
        }

        [Fact]
        public void File_OpenedThroughTheFileConstructor_KeepsEveryValueAndEachPageHasItsSection()
        {
            var device = Edited();
            var xml = Xml(device);
            // Deserializes the saved XML and, through reflection, passes it with null to the
            // device's two-argument constructor.
            var opened = (Lun29C4GDeviceViewModel)Activator.CreateInstance(typeof(Lun29C4GDeviceViewModel), Serializer(device).Deserialize(new StringReader(xml)), null);

            Assert.Equal(xml, Xml(opened));
            Assert.Equal(DeviceType.Lun29C_A_4G, opened.Id);
            // Six pages are compared by type name and in order. The Id is Lun29C_A_4G, which
            // SharedResourcesTests expects to equal Lun29C_4G.
            Assert.Equal(new[] { "CentralViewModel", "PasswordsViewModel", "GprsViewModel", "FtpSettingsViewModel", "TextsSmsViewModel", "AdditionalViewModel" },
                opened.Categories.Select(c => c.CategoryViewModel.GetType().Name));
            Assert.Equal("123456", Page<PasswordsViewModel>(opened).GroupUserPass[7].UserPass);
        }

        [Fact]
        public void StationKindAndLineMode_DecideTheTimeSourcesTheAdditionalPageOffers()
        {
            var device = new Lun29C4GDeviceViewModel();
            var central = Page<CentralViewModel>(device);
            var additional = Page<AdditionalViewModel>(device);

            // By default the panel is Phoenix, the phone line is shown and 9C mode is unused; in
            // that state the PCN time source is offered but SNTP is not.
            Assert.Equal("Phoenix", central.TypeCentral);
            Assert.Equal("Visible", central.VisiblePhoneLine);
            Assert.Equal(Language.NotUsed, central.Mode9с);
            Assert.True(additional.EnableBtPcn);
            Assert.False(additional.EnableBtSntp);

            central.Mode9с = Language.Intrusion;
            // The page reads the password first, which sets the buttons' enabled states.
            _ = additional.MasterPassword;
            Assert.False(additional.EnableBtPcn);
            Assert.True(additional.EnableBtSntp);

            central.Mode9с = Language.NotUsed;
            central.TypeCentral = "SMS";
            // SMS is stored as work mode 2 and hides the phone line. Like Intrusion mode, it swaps
            // PCN for SNTP.
            Assert.Equal(2, ((Lun29C4GConfigurationProxy)device.Configuration).Configuration.WorkMode);
            Assert.NotEqual("Visible", central.VisiblePhoneLine);
            _ = additional.MasterPassword;
            Assert.False(additional.EnableBtPcn);
            Assert.True(additional.EnableBtSntp);
        }

        [Fact]
        public void TimeSyncButtons_WriteTheFlagPairOnCheckOnly()
        {
            var device = new Lun29C4GDeviceViewModel();
            var config = ((Lun29C4GConfigurationProxy)device.Configuration).Configuration;
            var additional = Page<AdditionalViewModel>(device);
            Assert.True(additional.BtNotUse);

            // SNTP stores SntpDisable 0 and TimeSyncEnable 0, and PCN stores 1 and 1. The old
            // button's unchecking write changes neither value.
            additional.BtSntp = true;
            additional.BtNotUse = false;
            Assert.Equal((0, 0), (config.SntpDisable, config.TimeSyncEnable));
            Assert.True(additional.BtSntp);

            additional.BtPcn = true;
            additional.BtSntp = false;
            Assert.Equal((1, 1), (config.SntpDisable, config.TimeSyncEnable));

            additional.MasterPassword = "1234";
            // The master password is stored in the form ToASCIIByteUIntNew produces from its text.
            Assert.Equal("1234".ToASCIIByteUIntNew(), config.MasterPassword);
        }

        [Fact]
        public void Gprs_FlagsShareOneByteAndTheNetworkRadioAgreesInEitherOrder()
        {
            var device = new Lun29C4GDeviceViewModel();
            var config = ((Lun29C4GConfigurationProxy)device.Configuration).Configuration;
            var gprs = Page<GprsViewModel>(device);

            // Roaming and Enabled share GprsSettings: with roaming on and Enabled switched off,
            // the byte holds only the Roaming bit.
            gprs.GPRSRoaming = true;
            gprs.Enabled = false;
            Assert.Equal((byte)GPRSSettings.Roaming, config.GprsSettings);

            gprs.NetworkType2 = true;
            gprs.NetworkType = false;
            Assert.Equal((false, true), (gprs.NetworkType, gprs.NetworkType2));
            // Setting the radios in the reverse order still leaves the first network type
            // selected, which is stored as 0.
            gprs.NetworkType2 = false;
            gprs.NetworkType = true;
            Assert.Equal(0, config.NetworkType);

            gprs.FirstPort = "8080";
            Assert.Equal(8080, config.FirstPort);

            // Operator names come from the device-level list, and the GPRS page exposes them by
            // Name.
            device.CreateOperatorViewModelList(new[] { new OperatorViewModel { Name = "Op" } });
            Assert.Equal(new[] { "Op" }, gprs.OperatorName);
        }

        [Fact]
        public void Gprs_TextThatIsNoPortKeepsTheStoredPort()
        {
            var device = new Lun29C4GDeviceViewModel();
            var config = ((Lun29C4GConfigurationProxy)device.Configuration).Configuration;
            var gprs = Page<GprsViewModel>(device);
            gprs.FirstPort = "5000";
            gprs.SecondPort = "6000";

            // 65536 is one past the 16-bit maximum of 65535, and 99999 is far beyond it. Both are
            // ignored, so the ports set before remain.
            gprs.FirstPort = "65536";
            gprs.SecondPort = "99999";

            Assert.Equal((5000, 6000), (config.FirstPort, config.SecondPort));
        }
    }
}
