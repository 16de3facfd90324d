/*
 * Drives the Lun 25 and Lun 25 mod2 jobs through the Android host, started at BuildVersionCodes.Q.
 * Each test checks the default's tree, then edits fields, spinners, a dialog and radio-selected
 * sections before saving and reopening the file. Between saving and opening, the default is opened
 * again, so what is read back comes from the file. One test puts a Linds group outside the offered
 * choices straight into the configuration, and checks that showing the page does not overwrite it.
 */
using System.Linq;
using Android.Host;
using Android.OS;
using Android.Widget;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun25.Model;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 25 and Lun 25 mod2 jobs, driven from MainActivity: open the
    /// default configuration, edit its pages (a refused entry included), save it, open it again.
    /// </summary>
    [Collection("AndroidHost")]
    public class Lun25JobTests : AppDriver
    {
        [Fact]
        public void Lun25_EditedPagesComeBackFromTheSavedFile()
        {
            Start(BuildVersionCodes.Q);
            OpenDefault("Lun 25");
            Assert.Equal(new[] { "Groups", Language.Zones, "Wireless system", "Linds", "GPRS", Language.FireDetection,
                                 Language.ControlPanelOutputs, Language.RemoteUpdate, Language.Additional }, TreeTexts());

            Tap("Groups");
            var entryDelay = Fields(Page().View)[0];
            Assert.Equal("30", entryDelay.Text);
            AndroidHost.Type(entryDelay, "301");
            // 301 is one over the 0 - 300 range; 45 is what must come back.
            Assert.Equal(Language.ValueMustBeInTheRange + " 0 - 300", entryDelay.Error);
            AndroidHost.Type(entryDelay, "45");
            // Group 1's options dialog (its third button).
            AndroidHost.Tap(Shown<ImageView>(Page().View)[2]);
            // This checks box 1 of the dialog's three.
            AndroidHost.Check(DialogViews<CheckBox>()[1], true);
            Tap("Close");
            Tap(Language.Zones);
            // Zone 2's type (each zone has a type and a line spinner).
            var zoneType = Shown<Spinner>(Page().View)[2];
            // Zone 1 uses spinners 0 and 1, so zone 2's type is spinner 2.
            Select(zoneType, Language.Instant);

            SaveAs("lun25site");
            OpenDefault("Lun 25");
            // The default is opened first, so the values checked below come from the file.
            OpenSaved("lun25site.xlf");

            Tap("Groups");
            Assert.Equal("45", Fields(Page().View)[0].Text);
            AndroidHost.Tap(Shown<ImageView>(Page().View)[2]);
            // Only box 1, checked before saving, is on.
            Assert.Equal(new[] { false, true, false }, DialogViews<CheckBox>().Select(c => c.Checked));
            Tap("Close");
            Tap(Language.Zones);
            Assert.Equal(Language.Instant, Selected(Shown<Spinner>(Page().View)[2]));
            Assert.Empty(AndroidHost.Errors);
        }

        [Fact]
        public void Lun25_ALindsGroupThatIsNotListed_StaysUntilTheInstallerChoosesOne()
        {
            Start(BuildVersionCodes.Q);
            OpenDefault("Lun 25");
            var lind = ((Lun25Configuration)((ConfigurationViewModel)Workspace("currentConfVM")).Configuration).LindBus.Linds[0];
            // 0 is not among the spinner's choices, 1 and 2.
            lind.Group = 0;

            Tap("Linds");
            // The group spinner is the one whose choices are exactly 1 and 2.
            var group = Shown<Spinner>(Page().View).First(s => s.Choices.SequenceEqual(new[] { "1", "2" }));
            AndroidHost.WaitIdle();
            // Once the host is idle the model still holds 0, so showing the spinner with an
            // offered choice does not write that choice back.
            Assert.Equal(0, lind.Group);
            Select(group, "2");

            // Only a choice made on the spinner changes the model.
            Assert.Equal(2, lind.Group);
        }

        [Fact]
        public void Lun25Mod2_EditedPagesComeBackFromTheSavedFile()
        {
            Start(BuildVersionCodes.Q);
            OpenDefault("Lun 25 mod2");
            Assert.Equal(new[] { "Groups", "Keys and passwords", Language.Zones, "Wireless system", "Wireless sirens", "Wireless outputs",
                                 "Linds", "GPRS", "Voice", "Wi-Fi", Language.FireDetection, Language.ControlPanelOutputs,
                                 Language.RemoteUpdate, Language.Additional }, TreeTexts());

            Tap(Language.ControlPanelOutputs);
            var type = Shown<Spinner>(Page().View)[0];
            Select(type, Language.GroupsArmed);
            // The Additional radio shows the output's additional settings, where field 0 is the
            // exit delay.
            AndroidHost.Tap(Shown<RadioButton>(Page().View).Single(r => r.Text == Language.Additional));
            var exitDelay = Fields(Page().View)[0];
            AndroidHost.Type(exitDelay, "601");
            // 601 is one over this field's 0 - 600 range.
            Assert.Equal(Language.ValueMustBeInTheRange + " 0 - 600", exitDelay.Error);
            AndroidHost.Type(exitDelay, "120");
            // The page's operator list shows the first operator; Use fills in its servers.
            Tap("Wi-Fi");
            Tap(Language.Use);

            SaveAs("lun25m2site");
            OpenDefault("Lun 25 mod2");
            OpenSaved("lun25m2site.xlf");

            Tap(Language.ControlPanelOutputs);
            Assert.Equal(Language.GroupsArmed, Selected(Shown<Spinner>(Page().View)[0]));
            AndroidHost.Tap(Shown<RadioButton>(Page().View).Single(r => r.Text == Language.Additional));
            Assert.Equal("120", Fields(Page().View)[0].Text);
            Tap("Wi-Fi");
            // The first IP that Use filled in comes back from the file.
            Assert.Equal("192.0.2.20", FieldAfter(Page().View, Language.FirstIP).Text);
            Assert.Empty(AndroidHost.Errors);
        }
    }
}
