/*
 * Checks the Lun 11 mod5 device view model by editing its pages and reading the results back. One
 * round trip goes through the memory blocks that Configurations returns and
 * LoadFromConfigurationDto takes. The other goes through XML and the constructor that takes a
 * deserialized configuration. The remaining tests set one value on a page and check which values
 * on the same page or another page follow it. Each test builds its own device, so no state passes
 * from one test to the next.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod5.Model;
using NorbeRex.Lun11Mod5.Model.Enums;
using NorbeRex.Lun11Mod5.ViewModel;
using NorbeRex.SharedResources.Enums;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 11 mod5 plug-in: its own sections (the shared ones are tested through the mod8).
    /// </summary>
    public class Lun11Mod5Tests : PluginRules
    {
        [Fact]
        public void MemoryImage_BringsBackWhatThePagesChanged()
        {
            // Each of nine pages gets one change, all on the same device, before the blocks are
            // taken, so a single comparison covers every page.
            var device = new Lun11M5DeviceViewModel();
            Page<KeysPasswordsViewModel>(device).LstKeysPass[3].MobilePhone = "380501234567";
            Page<LindsViewModel>(device).Linds[7].Type = Language.AddressModule;
            Page<LindsViewModel>(device).Linds[7].Zones[3].TextSms = "Hall";
            Page<GprsViewModel>(device).APN = "internet";
            Page<VoiceViewModel>(device).SecondQueryOrlan = "0441234567";
            Page<DozorCameraViewModel>(device).Zone4 = "5";
            Page<FireViewModel>(device).WaitTimeout = 42;
            Page<OutsViewModel>(device).Outs[19].Type = Lun11Lists.OutTypes[1];
            Page<AdditionalViewModel>(device).GSMJammingDetEnable = true;

            var read = new Lun11M5DeviceViewModel();
            read.LoadFromConfigurationDto(device.Configurations());

            // Equal Xml output for both devices means every edit above came through the blocks;
            // the phone number is also checked by value.
            Assert.Equal(Xml(device), Xml(read));
            Assert.Equal("380501234567", Page<KeysPasswordsViewModel>(read).LstKeysPass[3].MobilePhone);
        }

        [Fact]
        public void File_IsReadBackByTheFileConstructor_AndTheDefaultFileIsTheDefaultConfiguration()
        {
            var device = new Lun11M5DeviceViewModel();
            // A device built with no arguments must match the shipped default file.
            Assert.Equal(DefaultFile("Lun11M5Default.xlf"), Xml(device));
            Assert.Equal(DeviceType.LUN_11_MOD5, device.Id);

            Page<GprsViewModel>(device).NetworkType = true;
            // The XML is deserialized as Lun11M5Configuration, then the object is handed to the
            // two-argument constructor.
            object read = new XmlSerializer(typeof(Lun11M5Configuration)).Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(Xml(device))));
            var opened = new Lun11M5DeviceViewModel(read, null);

            Assert.Equal(Xml(device), Xml(opened));
            Assert.True(Page<GprsViewModel>(opened).NetworkType);
            // NetworkType2 stays false after NetworkType was set and read back.
            Assert.False(Page<GprsViewModel>(opened).NetworkType2);
        }

        [Fact]
        public void Linds_AnAddressModuleHasZones_AndLindsNeedTheRs485Bus()
        {
            var device = new Lun11M5DeviceViewModel();
            var linds = Page<LindsViewModel>(device);
            var lind = linds.Linds[0];
            lind.Enabled = true;
            // An enabled lind of the default type has no zones; switching it to an address module
            // gives it zones.
            Assert.False(lind.HaveZones);

            lind.Type = Language.AddressModule;
            Assert.True(lind.HaveZones);
            Assert.True(lind.IsEnabled && linds.BusEnabled);

            ((Lun11M5Configuration)device.Configuration).BusType = 0;
            Assert.False(lind.IsEnabled || linds.BusEnabled);
            Assert.False(Page<ExtendersViewModel>(device).Extenders[0].IsEnabled);
        }

        [Fact]
        public void GroupTypes_NameTheCodesTheGroupsStore()
        {
            Assert.Equal(Lun11Lists.GroupTypes[Lun11Lists.GroupFire], GroupsViewModel.GroupTypes[GroupType.WiredGroupFire]);
            Assert.Equal(Lun11Lists.GroupTypes[Lun11Lists.GroupPerimeter], GroupsViewModel.GroupTypes[GroupType.WiredGroupPerimeter]);
            Assert.Equal(Lun11Lists.GroupTypes, GroupsViewModel.GroupTypes.Values);
        }

        [Fact]
        public void Outs_PanelOutputsThenTwoPerExtender_AndTheTypeDecidesTheirOptions()
        {
            var outs = Page<OutsViewModel>(new Lun11M5DeviceViewModel()).Outs;
            // The four panel outputs show "-", and then each extender number appears twice. The
            // last one is 8, so there are 4 + 2 × 8 = 20 outputs, and Outs[19] in the first test
            // is the last of them.
            Assert.Equal(new[] { "-", "-", "-", "-", "1", "1", "2" }, outs.Take(7).Select(o => o.ExtenderNumber));
            Assert.Equal("8", outs.Last().ExtenderNumber);

            var output = outs[0];
            output.Type = Lun11Lists.OutTypes[Lun11Lists.OutZoneRepeater];
            Assert.True(output.IsZoneRepeater);
            // A zone repeater output offers none of the group, siren acknowledgement or forbidden
            // zone options.
            Assert.False(output.IsGroupCheckEnabled || output.OutsAsSirenKeyFobAckVisible || output.IsOutsForbiddenZones);

            output.Type = Lun11Lists.OutTypes[Lun11Lists.OutForbiddenZones];
            Assert.True(output.IsGroupCheckEnabled && output.IsOutsForbiddenZones);
        }

        [Fact]
        public void CrowReceiver_KeepsDozorOff_AndFireWaitsOnlyForASecondTrigger()
        {
            var device = new Lun11M5DeviceViewModel();
            Assert.True(Page<DozorViewModel>(device).CrowDisable);
            // The Dozor pages stay disabled until the receiver is Crow.
            Page<WirelessSystemViewModel>(device).ReciverType = Lun11Lists.ReceiverTypes[Lun11Lists.ReceiverCrow];
            Assert.False(Page<DozorViewModel>(device).CrowDisable || Page<DozorCameraViewModel>(device).CrowDisable);

            var fire = Page<FireViewModel>(device);
            Assert.False(fire.DoubleAlarm);
            // FireModeList[1] turns DoubleAlarm on; the default mode leaves it off.
            fire.FireMode = fire.FireModeList[1];
            Assert.True(fire.DoubleAlarm);
        }
    }
}
