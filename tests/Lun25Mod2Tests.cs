/*
 * Checks the Lun 25 mod2 device view model: its page list, and round trips through memory blocks
 * and through XML written by the plug-in's own serializer. It also checks how the keys, wireless
 * sirens, doubling zones and Wi-Fi pages react to edits. Edited builds one device with changes on
 * six pages, and both round-trip tests start from it. Config returns the raw Lun25M2Configuration,
 * so stored bits can be checked beside the page values.
 */
using System;
using System.IO;
using System.Linq;
using Configurator.CommonViewModel.Lun25;
using Languages;
using NorbeRex.Lun25Mod2.Model;
using NorbeRex.Lun25Mod2.ViewModel;
using NorbeRex.SharedResources.Enums;
using Xunit;

namespace Configurator.Tests
{
    public class Lun25Mod2Tests : PluginRules
    {
        static Lun25M2Configuration Config(Lun25M2DeviceViewModel device)
        {
            return (Lun25M2Configuration)device.Configuration;
        }

        static Lun25M2DeviceViewModel Edited()
        {
            var device = new Lun25M2DeviceViewModel();
            var keys = Page<KeysPasswordsViewModel>(device).LstKeysPass;
            keys[255].UserCode = "9876";
            keys[255].Group2 = true;
            keys[255].TextUserDescription = "Night guard";
            Page<GroupsViewModel>(device).Groups[1].TextGroupDescription = "Garage";
            Page<WirelesSirensViewModel>(device).WirelesSirensCount = "3";
            Page<WirelesSirensViewModel>(device).WirelesSirens[2].WirelesSirenId = "00A1B2C3";
            Page<WifiViewModel>(device).WorkMode = "LAN";
            Page<VoiceViewModel>(device).FirstPCNOrlan = "+380441234567";
            Page<AdditionalViewModel>(device).SoundLevelCount = "7";
            Page<OutsViewModel>(device).Outs[0].ExitDelayOuts = 600;
            return device;
        }

        [Fact]
        public void Categories_AreThePagesActivityViewModelDictFilesUnderLun25Mod2()
        {
            var device = new Lun25M2DeviceViewModel();

            Assert.Equal(DeviceType.LUN_25_MOD2, device.Id);
            // Both device type names must give the same Id.
            Assert.Equal(DeviceType.Lun25M2_A, device.Id);
            // The page order expected here is the order of Categories.
            Assert.Equal(new[] { "GroupsViewModel", "KeysPasswordsViewModel", "ZonesViewModel", "WirelessSystemViewModel",
                                 "WirelesSirensViewModel", "WirelessOutputsViewModel", "LindsViewModel", "GprsViewModel",
                                 "VoiceViewModel", "WifiViewModel", "FireViewModel", "OutsViewModel", "FtpSettingsViewModel",
                                 "AdditionalViewModel" },
                device.Categories.Select(c => c.CategoryViewModel.GetType().Name));
        }

        [Fact]
        public void MemoryImage_ReadsBackIntoAFreshPluginUnchanged()
        {
            var device = Edited();
            var fresh = new Lun25M2DeviceViewModel();

            // Loading passes LocalOperation.Read along with the blocks.
            fresh.LoadFromConfigurationDto(device.Configurations(), LocalOperation.Read);

            Assert.Equal(Xml(device), Xml(fresh));
            Assert.Equal("9876", Page<KeysPasswordsViewModel>(fresh).LstKeysPass[255].UserCode);
            Assert.Equal("00A1B2C3", Page<WirelesSirensViewModel>(fresh).WirelesSirens[2].WirelesSirenId);
        }

        [Fact]
        public void File_OpensWithTheExtraTypesSerializerAndTheDefaultIsAsTheSerializerWritesIt()
        {
            var device = Edited();
            var xml = Xml(device);
            // Serializer(device) is used instead of a plain XmlSerializer. Activator then calls
            // the constructor that takes the deserialized object and null.
            var opened = (Lun25M2DeviceViewModel)Activator.CreateInstance(typeof(Lun25M2DeviceViewModel), Serializer(device).Deserialize(new StringReader(xml)), null);

            Assert.Equal(xml, Xml(opened));
            Assert.Equal("Garage", Page<GroupsViewModel>(opened).Groups[1].TextGroupDescription);
            // The default file must equal the XML of a device built with no arguments.
            Assert.Equal(Xml(new Lun25M2DeviceViewModel()), DefaultFile("Lun25M2Default.xlf"));
        }

        [Fact]
        public void KeysPasswords_ShowTheChosenGroupsUsersAndOfferOnlyGroupsInUse()
        {
            var device = new Lun25M2DeviceViewModel();
            var page = Page<KeysPasswordsViewModel>(device);
            page.LstKeysPass[4].Group2 = true;
            page.LstKeysPass[9].Group1 = true;
            page.LstKeysPass[9].Group2 = true;

            page.SelectGroup = page.SelectGroupsList[2];
            // Entry 2 filters to group 2, which keys 5 and 10 belong to. Number is one-based, so
            // indexes 4 and 9 show as 5 and 10.
            Assert.Equal(new[] { 5, 10 }, page.LstKeysPass.Select(k => k.Number));
            page.SelectGroup = page.SelectGroupsList[0];
            Assert.Equal(Lun25M2Configuration.KeyCount, page.LstKeysPass.Count);
            // Key 10 belongs to both groups, so both bits are stored: 0b11.
            Assert.Equal(0b11, Config(device).KeysPasswords[9].Groups);

            // Group 2's box on a key stays disabled until group 2 itself is enabled on the groups
            // page.
            Assert.Equal((true, false), (page.LstKeysPass[0].IfGroup1Enable, page.LstKeysPass[0].IfGroup2Enable));
            Page<GroupsViewModel>(device).Groups[1].Enabled = true;
            Assert.True(page.LstKeysPass[0].IfGroup2Enable);
        }

        [Fact]
        public void WirelessSirens_CountAndIdentifiersFollowTheReceiver()
        {
            var device = new Lun25M2DeviceViewModel();
            var sirens = Page<WirelesSirensViewModel>(device);
            Assert.False(sirens.CrowOff);
            // With the default receiver, the siren page is off and has no sirens.
            Assert.Empty(sirens.WirelesSirens);

            Page<WirelessSystemViewModel>(device).ReciverType = Language.WirelesReciver_Crow;
            sirens.WirelesSirensCount = "2";
            sirens.WirelesSirens[1].NewWirelesSirenId = "1234567";

            Assert.True(sirens.CrowOff && sirens.IsCrowReciver);
            Assert.Equal(2, sirens.WirelesSirens.Count);
            // The new identifier is read as decimal and stored as eight hex digits: 1234567 is
            // 0x12D687, shown as 0012D687.
            Assert.Equal(("1234567", "0012D687"), (sirens.WirelesSirens[1].NewWirelesSirenId, sirens.WirelesSirens[1].WirelesSirenId));
            // LunAirEnergyModeDisable is a visibility text, and it reads Visible with the Crow
            // receiver.
            Assert.Equal("Visible", Page<WirelessSystemViewModel>(device).LunAirEnergyModeDisable);
        }

        [Fact]
        public void DoublingZone_SharesItsZonesLineAndNeedsThatZoneInUse()
        {
            var zones = Page<ZonesViewModel>(new Lun25M2DeviceViewModel());
            var doubling = zones.AddZonesList[3];
            zones.ZonesList[3].Line = Language.InversionNС;

            // The doubling entry at index 3 has number 12 and takes the line set on ZonesList[3],
            // which is also its only line choice.
            Assert.Equal((12, Language.InversionNС), (doubling.Number, doubling.Line));
            Assert.Equal(new[] { Language.InversionNС }, doubling.Lines);
            Assert.True(doubling.IsEnableZoneLine);

            // Marking zone 4 as not used disables the doubling zone's line and zone 4's silent
            // option.
            zones.ZonesList[3].Type = Language.NotUsed;
            Assert.False(doubling.IsEnableZoneLine);
            Assert.False(zones.ZonesList[3].IsEnabledSilent);
        }

        [Fact]
        public void Wifi_LanModeHidesTheAccessPoint()
        {
            var wifi = Page<WifiViewModel>(new Lun25M2DeviceViewModel());
            Assert.False(wifi.WiFiON);

            // LAN is index 1 of WorkModeList, and choosing it turns WiFiON true.
            wifi.WorkMode = "LAN";

            Assert.True(wifi.WiFiON);
            Assert.Equal(1, wifi.WorkModeList.IndexOf(wifi.WorkMode));
        }
    }
}
