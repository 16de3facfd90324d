using System.IO;
using System.Linq;
using Android.Host;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile;
using Languages;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 27C job (issue 13), driven from MainActivity: the default's pages, edits, a refused
    /// entry, and the file's trip.
    /// </summary>
    [Collection("AndroidHost")]
    public class Lun27CAppTests : AppDriver
    {
        [Fact]
        public void Default_EditedOnItsPages_SavedAndOpenedAgain()
        {
            Start();
            OpenDefault("Lun 27C");
            Assert.Equal(new[] { Language.Basic, Language.Password, Language.Zones, Language.Network, Language.OwnOutputs, Language.RemoteUpdate, Language.Additional },
                TreeTexts());

            Tap(Language.Basic);
            Select(Shown<Spinner>(Page().View)[0], "DSC");
            Tap(Language.OwnOutputs);
            Select(After<Spinner>("PM1"), "5");
            Tap(Language.ControlPanelOutputs);
            var outputs = DialogBoxes();
            Assert.Equal("10110111", string.Concat(outputs.Select(b => b.Enabled ? "1" : "0")));
            AndroidHost.Check(outputs[2], true);
            Tap("Close");
            Tap(Language.RemoteUpdate);
            var port = Fields(Page().View)[1];
            AndroidHost.Type(port, "5");
            Assert.Equal(Language.ValueMustBeInTheRange + " 10 - 99999", port.Error);

            SaveAs("site27");
            OpenDefault("Lun 27C");
            AndroidHost.TapMenu(Resource.Id.action_open_user_config);
            AndroidHost.AnswerPicker(Path.Combine(UserConfigs, "site27.xlf"));

            Tap(Language.Basic);
            Assert.Equal("DSC", Selected(Shown<Spinner>(Page().View)[0]));
            Tap(Language.OwnOutputs);
            Assert.Equal("5", Selected(After<Spinner>("PM1")));
            Tap(Language.ControlPanelOutputs);
            Assert.True(DialogBoxes()[2].Checked);
            Tap("Close");
            Tap(Language.RemoteUpdate);
            Assert.Equal("21", Fields(Page().View)[1].Text);
            Assert.Empty(AndroidHost.Errors);
        }

        #region Helpers

        private T After<T>(string label) where T : View =>
            Shown<View>(Page().View).SkipWhile(v => !(v is TextView t) || t.Text != label).OfType<T>().First();

        private static void Select(Spinner spinner, string item) => AndroidHost.Select(spinner, spinner.Choices.ToList().IndexOf(item));

        private static string Selected(Spinner spinner) => spinner.Choices[spinner.SelectedItemPosition];

        private static System.Collections.Generic.List<CheckBox> DialogBoxes() =>
            AndroidHost.OpenDialogs.SelectMany(d => Shown<CheckBox>(d.Window.DecorView)).ToList();

        #endregion
    }
}
