/*
 * Drives MainActivity through the simulated Android host and checks what a user would see: the
 * title, menu items, whether the configuration layout is shown, dialog texts, toasts, recorded
 * intents and files under the simulated phone folder. AppDriver supplies the start and navigation
 * helpers and the phone and main fields, and most tests start by opening the bundled default
 * configuration. Server and SetServer read and write the first field of the Remote update page, so
 * a save and open round trip can be seen in one value. The tests belong to the AndroidHost
 * collection, which xUnit never runs in parallel with other tests in that collection.
 */
using System.IO;
using System.Linq;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile;
using Languages;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The app's jobs, each driven from MainActivity through the Android host as a user
    /// would, then the rules they rest on.
    /// </summary>
    [Collection("AndroidHost")]
    public class AppTests : AppDriver
    {
        // The bundled default configuration the tests open, as the file list names it, and its file.
        private const string DefaultName = "Lun 25 mod2";
        /// <summary>
        /// The title the app shows once the default configuration is opened or restored.
        /// </summary>
        private const string DefaultFile = "Lun25M2Default.xlf";

        #region Jobs

        [Fact]
        public void Start_ShowsTitleMenuNoWorkspaceAndTheMissingFirmwareWarning()
        {
            // closeWarning: false leaves the missing-firmware dialog open so that DialogTexts can
            // read it below.
            Start(closeWarning: false);

            Assert.Equal(Language.Configurator + " v1.0", Title());
            Assert.True(main.OptionsMenu.FindItem(Resource.Id.action_create).IsVisible);
            // With no configuration open, create is offered and read is hidden.
            Assert.False(main.OptionsMenu.FindItem(Resource.Id.action_read).IsVisible);
            Assert.Equal(ViewStates.Gone, main.FindViewById(Resource.Id.configLayout).Visibility);
            Assert.Null(Workspace("currentConfVM"));
            var warning = DialogTexts();
            // No firmware file is installed here, so the warning names both Lun25M2 and LunTK.
            Assert.Contains(warning, t => t.StartsWith(Language.NoFirmwareFiles) && t.Contains("Lun25M2") && t.Contains("LunTK"));
        }

        [Fact]
        public void OpenDefault_LoadsThePluginFromTheDevicesFolder_ShowsTheTreeAndFirstPage_AnotherCategoryOpensItsPage()
        {
            Start();

            OpenDefault();

            // The plug-in is loaded from the Devices folder as the types the pages use.
            var devices = Path.Combine(phone, "files", "ConfiguratorLun11", "Devices");
            // The plug-in assembly has to be in the app's Devices folder, and the workspace has to
            // be the plug-in's own view-model type, not just any view model.
            Assert.Contains("NorbeRexLun25Mod2ViewModel.dll", Directory.GetFiles(devices).Select(Path.GetFileName));
            Assert.IsType<NorbeRex.Lun25Mod2.ViewModel.Lun25M2DeviceViewModel>(Workspace("currentConfVM"));
            Assert.Equal(DefaultFile, Title());
            Assert.Equal(ViewStates.Visible, main.FindViewById(Resource.Id.configLayout).Visibility);
            var nodes = TreeTexts();
            Assert.Contains(Language.RemoteUpdate, nodes);
            // Opening a configuration also opens the page of the first tree node.
            Assert.Equal(nodes[0], Page().Arguments.GetString("category_name"));

            Tap(Language.RemoteUpdate);

            Assert.Equal(Language.RemoteUpdate, Page().Arguments.GetString("category_name"));
            Assert.Contains(Language.ServerUpdateIp, Texts(Page().View));
            Assert.NotEmpty(Fields(Page().View));
        }

        [Fact]
        public void SaveAndOpen_Api29_ThroughTheAppsFileList()
        {
            // Q is API level 29; at that level the save and the open use the app's own file list.
            Start(BuildVersionCodes.Q);
            OpenDefault();
            SetServer("192.0.2.29");
            SaveAs("site29");
            // Reopening the default before opening the saved file means the server asserted
            // afterwards can only have come from site29.xlf.
            OpenDefault();
            Assert.NotEqual("192.0.2.29", Server());

            OpenSaved("site29.xlf");

            Assert.Equal("site29.xlf", Title());
            Assert.Equal("192.0.2.29", Server());
        }

        [Fact]
        public void SaveAndOpen_Api30_ThroughTheDocumentPicker_AndANonConfigurationChangesNothing()
        {
            Start();
            OpenDefault();
            SetServer("192.0.2.30");
            SaveAs("site30");
            OpenDefault();

            OpenSaved("site30.xlf");

            Assert.Equal("site30.xlf", Title());
            Assert.Equal("192.0.2.30", Server());

            // Keeps the open workspace object, so that Assert.Same can prove that a file that is
            // not a configuration leaves the same instance in place, not just an equal one.
            var opened = Workspace("currentConfVM");
            var broken = Path.Combine(phone, "broken.xlf");
            File.WriteAllText(broken, "<NotAConfiguration/>");
            AndroidHost.TapMenu(Resource.Id.action_open);
            AndroidHost.TapMenu(Resource.Id.action_open_user_config);
            AndroidHost.AnswerPicker(broken);

            // The title and server value must also stay as they were after the failed open.
            Assert.Same(opened, Workspace("currentConfVM"));
            Assert.Equal("site30.xlf", Title());
            Assert.Equal("192.0.2.30", Server());
        }

        [Fact]
        public void Share_Api30WithoutExternalStorage_SendsTheSavedFile()
        {
            // A plain file stands where a folder would be, so the storage path given below lies
            // under a file and no folder can be created there; the app then has no external
            // storage.
            var noStorage = Path.Combine(phone, "no-storage");
            File.WriteAllText(noStorage, "");
            Start(storage: Path.Combine(noStorage, "storage"));
            OpenDefault();

            SaveAs("shared");

            var file = Path.Combine(phone, "files", "ConfiguratorLun11", "shared.xlf");
            Assert.True(File.Exists(file));
            // The share has to go out as a SEND intent that names the file saved in the app's own
            // files folder.
            Assert.Contains(AndroidHost.Records, r => r.Kind == "Intent" && r.Text.StartsWith("android.intent.action.SEND ") && r.Text.Contains("/shared.xlf"));
        }

        [Fact]
        public void ResetToDefault_AfterTheConfirmDialog()
        {
            Start();
            OpenDefault();
            var defaultServer = Server();
            SetServer("192.0.2.1");

            AndroidHost.TapMenu(Resource.Id.action_set_default_config);
            Assert.Contains(main.Resources.GetString(Resource.String.reset_config_dialog_message), DialogTexts());
            // Cancel must leave the changed server value in place.
            Tap("Cancel");
            Assert.Equal("192.0.2.1", Server());

            AndroidHost.TapMenu(Resource.Id.action_set_default_config);
            Tap("OK");

            // Only OK restores the default file as the title, along with the default server value.
            Assert.Equal(DefaultFile, Title());
            Assert.Equal(defaultServer, Server());
        }

        [Fact]
        public void Operators_ShowOpenChangeSaveAndImport()
        {
            Start();

            AndroidHost.TapMenu(Resource.Id.action_show_operators);

            // These are the operators the app shows before any edit or import.
            Assert.Equal(new[] { "Example Operator A", "Example Operator B", "Example Operator C" }, TreeTexts());
            Assert.IsType<OperatorsFragment>(Page());
            Tap("Example Operator B");
            var apn = FieldAfter(Page().View, "APN");
            // The APN field of the operator that was tapped.
            Assert.Equal("vpn.example.net", apn.Text);

            AndroidHost.Type(apn, "apn.example.org");
            Tap(main.GetString(Resource.String.operators_save));

            Assert.Contains(main.GetString(Resource.String.operators_saved), AndroidHost.Toasts);
            var saved = Path.Combine(phone, "files", "ConfiguratorLun11", "Operators.xml");
            // The save writes the edited APN into Operators.xml in the app's files folder.
            Assert.Contains("<APN>apn.example.org</APN>", File.ReadAllText(saved));

            var imported = Path.Combine(phone, "imported.xml");
            File.WriteAllText(imported, "<ArrayOfOperatorViewModel><OperatorViewModel><Name>Imported Operator</Name><APN>imported.example</APN></OperatorViewModel></ArrayOfOperatorViewModel>");
            Tap(main.GetString(Resource.String.operators_import));
            AndroidHost.AnswerPicker(imported);

            // An import replaces the list rather than adding to it, and is also written to
            // Operators.xml.
            Assert.Equal(new[] { "Imported Operator" }, TreeTexts());
            Assert.Contains("Imported Operator", File.ReadAllText(saved));

            Tap(main.GetString(Resource.String.operators_close));
            // Closing the operators hides the configuration layout.
            Assert.Equal(ViewStates.Gone, main.FindViewById(Resource.Id.configLayout).Visibility);
        }

        [Fact]
        public void Settings_TheAppFollowsTheChangedSettings()
        {
            Start();

            AndroidHost.TapMenu(Resource.Id.action_menu_settings);
            // Unchecks the settings dialog's only checkbox and picks text size 16, then applies
            // both with OK.
            AndroidHost.Check(AndroidHost.Find<CheckBox>(), false);
            Select(AndroidHost.Find<Spinner>(), "16");
            Tap("OK");
            AndroidHost.TapMenu(Resource.Id.action_show_operators);

            // The new text size reaches the rows of a tree built after the change.
            Assert.Equal(16, AndroidHost.FindByText("Example Operator A").TextSize);

            AndroidHost.TapMenu(Resource.Id.action_menu_exit);
            // resetHost: false keeps the simulated phone and its saved settings, and closeWarning:
            // false leaves any warning open, so the empty dialog list shows that the changed
            // settings outlast the restart.
            Start(resetHost: false, closeWarning: false);

            Assert.Empty(DialogTexts());
        }

        [Fact]
        public void Exit_EndsTheApp()
        {
            Start();

            AndroidHost.TapMenu(Resource.Id.action_menu_exit);

            Assert.True(AndroidHost.ProcessKilled);
            // Exiting kills the process and leaves no current activity.
            Assert.Null(AndroidHost.CurrentActivity);
        }

        #endregion

        #region Rules

        [Fact]
        public void Operators_ImportOnApi29_IsTheListTheAppLoads()
        {
            Start(BuildVersionCodes.Q);
            AndroidHost.TapMenu(Resource.Id.action_show_operators);
            var imported = Path.Combine(phone, "imported.xml");
            File.WriteAllText(imported, "<ArrayOfOperatorViewModel><OperatorViewModel><Name>Imported Operator</Name></OperatorViewModel></ArrayOfOperatorViewModel>");

            Tap(main.GetString(Resource.String.operators_import));
            AndroidHost.AnswerPicker(imported);

            // The imported list is the one shown after the import at API 29 (Q), matching the list
            // shown when the import is done at the default level.
            Assert.Equal(new[] { "Imported Operator" }, TreeTexts());
        }

        /// <summary>
        /// Each row gives the files put into DevicesLfu and whether Lun25M2 and LunTK must still be
        /// listed: the first row's names count as firmware for both models, the second row's names
        /// for neither.
        /// </summary>
        [Theory]
        [InlineData(new[] { "Lun25M2_1.lfu", "LunTKUpdate_2.bin" }, false, false)]
        [InlineData(new[] { "Lun25M2.bin", "LunTK_2.txt" }, true, true)]
        public void FirmwareWarning_ListsTheModelsWithoutAFirmwareFile(string[] firmware, bool lun25M2Listed, bool lunTKListed)
        {
            // Installs the app before its DevicesLfu folder is created and filled.
            Install();
            var lfu = Directory.CreateDirectory(Path.Combine(phone, "app", "Assets", "DevicesLfu")).FullName;
            foreach (var name in firmware)
                File.WriteAllText(Path.Combine(lfu, name), "");

            Start(closeWarning: false);

            var warning = Assert.Single(DialogTexts(), t => t.StartsWith(Language.NoFirmwareFiles));
            // The warning is split into trimmed lines, so a model counts only when a whole line
            // equals its name.
            var listed = warning.Split('\n').Select(l => l.Trim()).ToList();
            Assert.Equal(lun25M2Listed, listed.Contains("Lun25M2"));
            Assert.Equal(lunTKListed, listed.Contains("LunTK"));
            // Neither row gives Lun27C a file, so it is always listed.
            Assert.Contains("Lun27C", listed);
        }

        [Fact]
        public void ReloadedTree_SelectsTheCategoryOpenedBefore()
        {
            Start();
            OpenDefault();
            Tap(Language.RemoteUpdate);

            // The document picker covers the app; back in it, the workspace is shown again.
            AndroidHost.TapMenu(Resource.Id.action_open);
            AndroidHost.TapMenu(Resource.Id.action_open_user_config);
            // Cancelling the picker returns to the app, which rebuilds the workspace; the assert
            // below checks that the page of the category opened before is shown again.
            AndroidHost.CancelPicker();

            Assert.Equal(Language.RemoteUpdate, Page().Arguments.GetString("category_name"));
        }

        [Fact]
        public void SaveName_AnEmptyNameSavesNothing()
        {
            Start(BuildVersionCodes.Q);
            OpenDefault();

            AndroidHost.TapMenu(Resource.Id.action_save);

            AndroidHost.TapMenu(Resource.Id.action_save_config_to_disk);
            // OK is pressed with the name field left empty.
            Tap("OK");

            // The name dialog stays open, and no file reaches the user configuration folder.
            Assert.Contains("File name", DialogTexts());
            Assert.Empty(Directory.GetFiles(UserConfigs));
        }

        [Fact]
        public void SaveName_ANameThatCantBeAFileNameIsRefusedInTheField()
        {
            Start(BuildVersionCodes.Q);
            OpenDefault();

            // A name with path separators is refused: the field shows the invalid-characters error
            // and nothing is written.
            SaveAs("../bad/name");

            Assert.Equal(Language.InvalidCharacters, AndroidHost.Find<EditText>(e => e.Id == Resource.Id.set_name_text).Error);
            Assert.Empty(Directory.GetFiles(UserConfigs));
        }

        #endregion

        #region Helpers

        private void OpenDefault() => OpenDefault(DefaultName);

        /// <summary>The update server on the Remote update page.</summary>
        private string Server()
        {
            // Opens the Remote update page every time, so calling this also changes the current
            // page.
            Tap(Language.RemoteUpdate);
            return Fields(Page().View)[0].Text;
        }

        private void SetServer(string server)
        {
            Tap(Language.RemoteUpdate);
            // Types into the first field of the Remote update page, the same field that Server
            // reads.
            AndroidHost.Type(Fields(Page().View)[0], server);
        }

        #endregion
    }
}
