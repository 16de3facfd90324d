/*
 * Unit tests of the Lun 11 mod3 plugin's view models, run with no Android host. They cover the
 * page order, the memory image and XML file round trips, and the rules the pages apply as values
 * are set. Edited builds a device with values changed on ten pages. The round-trip tests write
 * that device out, read it into a new device, and compare the whole serialized XML as well as
 * chosen fields. Every test makes its own devices, so no test depends on another's state, and the
 * last one checks setBitfield and getBitfield directly on a byte.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Languages;
using NorbeRex.Lun11Mod3;
using NorbeRex.Lun11Mod3.Helpers;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.ViewModel;
using NorbeRex.SharedResources.Enums;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// Page, Xml and DefaultFile, used unqualified below, come from PluginRules.
    /// </summary>
    public class Lun11Mod3Tests : PluginRules
    {
        /// <summary>
        /// Changes land at later indices (group 3, zone 4, the fifth wireless zone), so a round
        /// trip that shifts or drops list items changes the XML instead of passing unnoticed.
        /// </summary>
        static Lun11M3DeviceViewModel Edited()
        {
            var device = new Lun11M3DeviceViewModel();
            Page<GroupsViewModel>(device).Groups[2].Keys[5].ButtonKey = "1A2B";
            Page<GroupsViewModel>(device).Groups[2].UserMobilePhone[1].MobilePhone = "+380501234567";
            Page<StageGroupsViewModel>(device).GroupsStage[1].GroupStage[4].ArmTime = "21:15";
            Page<ZonesViewModel>(device).Zones[3].TextSms = "Hall";
            Page<KeyboardsViewModel>(device).KeyboardsCount = "2";
            Page<WirelessSystemViewModel>(device).ReciverType = Language.WirelesReciver_Crow;
            // The count goes before the index-4 edit: the list has five entries only once the
            // count says 5.
            Page<WirelesZonesViewModel>(device).WirelesZonesCount = "5";
            Page<WirelesZonesViewModel>(device).WirelesZones[4].NewWirelesZoneID = "123456";
            Page<WirelesSirensViewModel>(device).WirelesSirensCount = "3";
            Page<LanComViewModel>(device).WorkMode = "Wi-Fi";
            Page<DozorCameraViewModel>(device).Zone2 = "17";
            Page<AdditionalViewModel>(device).SyncTimeCorrection = "-3";
            return device;
        }

        [Fact]
        public void Plugin_IsFiledUnderLun11Mod3WithOneCategoryPerPage()
        {
            var device = new Lun11M3DeviceViewModel();

            Assert.Equal(DeviceType.LUN_11_MOD3, device.Id);
            // Pages are compared by view-model type name and in order, so adding, removing or
            // moving a page fails here.
            Assert.Equal(new[] { "GroupsViewModel", "StageGroupsViewModel", "ZonesViewModel", "ExtendersViewModel", "KeyboardsViewModel",
                                 "LindsViewModel", "OutsViewModel", "MRV8ViewModel", "FireViewModel", "WirelessSystemViewModel",
                                 "WirelesZonesViewModel", "WirelesSirensViewModel", "WirelessOutputsViewModel", "GprsViewModel",
                                 "VoiceViewModel", "LanComViewModel", "TK17ViewModel", "DozorViewModel", "DozorCameraViewModel",
                                 "FtpSettingsViewModel", "AdditionalViewModel" },
                device.Categories.Select(c => c.CategoryViewModel.GetType().Name));
        }

        [Fact]
        public void MemoryImage_ReadsBackIntoAFreshPluginAndItsPages()
        {
            var device = Edited();
            var fresh = new Lun11M3DeviceViewModel();

            // Only the DTOs from Configurations cross over, so anything the memory image does not
            // carry comes back as the fresh device's default.
            fresh.LoadFromConfigurationDto(device.Configurations());

            // Assert.Single fails if the plugin ever yields more than one block, and that block
            // must start at BaseAddress.
            Assert.Equal(Lun11M3DeviceViewModel.BaseAddress, Assert.Single(device.Configurations()).BaseAddress);
            // Whole-XML equality covers every field, not only the ones checked below.
            Assert.Equal(Xml(device), Xml(fresh));
            Assert.Equal("5", Page<WirelesZonesViewModel>(fresh).WirelesZonesCount);
            // Loading the count rebuilds the list to five entries, so index 4 below is in range.
            Assert.Equal(5, Page<WirelesZonesViewModel>(fresh).WirelesZones.Count);
            Assert.Equal("123456", Page<WirelesZonesViewModel>(fresh).WirelesZones[4].NewWirelesZoneID);
            Assert.Equal("21:15", Page<StageGroupsViewModel>(fresh).GroupsStage[1].GroupStage[4].ArmTime);
        }

        [Fact]
        public void File_OpensIntoTheFileConstructorAndTheDefaultIsAsTheSerializerWritesIt()
        {
            var xml = Xml(Edited());
            // The XML goes back through XmlSerializer as a Lun11M3Configuration, the way a saved
            // file is read.
            var read = new XmlSerializer(typeof(Lun11M3Configuration)).Deserialize(new StringReader(xml));
            // Activator passes (configuration, null), which picks the two-argument constructor
            // used for opened files.
            var opened = (Lun11M3DeviceViewModel)Activator.CreateInstance(typeof(Lun11M3DeviceViewModel), read, null);

            Assert.Equal(xml, Xml(opened));
            Assert.Equal("+380501234567", Page<GroupsViewModel>(opened).Groups[2].UserMobilePhone[1].MobilePhone);
            // The shipped Lun11M3Default.xlf must equal, text for text, what the serializer writes
            // for a new device, so any change to a default or to the XML shape needs that file
            // remade.
            Assert.Equal(Xml(new Lun11M3DeviceViewModel()), DefaultFile("Lun11M3Default.xlf"));
        }

        [Fact]
        public void ZoneType_DropsWhatTheNewTypeDoesNotAllow()
        {
            var zone = Page<ZonesViewModel>(new Lun11M3DeviceViewModel()).Zones[0];
            zone.ArmReadyBypass = true;
            zone.Silent = true;

            // Instant allows both options, so the two flags set above stay, and IsArmReadyBypass
            // reports the option as offered.
            zone.Type = Language.Instant;
            Assert.Equal((true, true, true), (zone.IsArmReadyBypass, zone.ArmReadyBypass, zone.Silent));

            // Fire allows neither option: it stops being offered and both flags are cleared, not
            // just hidden.
            zone.Type = "Fire";
            Assert.Equal((false, false, false), (zone.IsArmReadyBypass, zone.ArmReadyBypass, zone.Silent));

            zone.Type = "Gas";
            Assert.False(zone.DisableGazDetect);
        }

        [Fact]
        public void WirelessZones_OfferTheReceiversTypesAndLinkTerminals()
        {
            var device = new Lun11M3DeviceViewModel();
            var system = Page<WirelessSystemViewModel>(device);
            var page = Page<WirelesZonesViewModel>(device);

            system.ReciverType = Language.WirelesReciver_AjaxMRR101;
            page.WirelesZonesCount = "3";
            var zones = page.WirelesZones.ToList();
            // Under WirelesReciver_AjaxMRR101 the type list offers neither RC_60 nor ZoneKeyboard;
            // switching to WirelesReciver_Crow at the end brings ZoneKeyboard in.
            Assert.DoesNotContain(Language.RC_60, zones[0].Types);
            Assert.DoesNotContain(Language.ZoneKeyboard, zones[0].Types);
            zones[0].Type = Language.Instant;
            zones[1].Type = Language.Instant;

            // Giving zone 0 terminal 146 also changes its neighbour: zone 1 gets
            // TerminalDescription and loses IsTerminalEnabled, and zone 0 gains IsInverseEnabled.
            zones[0].TerminalZoneNumber = "146";
            Assert.Equal((true, false, true), (zones[1].TerminalDescription, zones[1].IsTerminalEnabled, zones[0].IsInverseEnabled));
            // The terminal choices start with NotUse and then run upward from 146.
            Assert.Equal(new[] { Language.NotUse, "146", "147" }, zones[0].TerminalZonesNumbers.Take(3));

            system.ReciverType = Language.WirelesReciver_Crow;
            // The zones are read through page.WirelesZones again, not through the list copied
            // before the receiver changed.
            Assert.Contains(Language.ZoneKeyboard, page.WirelesZones[0].Types);
        }

        [Fact]
        public void WirelessZoneCount_ClearsTheGroupsOfTheWirelessZonesOnly()
        {
            var device = new Lun11M3DeviceViewModel();
            // Groups[2] is group 3, and each mask word holds 32 zones: word 4 bit 2 is 4 × 32 + 2
            // = 130, and word 5 bit 20 is 5 × 32 + 20 = 180.
            var mask = ((Lun11M3Configuration)device.Configuration).Groups[2].ZonesMask;
            // Zones 130 and 180 (bits 2 of word 4 and 20 of word 5) are in group 3.
            mask[4] = 1u << 2;
            mask[5] = 1u << 20;

            // Setting the wireless count clears zone 130's membership but keeps zone 180's, so the
            // rest of the mask survives.
            Page<WirelesZonesViewModel>(device).WirelesZonesCount = "5";

            Assert.Equal(new[] { 0u, 1u << 20 }, mask.Skip(4));
        }

        [Fact]
        public void SirensAndOutputs_CountTheClearBitsAndNeedACrowOrLunRReceiver()
        {
            var device = new Lun11M3DeviceViewModel();
            var sirens = Page<WirelesSirensViewModel>(device);
            var outputs = Page<WirelessOutputsViewModel>(device);
            var config = (Lun11M3Configuration)device.Configuration;

            // Sirens are enabled by clear bits: three sirens leave bits 0 to 2 clear, giving
            // 0xFFF8. Sixteen outputs clear all sixteen bits of the disabled mask, giving 0.
            sirens.WirelesSirensCount = "3";
            outputs.WirelesOutputsCount = "16";
            Assert.Equal((ushort)0xFFF8, config.WirelessSirens.enabledMask);
            Assert.Equal((ushort)0, config.WirelessOutDisabledMask);
            // With the default receiver the page lists no sirens, even though the mask already
            // counts three.
            Assert.Empty(sirens.WirelesSirens);

            // Once WirelesReciver_RieltaRK is chosen, the page lists as many sirens and outputs as
            // the counts set earlier.
            Page<WirelessSystemViewModel>(device).ReciverType = Language.WirelesReciver_RieltaRK;
            Assert.Equal(3, sirens.WirelesSirens.Count());
            Assert.Equal(16, outputs.WirelesOutputs.Count());
            Assert.True(sirens.ShowRieltaRkiСolumn);
        }

        [Fact]
        public void Keyboards_Lind120HalvesTheKeyboardsAndCutsTheCount()
        {
            var keyboards = Page<KeyboardsViewModel>(new Lun11M3DeviceViewModel());
            keyboards.KeyboardsCount = "6";
            // Each keyboard gives two rows, so 6 keyboards give 12 zone rows.
            Assert.Equal(12, keyboards.Zones.Count);

            // With Lind120 on, keyboard numbers stop at 4, and the chosen 6 is pulled down to 4.
            keyboards.CheckLind120 = true;

            Assert.Equal("4", keyboards.KeyboardsCount);
            Assert.Equal("4", keyboards.KeyboardsNumbers.Last());
            // Rows still go two per keyboard after the cut: 1, 1, 2.
            Assert.Equal(new[] { 1, 1, 2 }, keyboards.Zones.Take(3).Select(z => z.KeyboardNumber));
        }

        [Fact]
        public void TextFields_KeepTheirValueOnTextTheyCannotRead()
        {
            var device = new Lun11M3DeviceViewModel();
            var stage = Page<StageGroupsViewModel>(device).GroupsStage[0].GroupStage[0];
            var camera = Page<DozorCameraViewModel>(device);
            var gprs = Page<GprsViewModel>(device);

            stage.DisTime = "7:5";
            // The unreadable 7:5 is dropped, and the earlier value, 08:00, stays.
            Assert.Equal("08:00", stage.DisTime);
            camera.Zone1 = "192";
            camera.Zone1 = Language.NotUse;
            camera.Zone3 = "1";
            // zone_num holds one byte per camera zone. Zone1, set back to NotUse, is 0xFF, and
            // Zone3 = 1 is stored as 0, one less than shown.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0, 0xFF }, ((Lun11M3Configuration)device.Configuration).DozorCamera.cameraEventSettings.zone_num);
            gprs.NetworkType2 = true;
            gprs.NetworkType = false;
            Assert.Equal((false, true), (gprs.NetworkType, gprs.NetworkType2));
            // The pages pass ports up to 99999 and scanned Crow codes as they are.
            gprs.FirstPort = "70000";
            // 70000 is refused here, and the earlier 5000 stays.
            Assert.Equal("5000", gprs.FirstPort);
            Page<WirelesSirensViewModel>(device).WirelesSirensCount = "1";
            Page<WirelessSystemViewModel>(device).ReciverType = Language.WirelesReciver_Crow;
            var siren = Page<WirelesSirensViewModel>(device).WirelesSirens.First();
            siren.NewWirelesSirenId = "1234567";
            siren.NewWirelesSirenId = "W123456";
            // The identifier typed with a W is refused, and the seven-digit one stays.
            Assert.Equal("1234567", siren.NewWirelesSirenId);
        }

        [Fact]
        public void Bitfield_ReplacesOnlyItsBits()
        {
            byte stateMode = 0x81;
            // Bits 1 to 6 take the value while bits 0 and 7 keep theirs: 0x3F << 1 is 0x7E, and
            // 0x81 | 0x7E is 0xFF.
            Assert.Equal(0xFFu, stateMode.setBitfield(1, 6, 0x3F));
            // 0x45 is wider than six bits, so only its low six bits, 0x05, go in; shifted to 0x0A,
            // they give 0x81 | 0x0A = 0x8B.
            Assert.Equal(0x8Bu, stateMode.setBitfield(1, 6, 0x45));
            // Reading bits 1 to 6 of 0x8B gives 0x8B >> 1 = 0x45, masked to 0x05.
            Assert.Equal(5u, ((byte)0x8B).getBitfield(1, 6));
        }
    }
}
