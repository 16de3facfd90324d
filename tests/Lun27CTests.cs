/*
 * Exercises the PRO_2G device plug-in through its page view models, which it reaches with
 * PluginRules.Page, and checks what each change does to the configuration object the device
 * exposes. Edited builds a device with one changed value on each page. The round-trip tests turn
 * that device into memory blocks or into XML via PluginRules.Xml and Serializer, and expect a
 * fresh device loaded from either to serialize identically. The remaining tests set one page
 * property and read back visibility strings, enabled flags, validation messages or the raw
 * configuration fields it writes. Each test builds its own device, so no state passes between
 * tests.
 */
using System;
using System.IO;
using System.Linq;
using Configurator.CommonViewModel.Lun27C29C;
using Languages;
using NorbeRex.Lun27C.Model;
using NorbeRex.Lun27C.ViewModel;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using Xunit;

namespace Configurator.Tests
{
    public class Lun27CTests : PluginRules
    {
        /// <summary>
        /// Returns a device with a non-default value on every page, so the round trips compare more
        /// than defaults; tests read several of these values back by name after reloading.
        /// </summary>
        static Lun27CDeviceViewModel Edited()
        {
            var device = new Lun27CDeviceViewModel();
            var central = Page<CentralViewModel>(device);
            central.TypeCentral = "DSC";
            // Written through reflection on CentralViewModel's ZoneSmsText64 property; the
            // memory-image test reads it back directly as ZoneSmsText64 after the load.
            typeof(CentralViewModel).GetProperty("ZoneSmsText64").SetValue(central, "Garage");
            Page<PasswordsViewModel>(device).GroupUserPass[8].UserPass = "123456";
            Page<ZonesViewModel>(device).Zones[3].Line = Language.InversionNС;
            Page<GprsViewModel>(device).SecondPort = "7001";
            Page<OutsViewModel>(device).Outs[1].Group16 = true;
            // Index 15 and the text "63" are read back individually after the memory-image load.
            Page<OutsViewModel>(device).OutsSpectraParadox[15].NumOffSpectra = "63";
            Page<FtpSettingsViewModel>(device).Port = 2121;
            Page<AdditionalViewModel>(device).SyncTimeCorrection = "-12";
            return device;
        }

        [Fact]
        public void Categories_AreThePagesActivityViewModelDictFilesUnderPro2G()
        {
            // The categories are compared by view model type name and in order, so adding,
            // removing or reordering a page fails here. The Id is PRO_2G, which
            // SharedResourcesTests expects to equal Lun27C.
            var device = new Lun27CDeviceViewModel();

            Assert.Equal(DeviceType.PRO_2G, device.Id);
            Assert.Equal(new[] { "CentralViewModel", "PasswordsViewModel", "ZonesViewModel", "GprsViewModel", "OutsViewModel",
                                 "FtpSettingsViewModel", "AdditionalViewModel" },
                device.Categories.Select(c => c.CategoryViewModel.GetType().Name));
        }

        [Fact]
        public void MemoryImage_ReadsBackIntoAFreshPluginUnchanged()
        {
            var device = Edited();
            // Configurations yields the memory blocks for the device; the test expects exactly
            // one, at Choices.MainBaseAddress.
            var blocks = device.Configurations().ToList();
            var fresh = new Lun27CDeviceViewModel();

            // An extra one-byte MainConfig block at 0x2000 is appended to the blocks; the XML
            // comparison below requires the load to come out the same while it is present.
            fresh.LoadFromConfigurationDto(blocks.Append(new ConfigurationDto(new byte[] { 1 }, 0x2000, TypeConfigEnum.MainConfig)));

            Assert.Equal(Choices.MainBaseAddress, Assert.Single(blocks).BaseAddress);
            // Comparing the whole serialized file catches any field the load drops; the spot
            // checks after it cover the reflection-set text and an entry of the nested Spectra
            // list.
            Assert.Equal(Xml(device), Xml(fresh));
            Assert.Equal("Garage", Page<CentralViewModel>(fresh).ZoneSmsText64);
            Assert.Equal("63", Page<OutsViewModel>(fresh).OutsSpectraParadox[15].NumOffSpectra);
        }

        [Fact]
        public void File_OpensIntoTheFileConstructorAndTheDefaultIsAsTheSerializerWritesIt()
        {
            var edited = Edited();
            var xml = Xml(edited);
            var read = Serializer(edited).Deserialize(new StringReader(xml));
            // Activator.CreateInstance passes the deserialized object and null as two constructor
            // arguments, which selects the device's two-argument constructor.
            var opened = (Lun27CDeviceViewModel)Activator.CreateInstance(typeof(Lun27CDeviceViewModel), read, null);

            Assert.Equal(xml, Xml(opened));
            Assert.Equal("123456", Page<PasswordsViewModel>(opened).GroupUserPass[8].UserPass);
            // The bundled default file must equal a fresh device's XML text exactly, so changing a
            // default value or the serializer's output means regenerating Lun27CDefault.xlf.
            Assert.Equal(Xml(new Lun27CDeviceViewModel()), DefaultFile("Lun27CDefault.xlf"));
        }

        [Fact]
        public void PanelType_ShowsTheRowsAndTheOutputTableOfThatPanel()
        {
            var device = new Lun27CDeviceViewModel();
            var central = Page<CentralViewModel>(device);
            var outs = Page<OutsViewModel>(device);
            var passwords = Page<PasswordsViewModel>(device);

            // With no panel chosen, the start-disarming and quick-arming rows are shown, used
            // groups are hidden, neither the DSC nor the Spectra output table appears, and the
            // Satel column width is "0".
            Assert.Equal(Language.NotUsed, central.TypeCentral);
            Assert.Equal(("Visible", "Collapsed", "Visible"), (central.VisibleStartDisarming, central.VisibleUsedGroups, passwords.VisibleQuickArming));
            Assert.Equal((false, false, "0"), (outs.IsDscVisible, outs.IsSpectraVisible, outs.WidthSatelCol));

            // Choosing DSC swaps all three rows and shows only the DSC output table.
            central.TypeCentral = "DSC";
            Assert.Equal(("Collapsed", "Visible", "Collapsed"), (central.VisibleStartDisarming, central.VisibleUsedGroups, passwords.VisibleQuickArming));
            Assert.Equal((true, false, "0"), (outs.IsDscVisible, outs.IsSpectraVisible, outs.WidthSatelCol));

            central.TypeCentral = "Paradox Spectra";
            Assert.Equal((false, true, "0"), (outs.IsDscVisible, outs.IsSpectraVisible, outs.WidthSatelCol));

            // Satel shows its column by giving it width "1" rather than through a flag, and it
            // stores Choices.PanelSatel as the configuration's panel type.
            central.TypeCentral = "Satel";
            Assert.Equal((false, false, "1"), (outs.IsDscVisible, outs.IsSpectraVisible, outs.WidthSatelCol));
            Assert.Equal(Choices.PanelSatel, ((Lun27CConfiguration)device.Configuration).Central.PanelType);
        }

        [Fact]
        public void RemoteNumber_OfAnOwnOutputIsNotThePanels()
        {
            var device = new Lun27CDeviceViewModel();
            var outs = Page<OutsViewModel>(device);

            // Output 0 is labelled "PM" plus its Number, and its NumPm starts as "1". By default
            // only the third panel-output switch is enabled.
            Assert.Equal(("PM1", "1"), ("PM" + outs.Outs[0].Number, outs.Outs[0].NumPm));
            Assert.Equal((false, false, true), (outs.EnablePanelOut1, outs.EnablePanelOut2, outs.EnablePanelOut3));

            // With NumPm set to 3 and PanelOut1 on, only the first switch stays enabled and only
            // the first Spectra row reports IsEnableNotPgm. The configuration then counts one DSC
            // output.
            outs.Outs[0].NumPm = "3";
            outs.PanelOut1 = true;
            Assert.Equal((true, false, false), (outs.EnablePanelOut1, outs.EnablePanelOut2, outs.EnablePanelOut3));
            Assert.Equal(new[] { true, false, false }, outs.OutsSpectraParadox.Take(3).Select(o => o.IsEnableNotPgm));
            Assert.Equal(1, ((Lun27CConfiguration)device.Configuration).Outs.DscOuts);
        }

        [Fact]
        public void Output_KeepsAGroupBitEachAndOffersGroupsOnlyForGroupTypes()
        {
            var device = new Lun27CDeviceViewModel();
            var output = Page<OutsViewModel>(device).Outs[0];

            // Groups is a bit mask. Group16 alone gives 0x8000, which is bit 15, and setting then
            // clearing Group1 must leave no other bit set.
            output.Group16 = true;
            output.Group1 = true;
            output.Group1 = false;
            Assert.Equal(0x8000, ((Lun27CConfiguration)device.Configuration).Outs.Outs[0].Groups);

            // Group checkboxes are offered only for group output types: none for the default type
            // or for RemoteControl, while GroupAlarm and GroupsOpen enable them.
            Assert.False(output.IsGroupCheck1);
            output.Type = Language.RemoteControl;
            Assert.False(output.IsGroupCheck1);
            output.Type = Language.GroupAlarm;
            Assert.True(output.IsGroupCheck16);
            output.Type = Language.GroupsOpen;
            Assert.True(output.IsGroupCheck1);
        }

        [Fact]
        public void RadioButtons_OnlyTheOneBeingCheckedWrites()
        {
            var device = new Lun27CDeviceViewModel();
            var additional = Page<AdditionalViewModel>(device);
            var gprs = Page<GprsViewModel>(device);

            // Radio buttons are set in the order the UI fires them: the new one is checked before
            // the old one is unchecked. The unchecking write must not clear the choice, so only
            // the checked button's write reaches the configuration.
            additional.BtPcn = true;
            additional.BtNotUse = false;
            Assert.Equal((false, true, false), (additional.BtNotUse, additional.BtPcn, additional.BtSntp));
            additional.BtSntp = true;
            additional.BtPcn = false;
            Assert.Equal(Choices.TimeSyncSntp, ((Lun27CConfiguration)device.Configuration).Additional.TimeSync);

            // The same order on the GPRS page's two network radios leaves the second one selected.
            gprs.NetworkType2 = true;
            gprs.NetworkType = false;
            Assert.Equal((false, true), (gprs.NetworkType, gprs.NetworkType2));
        }

        [Fact]
        public void Codes_AreEmptyOrUpToSixDigitsAndOnlyUsersHavePhones()
        {
            var codes = Page<PasswordsViewModel>(new Lun27CDeviceViewModel()).GroupUserPass;

            // Slots 0 and 7 are numbered "1" and "8", while slots 8 and 9 are the CCP code and the
            // forced user code.
            Assert.Equal(new[] { "1", "8", Language.CCP, Language.ForceUserCode }, new[] { 0, 7, 8, 9 }.Select(i => codes[i].NumberStr));
            // The indexer returns the validation message for the named property, or null when the
            // value is valid; an empty code is valid.
            Assert.Null(codes[0]["UserPass"]);
            codes[0].UserPass = "12a4";
            Assert.Equal(Language.InvalidCharactersAllowedNum, codes[0]["UserPass"]);
            // Seven digits exceed the 0 to 6 length range named in the message, while exactly six
            // digits pass.
            codes[0].UserPass = "1234567";
            Assert.Equal(string.Format(Language.MaximumNumberCharactersRange, 0, 6), codes[0]["UserPass"]);
            codes[0].UserPass = "123456";
            Assert.Null(codes[0]["UserPass"]);
        }
    }
}
