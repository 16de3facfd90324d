/*
 * Checks the Lun 25 device view model: its nine pages, and round trips through memory blocks and
 * through XML. It also checks how edits on zones, outputs, hex fields, radio buttons, the lind bus
 * and the wireless receiver change other values and the Lun25Configuration beneath. Edited builds
 * one device with changes across six pages, and both round-trip tests use it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Configurator.CommonViewModel.Lun25;
using Languages;
using NorbeRex.Lun25.Model;
using NorbeRex.Lun25.ViewModel;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using Xunit;

namespace Configurator.Tests
{
    public class Lun25Tests : PluginRules
    {
        static Lun25DeviceViewModel Edited()
        {
            var device = new Lun25DeviceViewModel();
            Page<GroupsViewModel>(device).Groups[1].Keys[3].ButtonKey = "1A2B";
            Page<GroupsViewModel>(device).Groups[1].UserMobilePhone[2].MobilePhone = "+380501234567";
            Page<ZonesViewModel>(device).Zones[4].TextSms = "Hall";
            Page<LindsViewModel>(device).Linds[2].Enabled = true;
            Page<LindsViewModel>(device).Linds[2].Zones[1].Type = Language.Instant;
            Page<GprsViewModel>(device).APN = "internet";
            Page<AdditionalViewModel>(device).SecureKeySecret = "0123456789ABCDEF";
            Page<AdditionalViewModel>(device).SyncTimeCorrection = "-3";
            Page<OutsViewModel>(device).Outs[1].Group2 = true;
            return device;
        }

        [Fact]
        public void Categories_AreThePagesActivityViewModelDictFilesUnderLun25()
        {
            var device = new Lun25DeviceViewModel();

            Assert.Equal(DeviceType.Lun25_A, device.Id);
            Assert.Equal(new[] { "GroupsViewModel", "ZonesViewModel", "WirelessSystemViewModel", "LindsViewModel", "GprsViewModel",
                                 "FireViewModel", "OutsViewModel", "FtpSettingsViewModel", "AdditionalViewModel" },
                device.Categories.Select(c => c.CategoryViewModel.GetType().Name));
        }

        [Fact]
        public void MemoryImage_ReadsBackIntoAFreshPluginUnchanged()
        {
            var device = Edited();
            // Configurations is turned into a list so that it can be both loaded and counted.
            var blocks = device.Configurations().ToList();
            var fresh = new Lun25DeviceViewModel();

            // An extra one-byte block at 0x2000 is appended. The fresh device still ends up equal
            // to the source, so that block does not change the result.
            fresh.LoadFromConfigurationDto(blocks.Append(new ConfigurationDto(new byte[] { 1 }, 0x2000, TypeConfigEnum.MainConfig)));

            // The device writes its whole configuration as a single block at MainBaseAddress.
            Assert.Equal(Lun25DeviceViewModel.MainBaseAddress, Assert.Single(blocks).BaseAddress);
            Assert.Equal(Xml(device), Xml(fresh));
            Assert.Equal("1A2B", Page<GroupsViewModel>(fresh).Groups[1].Keys[3].ButtonKey);
            Assert.Equal("-3", Page<AdditionalViewModel>(fresh).SyncTimeCorrection);
        }

        [Fact]
        public void File_OpensIntoTheFileConstructorAndTheDefaultIsAsTheSerializerWritesIt()
        {
            var xml = Xml(Edited());
            var read = new XmlSerializer(typeof(Lun25Configuration)).Deserialize(new StringReader(xml));
            // The file constructor is called through Activator with the deserialized
            // Lun25Configuration and null.
            var opened = (Lun25DeviceViewModel)Activator.CreateInstance(typeof(Lun25DeviceViewModel), read, null);

            Assert.Equal(xml, Xml(opened));
            Assert.Equal("+380501234567", Page<GroupsViewModel>(opened).Groups[1].UserMobilePhone[2].MobilePhone);
            Assert.Equal(Xml(new Lun25DeviceViewModel()), DefaultFile("Lun25Default.xlf"));
        }

        [Fact]
        public void ZoneType_DropsWhatTheNewTypeDoesNotAllow()
        {
            var zone = Page<ZonesViewModel>(new Lun25DeviceViewModel()).Zones[0];
            zone.ArmReadyBypass = true;
            zone.Silent = true;
            zone.Line = Language.InversionNС;

            // The Instant type keeps bypass, silent and the inversion line.
            zone.Type = Language.Instant;
            Assert.True(zone.IsArmReadyBypass);
            Assert.Equal((true, true, Language.InversionNС), (zone.ArmReadyBypass, zone.Silent, zone.Line));

            // Fire detection clears bypass and silent, and forces the line to InversionNO, its
            // only choice.
            zone.Type = Language.FireDetection;
            Assert.False(zone.IsArmReadyBypass);
            Assert.Equal((false, false, Language.InversionNO), (zone.ArmReadyBypass, zone.Silent, zone.Line));
            Assert.Equal(new[] { Language.InversionNO }, zone.Lines);
        }

        [Fact]
        public void Output_KeepsAGroupBitEachAndOffersGroupsOnlyForGroupTypes()
        {
            var device = new Lun25DeviceViewModel();
            var output = Page<OutsViewModel>(device).Outs[0];

            output.Group2 = true;
            // Turning group 2 on, then group 1 on and off, leaves only the group 2 bit: 0b10.
            output.Group1 = true;
            output.Group1 = false;
            Assert.Equal(0b10, ((Lun25Configuration)device.Configuration).Outs[0].Groups);

            // The group alarm type offers the group and siren acknowledgement options; the zone
            // type offers the zone repeater instead.
            output.Type = Language.GroupAlarm;
            Assert.Equal((true, true, false), (output.IsGroupCheckEnabled, output.OutsAsSirenKeyFobAckVisible, output.IsZoneRepeater));
            output.Type = Language.Zone;
            Assert.Equal((false, false, true), (output.IsGroupCheckEnabled, output.OutsAsSirenKeyFobAckVisible, output.IsZoneRepeater));
        }

        [Fact]
        public void HexFields_EmptyMeansNoValue()
        {
            var device = new Lun25DeviceViewModel();
            var key = Page<GroupsViewModel>(device).Groups[0].Keys[0];
            var additional = Page<AdditionalViewModel>(device);

            // Keys start empty; ff is shown as FF and stored as 0xFF.
            Assert.Equal(string.Empty, key.ButtonKey);
            key.ButtonKey = "ff";
            Assert.Equal(("FF", 0xFFu), (key.ButtonKey, ((Lun25Configuration)device.Configuration).Groups[0].Keys[0].ButtonKey));
            key.ButtonKey = string.Empty;
            // Clearing the key stores KeySettings.EmptyKey, while clearing the secure key below
            // stores 0.
            Assert.Equal(KeySettings.EmptyKey, ((Lun25Configuration)device.Configuration).Groups[0].Keys[0].ButtonKey);

            additional.SecureKeySecret = "00000000000000A1";
            Assert.Equal("00000000000000A1", additional.SecureKeySecret);
            additional.SecureKeySecret = string.Empty;
            Assert.Equal(0ul, ((Lun25Configuration)device.Configuration).Additional.SecureKeySecret);
        }

        [Fact]
        public void RadioButtons_OnlyTheCheckedOneWritesAndTimeSourcesNeedGprs()
        {
            var device = new Lun25DeviceViewModel();
            var additional = Page<AdditionalViewModel>(device);
            var gprs = Page<GprsViewModel>(device);
            // PCN and SNTP stay disabled until GPRS is enabled.
            Assert.Equal((false, false), (additional.EnableBtPcn, additional.EnableBtSntp));

            gprs.Enabled = true;
            gprs.NetworkType2 = true;
            // Unchecking a radio button writes nothing. Setting NetworkType and BtNotUse to false
            // leaves the checked NetworkType2 and BtSntp in place.
            gprs.NetworkType = false;
            additional.BtSntp = true;
            additional.BtNotUse = false;

            Assert.Equal((false, true), (gprs.NetworkType, gprs.NetworkType2));
            Assert.Equal((false, false, true), (additional.BtNotUse, additional.BtPcn, additional.BtSntp));
            Assert.Equal((true, true), (additional.EnableBtPcn, additional.EnableBtSntp));
        }

        [Fact]
        public void LindBus_InUseShowsTheLindsZonesAndKeyCopyProtection()
        {
            var device = new Lun25DeviceViewModel();
            var linds = Page<LindsViewModel>(device);
            var group = Page<GroupsViewModel>(device).Groups[0];
            // Until lind 2 is enabled, it has no zones and the group hides its encrypt box;
            // enabling the lind also turns the bus on.
            Assert.Empty(linds.Linds[1].Zones);
            Assert.False(group.IsVisibleEncryptCheckBox);

            linds.Linds[1].Enabled = true;

            Assert.True(linds.BusEnabled);
            Assert.True(group.IsVisibleEncryptCheckBox);
            // Lind 2 then lists zones 11 and 12, and the address module type clears its keyboard
            // box.
            Assert.Equal(new[] { 11, 12 }, linds.Linds[1].Zones.Select(z => z.Number));
            linds.Linds[1].Type = Language.AddressModule;
            Assert.False(linds.Linds[1].cbKeyboard);
        }

        [Fact]
        public void Receiver_RaisesAShortLossTimeoutToItsMinimum()
        {
            var wireless = Page<WirelessSystemViewModel>(new Lun25DeviceViewModel());
            // The loss timeout starts at 0. Choosing WirelesReceiver_AstraRIM raises it to 10 and
            // sets IfAstraRimNew.
            Assert.Equal(0u, wireless.TestTimeoutWrlsConnect);

            wireless.ReciverType = Language.WirelesReceiver_AstraRIM;
            Assert.Equal((10u, true), (wireless.TestTimeoutWrlsConnect, wireless.IfAstraRimNew));

            wireless.TestTimeoutWrlsConnect = 100;
            // A timeout of 100 is already above the minimum, so choosing Crow keeps it and clears
            // IfAstraRimNew.
            wireless.ReciverType = Language.WirelesReciver_Crow;
            Assert.Equal((100u, false), (wireless.TestTimeoutWrlsConnect, wireless.IfAstraRimNew));
        }
    }
}
