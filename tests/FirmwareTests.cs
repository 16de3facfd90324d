using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Host;
using Configurator.AndroidMobile;
using Languages;
using NorbeRex.SharedResources;
using Stubs.Panels;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// Firmware and bootloader updates, driven from MainActivity with a simulated Lun 11
    /// mod3 panel (application 12, boot 3, boot layout 1) and firmware files in the installed app's
    /// DevicesLfu.
    /// </summary>
    [Collection("AndroidHost")]
    public class FirmwareTests : PanelDriver
    {
        private const string Firmware = "Lun11M3_b3a13_fw.lfu";
        private const string Boot = "Lun11M3boot_4.lfu";

        private readonly HidPanel panel = new HidPanel(Lun11M3, 12, Lun11M3Boot, 3);

        #region Jobs

        [Fact]
        public void UpdateFirmware_OffersTheNewerFirmware_WritesItWithProgress_ThePanelReportsTheNewVersion()
        {
            Put(Firmware, Panel.AppBase, Lun11M3, 13, 1);
            StartApp();
            Attach(panel);
            // With the firmware check on, the panel's connection already offers it.
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.OpenDialogs.Count > 0));
            TapButton(Resource.Id.configMsg_btn_cancel);
            var progress = WatchProgress();

            AndroidHost.TapMenu(Resource.Id.action_update_firmware);

            Assert.Equal(Language.NewVersionAvailable + " " + Firmware + "\n" + Language.UpdateDeviceConnected, DialogTexts().Single());
            TapButton(Resource.Id.configMsg_btn_ok);
            Assert.Equal(main.GetString(Resource.String.price_write_success), Finish());
            Assert.Equal(13, panel.AppVersion);
            Assert.True(AndroidHost.WaitFor(() => progress.Count > 1 && progress.Last() >= 100));
            Detach(panel);
            Attach(panel);
            Assert.True(AndroidHost.WaitFor(() => DeviceInfoTitle() == "App: 13 Boot: 3"));
        }

        [Fact]
        public void FirmwareForAnotherBootLayout_IsRefusedWithBootNotCompatibleFirmware()
        {
            Put(Firmware, Panel.AppBase, Lun11M3, 13, 2);
            Put("Lun11M3boot_3.lfu", Panel.BootBase, Lun11M3Boot, 3, 2);
            StartApp();
            Attach(panel);
            // With the firmware check on, the panel's connection already refuses it.
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.OpenDialogs.Count > 0));
            Assert.Equal(Language.BootNotCompatibleFirmware + "\n" + Language.UpdateDeviceConnected, DialogTexts().Single());
            TapButton(Resource.Id.configMsg_btn_cancel);

            AndroidHost.TapMenu(Resource.Id.action_update_firmware);

            Assert.Equal(Language.BootNotCompatibleFirmware + "\n" + Language.UpdateDeviceConnected, DialogTexts().Single());
            TapButton(Resource.Id.configMsg_btn_cancel);
            Assert.Equal(12, panel.AppVersion);
        }

        [Fact]
        public void FirmwareForAnotherBootLayout_WithABrokenBootFile_IsNotOffered()
        {
            Put(Firmware, Panel.AppBase, Lun11M3, 13, 2);
            File.WriteAllText(Path.Combine(phone, "app", "Assets", "DevicesLfu", "Lun11M3boot_3.lfu"), "");
            var broken = Language.UpdateError + " " + Language.LfuFileBroken;
            StartApp();
            Attach(panel);
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.Toasts.Contains(broken)));

            AndroidHost.TapMenu(Resource.Id.action_update_firmware);

            Assert.True(AndroidHost.WaitFor(() => AndroidHost.Toasts.Count(t => t == broken) == 2));
            AndroidHost.WaitIdle();
            Assert.Empty(AndroidHost.OpenDialogs);
        }

        [Fact]
        public void UpdateBoot_OffersTheNewerBootloader_WritesIt_ThePanelReportsTheNewBootVersion()
        {
            Put(Boot, Panel.BootBase, Lun11M3Boot, 4, 1);
            StartApp();
            Attach(panel);
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.OpenDialogs.Count > 0));
            TapButton(Resource.Id.configMsg_btn_cancel);

            AndroidHost.TapMenu(Resource.Id.action_update_boot);

            Assert.Equal(Language.NewVersionAvailable + " " + Boot + "\n" + Language.UpdateDeviceConnected, DialogTexts().Single());
            TapButton(Resource.Id.configMsg_btn_ok);
            Assert.Equal(main.GetString(Resource.String.price_write_success), Finish());
            Assert.Equal(4, panel.BootVersion);
            Assert.Equal(12, panel.AppVersion);
        }

        #endregion

        /// <summary>
        /// Puts a firmware file for the boot layout parAppBoot into the installed app's
        /// DevicesLfu: a 4 KB image for the base address that starts with the header the panel
        /// reports (id, version, then the boot layout or the configurator level 1).
        /// </summary>
        private void Put(string name, int baseAddress, int id, int version, int parAppBoot)
        {
            bool boot = baseAddress == Panel.BootBase;
            var image = new byte[4096];
            new Random(version).NextBytes(image);
            new[] { id, version, boot ? parAppBoot : 1 }.SelectMany(v => BitConverter.GetBytes((ushort)v)).ToArray().CopyTo(image, 0);
            Install();
            var folder = Directory.CreateDirectory(Path.Combine(phone, "app", "Assets", "DevicesLfu")).FullName;
            File.WriteAllText(Path.Combine(folder, name),
                $"<Firmware AppVersion=\"{version}\" AppDeviceId=\"{id}\" BaseAddress=\"{baseAddress}\" BootId=\"{Lun11M3Boot}\" DeviceId=\"{id}\" " +
                $"BootVersion=\"{(boot ? version : 3)}\" ParAppBoot=\"{parAppBoot}\">{Convert.ToBase64String(image)}</Firmware>");
        }

        /// <summary>The progress values the app's device service reports to the activity from now on.</summary>
        private List<int> WatchProgress()
        {
            var values = new List<int>();
            var service = typeof(MainActivity).GetField("_deviceOperationService", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
            var field = service.GetType().GetField("EventChangeProgress");
            EventHandler<GenericEventArgs<int>> record = (s, e) => { lock (values) values.Add(e.Value); };
            field.SetValue(service, Delegate.Combine((Delegate)field.GetValue(service), record));
            return values;
        }
    }
}
