/*
 * Plugs simulated HID and serial panels into the app through the Android host and checks what the
 * app then shows: workspace fields, menu items, dialogs, toasts and page fields. PanelDriver
 * resets the process-wide USB and RS232 monitor singletons by reflection, so each test sees only
 * its own activity's subscribers. It also records every attached panel so Dispose can unplug it.
 * Tests call StartApp before Attach, and Operate or Finish after starting a device operation. Data
 * reaches a panel as a view model's configuration buffer written into its memory. It comes back
 * either through the app's read or through Held, which decodes the panel's memory into a view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Host;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile;
using Configurator.AndroidMobile.RS232Monitor;
using Configurator.AndroidMobile.USBDevice;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using Stubs.Panels;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// Drives the app with simulated panels plugged in. The USB and serial monitors are singletons
    /// of the app's process: each test starts them afresh, as a new process would, and unplugs its
    /// panels at the end.
    /// </summary>
    public abstract class PanelDriver : AppDriver, IDisposable
    {
        // A Lun 11 mod3 panel (application 12 on boot 3) and a Lun 25 panel, as they report their ids.
        protected const int Lun11M3 = 0x86, Lun11M3Boot = 0x85, Lun25 = 0x8D, Lun25Boot = 0x8C;

        /// <summary>
        /// Every panel passed to Attach, kept so Dispose unplugs it even when the test fails before
        /// its own Detach.
        /// </summary>
        private readonly List<Panel> attached = new List<Panel>();

        /// <summary>
        /// Because PanelDriver lists IDisposable itself, this method, not AppDriver's, answers the
        /// interface call. Panels go first, then the monitors are reset, and only then does the
        /// base dispose run.
        /// </summary>
        public new void Dispose()
        {
            foreach (var panel in attached) panel.Detach();
            // With a null app, the reset keeps only handlers that have no target object, which
            // drops the current activity's subscriptions too. It is skipped when Start never set
            // main.
            if (main != null) ForgetEarlierApps(null);
            base.Dispose();
        }

        #region Helpers

        protected void StartApp()
        {
            Start();
            // Start alone would leave handlers from activities of earlier tests still subscribed
            // to the shared monitors.
            ForgetEarlierApps(main);
        }

        /// <summary>Plugs the panel in and waits until the app has opened a configuration for it.</summary>
        protected void Attach(Panel panel)
        {
            // Recorded before plugging in, so a failing wait below still leaves the panel for
            // Dispose to unplug.
            attached.Add(panel);
            panel.Attach();
            // Connected alone is not enough: the test also waits for the configuration view model
            // and its first page to be built.
            Assert.True(AndroidHost.WaitFor(() => (bool)Workspace("isDeviceConnected") && Workspace("currentConfVM") != null && Page() != null));
        }

        /// <summary>Unplugs the panel and waits until the app and the USB monitor's poll have seen it go.</summary>
        protected void Detach(Panel panel)
        {
            panel.Detach();
            // Both the app's flag and the monitor's own state must clear, since the monitor learns
            // of the loss on its own poll.
            Assert.True(AndroidHost.WaitFor(() => !(bool)Workspace("isDeviceConnected") && !USBDeviceMonitor.GetInstance(main).IsDeviceConnected));
        }

        /// <summary>Runs a menu operation on the panel and waits for the app's result message.</summary>
        protected static string Operate(int menuItem)
        {
            AndroidHost.TapMenu(menuItem);
            return Finish();
        }

        /// <summary>Waits for the device operation to end; returns the message it shows.</summary>
        protected static string Finish()
        {
            // Waits up to 120 seconds until processing has ended and a dialog is open. Single then
            // requires that dialog to hold exactly one text, and OK dismisses it so the next step
            // starts with no dialog open.
            Assert.True(AndroidHost.WaitFor(() => !(bool)Workspace("isDeviceProcessing") && AndroidHost.OpenDialogs.Count > 0, TimeSpan.FromSeconds(120)));
            var message = DialogTexts().Single();
            Tap("OK");
            return message;
        }

        /// <summary>
        /// Searches every view the host shows for the button with that resource id.
        /// </summary>
        protected static void TapButton(int id) => AndroidHost.Tap(AndroidHost.Find<Button>(b => b.Id == id));

        /// <summary>Plugs in a locked panel, answers the password dialog that opens with a wrong password, sees it refused.</summary>
        protected void AttachLocked_AndEnterAWrongPassword(Panel panel)
        {
            StartApp();
            Attach(panel);
            // The password dialog opens some time after the connect, so the field is awaited
            // before typing. Callers give panels a password other than 1111.
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.Find<EditText>(e => e.Id == Resource.Id.config_pass_text) != null));
            AndroidHost.Type(AndroidHost.Find<EditText>(e => e.Id == Resource.Id.config_pass_text), "1111");
            TapButton(Resource.Id.config_pass_btn_apply);
            Assert.Contains(Language.MasterPassIncorrect, AndroidHost.Toasts);
        }

        /// <summary>
        /// Filled after the connect as "App: &lt;app version&gt; Boot: &lt;boot version&gt;", e.g.
        /// "App: 12 Boot: 3" for the panels below.
        /// </summary>
        protected string DeviceInfoTitle() => main.FindViewById<TextView>(Resource.Id.deviceinfo_title).Text;

        /// <summary>
        /// The monitors as a new process has them: subscribers other than this app's activity go,
        /// and no panel is known.
        /// </summary>
        private static void ForgetEarlierApps(MainActivity app)
        {
            // In each monitor, every instance field whose type name starts with EventHandler is
            // rebuilt from only the handlers whose target is app. Combine over an empty array
            // gives null, so a field with no such handler is cleared.
            foreach (var monitor in new[] { Singleton(typeof(USBDeviceMonitor)), Singleton(typeof(RS232DeviceMonitor)) })
                foreach (var field in monitor.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.GetValue(monitor) is Delegate handlers && field.FieldType.Name.StartsWith("EventHandler"))
                        field.SetValue(monitor, Delegate.Combine(handlers.GetInvocationList().Where(h => h.Target == app).ToArray()));
            // Clearing lastState makes the USB monitor hold no known panel, as a new process
            // would.
            typeof(USBDeviceMonitor).GetField("lastState", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Singleton(typeof(USBDeviceMonitor)), false);
            ((RS232DeviceMonitor)Singleton(typeof(RS232DeviceMonitor))).Close();
        }

        /// <summary>
        /// Reads the private static instance field; a type without that field makes GetField return
        /// null and this call throw.
        /// </summary>
        private static object Singleton(Type type) => type.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        #endregion
    }

    /// <summary>
    /// The panels' jobs, each driven from MainActivity through the Android host with a
    /// simulated panel plugged in.
    /// </summary>
    [Collection("AndroidHost")]
    public class PanelTests : PanelDriver
    {
        #region Jobs

        [Fact]
        public void AttachHid_ShowsTypeAndVersionAndOpensItsFamilysDefault_DetachShowsItGone()
        {
            StartApp();

            // Reports application id 0x86 version 12 and boot id 0x85 version 3.
            var panel = new HidPanel(Lun11M3, 12, Lun11M3Boot, 3);
            Attach(panel);

            Assert.Equal("Lun11m3", Title());
            // The info title is set asynchronously after the connect, hence the wait.
            Assert.True(AndroidHost.WaitFor(() => DeviceInfoTitle() == "App: 12 Boot: 3"));
            Assert.IsType<Lun11M3DeviceViewModel>(Workspace("currentConfVM"));
            Assert.Equal(DeviceType.Lun11M3, Workspace("connectedDeviceType"));
            Assert.True(main.OptionsMenu.FindItem(Resource.Id.action_read).IsVisible);

            Detach(panel);

            // After unplugging, the connect action shows the off icon and the read action is
            // hidden again.
            Assert.Equal(Resource.Drawable.bareline_portable_wifi_off_white_18dp, main.OptionsMenu.FindItem(Resource.Id.action_connect).IconResource);
            Assert.False(main.OptionsMenu.FindItem(Resource.Id.action_read).IsVisible);
        }

        [Fact]
        public void AttachSerial_FindsTheLun25AndOpensItsConfiguration_ReadsIt_DetachShowsItGone()
        {
            // Sets entry delay 45 on group 0 and writes the buffer at address 0 of the serial
            // panel before the app starts. A value of 45 on the page can then only come from a
            // read.
            var held = new NorbeRex.Lun25.ViewModel.Lun25DeviceViewModel();
            PluginRules.Page<NorbeRex.Lun25.ViewModel.GroupsViewModel>(held).Groups[0].EntryDelay = 45;
            var panel = new SerialPanel(Lun25, 5, Lun25Boot, 2);
            panel.Write(0, held.Configurations().Single().Buffer);
            StartApp();

            Attach(panel);

            Assert.Equal(DeviceType.Lun25, Workspace("connectedDeviceType"));
            Assert.IsType<NorbeRex.Lun25.ViewModel.Lun25DeviceViewModel>(Workspace("currentConfVM"));
            Assert.True(AndroidHost.WaitFor(() => DeviceInfoTitle() == "App: 5 Boot: 2"));
            // Opening a configuration on connect does not read the panel's memory.
            Assert.NotEqual("45", PageFields()[0].Text);

            Assert.Equal(main.GetString(Resource.String.read_parameters_success), Operate(Resource.Id.action_read));

            Assert.Equal("45", PageFields()[0].Text);

            Detach(panel);
            Assert.False(main.OptionsMenu.FindItem(Resource.Id.action_read).IsVisible);
        }

        [Fact]
        public void Read_NotWithoutAPanel_DefaultsStillOpen_WithOneTheToolbarReadShowsWhatItHolds()
        {
            var held = new Lun11M3DeviceViewModel();
            Groups(held)[0].EntryDelay = 45;
            Groups(held)[1].AdminPassword = "2468";
            var panel = new HidPanel(Lun11M3, 12, Lun11M3Boot, 3);
            panel.Write(Lun11M3DeviceViewModel.BaseAddress, held.Configurations().Single().Buffer);
            StartApp();
            // With no panel connected, the host refuses both read actions.
            Assert.Throws<InvalidOperationException>(() => AndroidHost.TapMenu(Resource.Id.action_read));
            Assert.Throws<InvalidOperationException>(() => AndroidHost.TapMenu(Resource.Id.action_read_config));
            // The default opened first is replaced: attaching the Lun 11 mod3 panel opens that
            // family's default, whose first field holds 30.
            OpenDefault("Lun 25");
            Assert.Equal("Lun25Default.xlf", Title());
            Attach(panel);
            Assert.Equal("30", PageFields()[0].Text);

            Assert.Equal(main.GetString(Resource.String.read_parameters_success), Operate(Resource.Id.action_read));

            Assert.Equal("45", PageFields()[0].Text);
            // The admin password written into group 1 also comes back, somewhere on the page.
            Assert.Contains(PageFields(), f => f.Text == "2468");
        }

        [Fact]
        public void Write_ThePanelHoldsWhatThePagesShowed_AndAReadGivesItBack()
        {
            var panel = new HidPanel(Lun11M3, 12, Lun11M3Boot, 3);
            StartApp();
            Attach(panel);
            AndroidHost.Type(PageFields()[0], "75");

            // Writing first asks for confirmation; the configMsg OK button starts the write.
            AndroidHost.TapMenu(Resource.Id.action_write);
            Assert.Equal(main.GetString(Resource.String.write_config_dialog_message), DialogTexts().Single());
            TapButton(Resource.Id.configMsg_btn_ok);

            Assert.Equal(main.GetString(Resource.String.price_write_success), Finish());
            // Held decodes the panel's memory, proving the typed 75 reached it.
            Assert.Equal(75u, Groups(Held(panel))[0].EntryDelay);
            // Restoring the default puts 30 back on the page, so the 75 seen after the following
            // read comes from the panel.
            AndroidHost.TapMenu(Resource.Id.action_set_default_config);
            Tap("OK");
            Assert.Equal("30", PageFields()[0].Text);
            Operate(Resource.Id.action_read);
            Assert.Equal("75", PageFields()[0].Text);
        }

        [Fact]
        public void LockedPanel_AsksThePassword_WrongIsRefused_CancelKeepsItLocked_RightUnlocksReadingAndWriting()
        {
            // The right password is 1379; the helper tries 1111, which the panel refuses.
            var panel = new HidPanel(Lun11M3, 12, Lun11M3Boot, 3, password: "1379");
            AttachLocked_AndEnterAWrongPassword(panel);
            Assert.True(panel.Locked);
            // Cancel closes the dialog but leaves the panel locked.
            TapButton(Resource.Id.config_pass_btn_cancel);
            Assert.Empty(AndroidHost.OpenDialogs);

            // Reading a panel left locked asks for the password first.
            AndroidHost.TapMenu(Resource.Id.action_read);
            // Tapping read opens the password dialog before anything is read.
            Assert.True(panel.Locked);
            AndroidHost.Type(AndroidHost.Find<EditText>(e => e.Id == Resource.Id.config_pass_text), "1379");
            TapButton(Resource.Id.config_pass_btn_apply);

            Assert.Equal(main.GetString(Resource.String.read_parameters_success), Finish());
            Assert.False(panel.Locked);
            AndroidHost.Type(PageFields()[0], "60");
            AndroidHost.TapMenu(Resource.Id.action_write);
            TapButton(Resource.Id.configMsg_btn_ok);
            Assert.Equal(main.GetString(Resource.String.price_write_success), Finish());
            Assert.Equal(60u, Groups(Held(panel))[0].EntryDelay);
        }

        [Fact]
        public void LockedLun29CPanel_IsAskedThePassword_AWrongOneKeepsItLocked()
        {
            // The Lun 29C family is built from its DeviceType ids, application version 5 and boot
            // version 3.
            AttachLocked_AndEnterAWrongPassword(new HidPanel((int)DeviceType.Lun29C, 5, (int)DeviceType.Lun29CCleanBoot, 3, password: "1379"));
            Assert.True((bool)Workspace("IsDeviceLock"));
        }

        [Fact]
        public void AUnitOfAnotherLunProduct_CountsAsNotConnected()
        {
            // Carries the panels' vendor id with a different product id, while the HidPanel behind
            // it answers as a Lun 11 mod3.
            var unit = new Android.Hardware.Usb.UsbDevice("/dev/bus/usb/002/001", HidPanel.VendorId, 0x5751, new HidPanel(Lun11M3, 12, Lun11M3Boot, 3));
            StartApp();
            AndroidHost.AttachUsb(unit);
            Assert.True(AndroidHost.WaitFor(() => USBDeviceMonitor.GetInstance(main).IsDeviceConnected));

            // The monitor sees the unit, but the app's connected flag must stay false for the 5
            // seconds waited.
            Assert.True(AndroidHost.WaitFor(() => !(bool)Workspace("isDeviceConnected"), TimeSpan.FromSeconds(5)));
            AndroidHost.DetachUsb(unit);
            Assert.True(AndroidHost.WaitFor(() => !USBDeviceMonitor.GetInstance(main).IsDeviceConnected));
        }

        [Fact]
        public void ReadKey_TheKeyTouchedToThePanelsReaderFillsTheRow_AndIsSaved()
        {
            var panel = new HidPanel(Lun11M3, 12, Lun11M3Boot, 3);
            StartApp();
            Attach(panel);
            // Set after attach, so the key is what the reader returns when asked; 0xBEE appears on
            // the page as the hex text "BEE".
            panel.Key = 0xBEE;

            // The codes-and-keys dialog opens from the image carrying that background; its Read
            // key button queries the panel.
            AndroidHost.Tap(Shown<ImageView>(Page().View).First(i => i.BackgroundResource == Resource.Drawable.CodesAndKeys));
            AndroidHost.Tap(DialogViews<Button>().First(b => b.Text == Language.ReadKey));

            Assert.True(AndroidHost.WaitFor(() => DialogViews<EditText>()[0].Text == "BEE"));
            // Back closes the dialog, then the configuration is saved as keys.xlf in the user
            // configs folder.
            AndroidHost.Back();
            SaveAs("keys");
            using var file = System.IO.File.OpenRead(System.IO.Path.Combine(UserConfigs, "keys.xlf"));
            // Deserializes the file with the family's serializer and builds a view model from the
            // result, with null as the second constructor argument.
            var saved = (Lun11M3DeviceViewModel)Activator.CreateInstance(typeof(Lun11M3DeviceViewModel), PluginRules.Serializer(new Lun11M3DeviceViewModel()).Deserialize(file), null);
            Assert.Equal("BEE", Groups(saved)[0].Keys[0].ButtonKey);
        }

        [Fact]
        public void PcnLockedPanel_ShowsTheLockIconAndItsMessage()
        {
            StartApp();

            Attach(new HidPanel(Lun11M3, 12, Lun11M3Boot, 3, pcnLock: 187));

            Assert.Contains(Language.PcnLockedVoiceOff, AndroidHost.Toasts);
            var icon = main.FindViewById<ImageView>(Resource.Id.deviceStateIcon);
            Assert.Equal(ViewStates.Visible, icon.Visibility);
            AndroidHost.Tap(icon);
            Assert.Contains(Language.PcnLockedVoiceOff, DialogTexts());
        }

        #endregion

        /// <summary>
        /// Copies the groups page's groups into a list so tests can index them.
        /// </summary>
        private static List<GroupViewModel> Groups(Lun11M3DeviceViewModel device) => PluginRules.Page<GroupsViewModel>(device).Groups.ToList();

        /// <summary>The configuration in the panel's memory.</summary>
        private static Lun11M3DeviceViewModel Held(Panel panel)
        {
            var device = new Lun11M3DeviceViewModel();
            // A fresh view model supplies only the length of its single configuration.
            var length = device.Configurations().Single().Length;
            // Reads that many bytes from the panel at BaseAddress and loads them as the main
            // configuration.
            device.LoadFromConfigurationDto(new[] { new ConfigurationDto(panel.Read(Lun11M3DeviceViewModel.BaseAddress, length), Lun11M3DeviceViewModel.BaseAddress, TypeConfigEnum.MainConfig) });
            return device;
        }
    }
}
