/*
 * Checks the Lun 11 mod8 device view model and, through it, the Lun 11 page view models it shares
 * with the mod5. Two tests round-trip edited pages, one through memory blocks and one through XML.
 * The rest set a value on one page and check how that page, another page or the configuration
 * beneath them reacts. Pages are reached with Page<T> on the device. Bit masks and raw values are
 * read by casting device.Configuration to Lun11M8Configuration. Each test starts from a new
 * device.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod8.Model;
using NorbeRex.Lun11Mod8.ViewModel;
using NorbeRex.SharedResources.Enums;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 11 mod8 plug-in, and through it the view models it shares with the mod5.
    /// </summary>
    public class Lun11Mod8Tests : PluginRules
    {
        [Fact]
        public void MemoryImage_BringsBackWhatThePagesChanged()
        {
            // The edits cover groups, keyboards, key 512, the receiver, wireless zones, LAN, the
            // secure key and the MRV8 outputs, so one XML comparison checks them all.
            var device = new Lun11M8DeviceViewModel();
            var group = Page<GroupsViewModel>(device).Groups[1];
            group.Type = Lun11Lists.GroupTypes[Lun11Lists.GroupFire];
            group.AdminPassword = "1234";
            group.UsePanicButton = true;
            Page<KeyboardsViewModel>(device).KeyboardsCount = "3";
            Page<KeysPasswordsViewModel>(device).LstKeysPass[511].ButtonKey = "AB12";
            // The Crow receiver is chosen before the wireless zone count and the new zone
            // identifier are set.
            Page<WirelessSystemViewModel>(device).ReciverType = Lun11Lists.ReceiverTypes[Lun11Lists.ReceiverCrow];
            var wireless = Page<WirelesZonesViewModel>(device);
            wireless.WirelesZonesCount = "5";
            wireless.WirelesZones[4].NewWirelesZoneID = "1234567";
            Page<LanComViewModel>(device).FirstIP = "example.org";
            Page<AdditionalViewModel>(device).SecureKeySecret = "0123456789ABCDEF";
            Page<Mrv8ViewModel>(device).Outs[7].TextOut = "Gate";

            var read = new Lun11M8DeviceViewModel();
            read.LoadFromConfigurationDto(device.Configurations());

            Assert.Equal(Xml(device), Xml(read));
            // Counts entered as text come back as list sizes: 5 wireless zones and 3 keyboards.
            Assert.Equal(5, Page<WirelesZonesViewModel>(read).WirelesZones.Count);
            Assert.Equal(3, Page<KeyboardsViewModel>(read).Keyboards.Count());
            Assert.Equal("0123456789ABCDEF", Page<AdditionalViewModel>(read).SecureKeySecret);
        }

        [Fact]
        public void File_IsReadBackByTheFileConstructor_AndTheDefaultFileIsTheDefaultConfiguration()
        {
            var device = new Lun11M8DeviceViewModel();
            Assert.Equal(DefaultFile("Lun11M8Default.xlf"), Xml(device));
            Assert.Equal(DeviceType.LUN_11_MOD8, device.Id);

            Page<ZonesViewModel>(device).Zones[0].TextSms = "Door";
            // The edited device is written to XML and deserialized as Lun11M8Configuration before
            // it goes into the two-argument constructor.
            object read = new XmlSerializer(typeof(Lun11M8Configuration)).Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(Xml(device))));
            var opened = new Lun11M8DeviceViewModel(read, null);

            Assert.Equal(Xml(device), Xml(opened));
            Assert.Equal("Door", Page<ZonesViewModel>(opened).Zones[0].TextSms);
        }

        [Fact]
        public void ZoneType_DecidesWhetherTheZoneMayBeSilentOrBypassed()
        {
            var zone = Page<ZonesViewModel>(new Lun11M8DeviceViewModel()).Zones[0];
            zone.Silent = true;
            zone.ArmReadyBypass = true;

            // The fire type clears Silent and ArmReadyBypass even though both were set, and it
            // disables both checkboxes.
            zone.Type = Lun11Lists.ZoneTypes[Lun11Lists.ZoneFire];
            Assert.False(zone.Silent || zone.ArmReadyBypass || zone.IsEnabledSilent || zone.IsArmReadyBypass);

            // A Grif zone may be silent but not bypassed, and its type list leaves out the
            // repeater type.
            zone.Type = Lun11Lists.ZoneTypes[Lun11Lists.ZoneGrif];
            Assert.True(zone.IsEnabledSilent && zone.GrifZone);
            Assert.False(zone.IsArmReadyBypass);
            Assert.DoesNotContain(Lun11Lists.ZoneTypes[Lun11Lists.ZoneRepeater], zone.Types);
        }

        [Fact]
        public void Groups_MastersAreOtherGroupsInUse_AndCommonArmingNeedsOne()
        {
            var device = new Lun11M8DeviceViewModel();
            var groups = Page<GroupsViewModel>(device).Groups;
            var first = groups[0];
            // NotUsed on a master entry is false until that group has a type. Giving group 3 the
            // perimeter type below makes MasterGroups[2].NotUsed true. Common arming stays
            // disabled until such a master is chosen.
            Assert.False(first.MasterGroups[0].NotUsed);
            Assert.False(first.MasterGroups[2].NotUsed);
            Assert.False(first.IsCommonArmEnabled);

            groups[2].Type = Lun11Lists.GroupTypes[Lun11Lists.GroupPerimeter];
            first.MasterGroups[2].Enabled = true;
            first.ChecAutoArm = true;

            Assert.True(first.MasterGroups[2].NotUsed && first.IsCommonArmEnabled && first.EnableAutoArming);
            // Master group 3 is index 2, so MasterMask is 1 << 2 = 0x04; the auto-arm checkbox
            // shows in Options as 0x08.
            Assert.Equal(0x08, ((Lun11M8Configuration)device.Configuration).Groups[0].Options);
            Assert.Equal(0x04, ((Lun11M8Configuration)device.Configuration).Groups[0].MasterMask);
        }

        [Fact]
        public void WirelessReceiver_AnotherOneClearsEnrolledIdentifiersAndTakesItsShortestTimeout()
        {
            var device = new Lun11M8DeviceViewModel();
            var system = Page<WirelessSystemViewModel>(device);
            var zones = Page<WirelesZonesViewModel>(device);
            var sirens = Page<WirelesSirensViewModel>(device);
            // Crow is chosen here to set up the identifiers, and chosen again below to show that
            // picking the same receiver keeps them.
            system.ReciverType = Lun11Lists.ReceiverTypes[Lun11Lists.ReceiverCrow];
            zones.WirelesZonesCount = "2";
            sirens.WirelesSirensCount = "1";
            zones.WirelesZones[0].WirelesZoneID = "ABCDEF12";
            sirens.WirelesSirens.Single().WirelesSirenId = "12345678";

            system.ReciverType = Lun11Lists.ReceiverTypes[Lun11Lists.ReceiverCrow];
            Assert.Equal("ABCDEF12", zones.WirelesZones[0].WirelesZoneID);

            // Switching to Rielta empties the enrolled zone identifier, removes the sirens and
            // sets the connection test timeout to 10.
            system.ReciverType = Lun11Lists.ReceiverTypes[Lun11Lists.ReceiverRielta];
            Assert.Equal(string.Empty, zones.WirelesZones[0].WirelesZoneID);
            Assert.Equal(10u, system.TestTimeoutWrlsConnect);
            Assert.False(sirens.CrowOff);
            Assert.Empty(sirens.WirelesSirens);

            system.ReciverType = Lun11Lists.ReceiverTypes[0];
            // Update is called before checking; with receiver type 0 the zone list is empty and
            // UnusedOff is false.
            zones.Update();
            Assert.Empty(zones.WirelesZones);
            Assert.False(zones.UnusedOff);
        }

        [Fact]
        public void CrowIdentifier_TextThatIsNoNumberKeepsTheStoredOne()
        {
            var device = new Lun11M8DeviceViewModel();
            Page<WirelessSystemViewModel>(device).ReciverType = Lun11Lists.ReceiverTypes[Lun11Lists.ReceiverCrow];
            var zones = Page<WirelesZonesViewModel>(device);
            var sirens = Page<WirelesSirensViewModel>(device);
            zones.WirelesZonesCount = "1";
            sirens.WirelesSirensCount = "1";
            zones.WirelesZones[0].NewWirelesZoneID = "1234567";
            sirens.WirelesSirens.Single().NewWirelesSirenId = "7654321";

            // Text with letters and an eleven-digit number are both refused, so each entry keeps
            // the seven-digit identifier set before.
            zones.WirelesZones[0].NewWirelesZoneID = "CROW-ABCDEFG";
            sirens.WirelesSirens.Single().NewWirelesSirenId = "99999999999";

            Assert.Equal("1234567", zones.WirelesZones[0].NewWirelesZoneID);
            Assert.Equal("7654321", sirens.WirelesSirens.Single().NewWirelesSirenId);
        }

        [Fact]
        public void CrowSensorSettings_AreBitFieldsOfOneWord_AndAVideoSensorTakesOneCamera()
        {
            var device = new Lun11M8DeviceViewModel();
            var configuration = (Lun11M8Configuration)device.Configuration;
            var zones = Page<WirelesZonesViewModel>(device);
            // Index 1 selects the second wireless zone, so the sensor settings are read from
            // Zones[1].
            zones.ListSelectedIndex = 1;

            zones.SensorType = "Glass";
            // Choosing Glass writes 0x20A5 into the settings word. The glass options then read
            // back as the list entries at indexes 1, 2, 1 and 1.
            Assert.Equal(0x20A5u, configuration.Wireless.Zones[1].SensorSettings);
            Assert.Equal((zones.GlassLogicList[1], zones.GlassBreakList[2], zones.GlassFallList[1], zones.GlassVibrationList[1]),
                (zones.GlassLogic, zones.GlassBreak, zones.GlassFall, zones.GlassVibration));

            zones.SensorType = "PIR";
            zones.PirGain = zones.PirGainList[4];
            zones.PirPetImmune = true;
            // After switching to PIR and setting gain and pet immunity, the word is 0x2010 | 0x08
            // | 4 = 0x201C.
            Assert.Equal(0x2010u | 0x08 | 4, configuration.Wireless.Zones[1].SensorSettings);
            Assert.Equal(zones.PirPulseList[1], zones.PirPulse);

            // Camera 3 is Cameras[2]. Linking it records the selected zone index 1 as LinkedZone,
            // the zone alarm as event 1, zone 17 in its second zone slot, and group 5 as mask 0x10
            // = 1 << 4.
            zones.SensorType = "Video";
            zones.CrowNumber = "3";
            zones.ZoneAlarm = true;
            zones.Zone2 = "17";
            zones.Group5 = true;
            Assert.True(zones.ShadingVideGroupBox);
            Assert.Equal((byte)1, configuration.Cameras[2].LinkedZone);
            Assert.Equal((1, 17, 0x10), ((int)configuration.Cameras[2].Events, (int)configuration.Cameras[2].Zones[1], (int)configuration.Cameras[2].GroupsMask));

            // With the first zone selected, the video group box is hidden. Choosing camera 3 again
            // writes LinkedZone 0, and turning that zone into a smoke sensor unlinks the camera
            // with byte.MaxValue.
            zones.ListSelectedIndex = 0;
            Assert.False(zones.ShadingVideGroupBox);
            zones.CrowNumber = "3";
            Assert.Equal((byte)0, configuration.Cameras[2].LinkedZone);
            zones.SensorType = "Smoke";
            Assert.Equal(byte.MaxValue, configuration.Cameras[2].LinkedZone);
        }

        [Fact]
        public void WirelessZones_RepeatersAndTerminalsAreOtherZones()
        {
            var device = new Lun11M8DeviceViewModel();
            Page<WirelessSystemViewModel>(device).ReciverType = Lun11Lists.ReceiverTypes[Lun11Lists.ReceiverAjaxMrr101];
            var zones = Page<WirelesZonesViewModel>(device);
            zones.WirelesZonesCount = "3";
            var first = zones.WirelesZones[0];
            var second = zones.WirelesZones[1];
            first.Type = Lun11Lists.ZoneTypes[Lun11Lists.ZoneInstant];
            second.Type = Lun11Lists.ZoneTypes[Lun11Lists.ZoneRepeater];

            // Zone 2, now a repeater, is offered to zone 1 after the list's first entry; the
            // repeater zone itself can't use a repeater.
            Assert.Equal(new[] { first.RepeaterZonesNumbers[0], "2" }, first.RepeaterZonesNumbers);
            Assert.True(first.IsRepeaterEnabled);
            Assert.False(second.IsRepeaterEnabled);

            // Making zone 3 the terminal of zone 1 marks zone 3 as a terminal description and
            // drops zone 1 from zone 3's terminal choices. It also enables Inverse on zone 1.
            first.TerminalZoneNumber = "3";
            first.Inverse = true;
            Assert.True(zones.WirelesZones[2].TerminalDescription);
            Assert.DoesNotContain("1", zones.WirelesZones[2].TerminalZonesNumbers);
            Assert.True(first.IsInverseEnabled);

            // Choosing the first terminal entry undoes the link: Inverse is cleared and zone 3 is
            // no longer a terminal.
            first.TerminalZoneNumber = first.TerminalZonesNumbers[0];
            Assert.False(first.Inverse || first.IsInverseEnabled || zones.WirelesZones[2].TerminalDescription);
        }

        [Fact]
        public void Keyboards_WithLind120AtMostFour()
        {
            var keyboards = Page<KeyboardsViewModel>(new Lun11M8DeviceViewModel());
            // Six keyboards give 12 keyboard zones, two for each keyboard.
            keyboards.KeyboardsCount = "6";
            Assert.Equal(12, keyboards.Zones.Count());

            // Lind120 cuts the count to 4 and keeps zones only for keyboards 1 to 4.
            keyboards.CheckLind120 = true;

            Assert.Equal("4", keyboards.KeyboardsCount);
            Assert.Equal("4", keyboards.KeyboardsNumbers.Last());
            Assert.Equal(new[] { 1, 2, 3, 4 }, keyboards.Zones.Select(z => z.KeyboardNumber).Distinct());
        }

        [Fact]
        public void Keys_AGroupChoiceListsThatGroupsKeys_AndAnEmptyKeyIsNoKey()
        {
            var device = new Lun11M8DeviceViewModel();
            var keys = Page<KeysPasswordsViewModel>(device);
            // Key 10 joins group 2, and its button key is stored in upper case.
            keys.LstKeysPass[9].Group2 = true;
            keys.LstKeysPass[9].ButtonKey = "ab12";
            Assert.Equal("AB12", keys.LstKeysPass[9].ButtonKey);

            // Entry 2 of the group choices lists only key 10. After this, LstKeysPass[0] is key 10
            // and its edits land in Keys[9].
            keys.SelectGroup = keys.SelectGroupsList[2];
            Assert.Equal(10, Assert.Single(keys.LstKeysPass).Number);

            keys.LstKeysPass[0].ButtonKey = string.Empty;
            // An empty button key is stored as uint.MaxValue; choosing entry 0 again shows all
            // KeyCount keys.
            Assert.Equal(uint.MaxValue, ((Lun11M8Configuration)device.Configuration).Keys[9].ButtonKey);

            keys.SelectGroup = keys.SelectGroupsList[0];
            Assert.Equal(Lun11Configuration.KeyCount, keys.LstKeysPass.Count);
        }

        [Fact]
        public void TimeSynchronisation_IsOneChoice()
        {
            var additional = Page<AdditionalViewModel>(new Lun11M8DeviceViewModel());
            // Only one of not used, PCN and SNTP stays checked. Checking SNTP unchecks PCN,
            // unchecking PCN afterwards changes nothing, and unchecking SNTP falls back to not
            // used.
            additional.BtPcn = true;
            additional.BtSntp = true;
            additional.BtPcn = false;
            Assert.True(additional.BtSntp);
            Assert.False(additional.BtNotUse || additional.BtPcn);

            additional.BtSntp = false;
            Assert.True(additional.BtNotUse);

            additional.SyncTimeCorrection = "-5";
            // +15 is refused, and the earlier -5 stays.
            additional.SyncTimeCorrection = "+15";
            Assert.Equal("-5", additional.SyncTimeCorrection);
        }
    }
}
