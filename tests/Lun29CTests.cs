/*
 * Checks the Lun 29C plug-in through its page view models and its configuration. Edited sets the
 * panel type, 9C mode, dial test timeout, an output's exit time, the APN and the sound level. The
 * round trips expect a fresh device loaded from the memory blocks, or built from the saved XML, to
 * serialize identically, and the bundled default to match a fresh device. The remaining tests
 * cover the phone-line panel, output exit timing and the sound-test row.
 */
using System;
using System.IO;
using System.Linq;
using Configurator.CommonViewModel.Lun27C29C;
using Languages;
using NorbeRex.Lun29C.Model;
using NorbeRex.Lun29C.ViewModel;
using NorbeRex.SharedResources.Enums;
using Xunit;

namespace Configurator.Tests
{
    public class Lun29CTests : PluginRules
    {
        static Lun29CDeviceViewModel Edited()
        {
            var device = new Lun29CDeviceViewModel();
            var central = Page<CentralViewModel>(device);
            // Contact ID is the panel type that shows the phone-line rows, as
            // PhoneLine_IsAPanelTypeOfItsOwnWithTheDialingMode checks.
            central.TypeCentral = "Contact ID";
            central.Mode9с = Language.Intrusion;
            central.DialTestTimeout = 1439;
            Page<OutsViewModel>(device).Outs[1].ExitTimeOuts = 600;
            Page<GprsViewModel>(device).APN = "internet";
            Page<AdditionalViewModel>(device).SoundLevelCount = "8";
            return device;
        }

        [Fact]
        public void Categories_AreThePagesActivityViewModelDictFilesUnderLun29C()
        {
            var device = new Lun29CDeviceViewModel();

            Assert.Equal(DeviceType.Lun29C_A, device.Id);
            Assert.Equal(new[] { "CentralViewModel", "GprsViewModel", "OutsViewModel", "FtpSettingsViewModel", "AdditionalViewModel" },
                device.Categories.Select(c => c.CategoryViewModel.GetType().Name));
        }

        [Fact]
        public void MemoryImage_ReadsBackIntoAFreshPluginUnchanged()
        {
            var device = Edited();
            var fresh = new Lun29CDeviceViewModel();

            // The blocks pass straight from Configurations, uncopied, with LocalOperation.Read.
            fresh.LoadFromConfigurationDto(device.Configurations(), LocalOperation.Read);

            Assert.Equal(Xml(device), Xml(fresh));
            Assert.Equal(Language.Intrusion, Page<CentralViewModel>(fresh).Mode9с);
            Assert.Equal(600, Page<OutsViewModel>(fresh).Outs[1].ExitTimeOuts);
        }

        [Fact]
        public void File_OpensIntoTheFileConstructorAndTheDefaultIsAsTheSerializerWritesIt()
        {
            var edited = Edited();
            var xml = Xml(edited);
            var read = Serializer(edited).Deserialize(new StringReader(xml));
            var opened = (Lun29CDeviceViewModel)Activator.CreateInstance(typeof(Lun29CDeviceViewModel), read, null);

            Assert.Equal(xml, Xml(opened));
            // DialTestTimeout is unsigned, hence the 1439u literal.
            Assert.Equal(1439u, Page<CentralViewModel>(opened).DialTestTimeout);
            Assert.Equal(Xml(new Lun29CDeviceViewModel()), DefaultFile("Lun29CDefault.xlf"));
        }

        [Fact]
        public void PhoneLine_IsAPanelTypeOfItsOwnWithTheDialingMode()
        {
            var central = Page<CentralViewModel>(new Lun29CDeviceViewModel());

            // Contact ID's position in TypeCentralList equals Choices.PanelPhoneLine, so the list
            // order must match the stored panel codes.
            Assert.Equal(Choices.PanelPhoneLine, central.TypeCentralList.IndexOf("Contact ID"));
            central.TypeCentral = "DSC";
            // DSC hides the phone line and disables dial mode, while Contact ID shows and enables
            // both. Used groups stay visible for either, and 9C mode stays NotUsed.
            Assert.Equal(("Collapsed", false, "Visible"), (central.VisiblePhoneLine, central.EnableDialMode, central.VisibleUsedGroups));
            central.TypeCentral = "Contact ID";
            Assert.Equal(("Visible", true, "Visible"), (central.VisiblePhoneLine, central.EnableDialMode, central.VisibleUsedGroups));
            Assert.Equal(Language.NotUsed, central.Mode9с);
        }

        [Fact]
        public void Output_HasExitTimingOnlyAsAnArmedOutputAndKeepsItsOwn()
        {
            var device = new Lun29CDeviceViewModel();
            var output = Page<OutsViewModel>(device).Outs[1];

            // Exit timing is forbidden until the output has the GroupsArmed type. After that its
            // delay goes into its own OutExits entry and output 0 keeps 0.
            Assert.False(output.IsForbiddenOut);
            output.Type = Language.GroupsArmed;
            Assert.True(output.IsForbiddenOut);
            output.ExitDelayOuts = 30;
            Assert.Equal(new ushort[] { 0, 30 }, ((Lun29CConfiguration)device.Configuration).OutExits.Select(e => e.Delay));
        }

        [Fact]
        public void SoundTestAttempts_ApplyWhileTheSoundTestIsOn()
        {
            var additional = Page<AdditionalViewModel>(new Lun29CDeviceViewModel());

            // The device-checking row is a visibility string that becomes "Visible" once the sound
            // test is on.
            Assert.Equal("Collapsed", additional.DeviceChecking);
            additional.SoundTest = true;
            Assert.Equal("Visible", additional.DeviceChecking);
        }
    }
}
