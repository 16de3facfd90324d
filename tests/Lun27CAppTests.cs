/*
 * Drives the Lun 27C job through the Android host. A protocol choice, a PM1 output value and a
 * control panel output box are edited and saved, and a port entry is refused. The reopened file
 * must hold the edits and the port's earlier value.
 */
using System.Linq;
using Android.Host;
using Android.Widget;
using Languages;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 27C job, driven from MainActivity: the default's pages, edits, a refused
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
            Select(After<Spinner>(Page().View, "PM1"), "5");
            // ControlPanelOutputs is not in the tree; here the tap opens a dialog of output boxes.
            Tap(Language.ControlPanelOutputs);
            var outputs = DialogViews<CheckBox>();
            // Enabled flags read as 1 or 0 in box order: boxes 1 and 4 are disabled, and box 2,
            // checked next, is enabled.
            Assert.Equal("10110111", string.Concat(outputs.Select(b => b.Enabled ? "1" : "0")));
            AndroidHost.Check(outputs[2], true);
            Tap("Close");
            Tap(Language.RemoteUpdate);
            var port = Fields(Page().View)[1];
            AndroidHost.Type(port, "5");
            // 5 is under the 10 - 99999 range and is not retyped.
            Assert.Equal(Language.ValueMustBeInTheRange + " 10 - 99999", port.Error);

            SaveAs("site27");
            OpenDefault("Lun 27C");
            OpenSaved("site27.xlf");

            Tap(Language.Basic);
            Assert.Equal("DSC", Selected(Shown<Spinner>(Page().View)[0]));
            Tap(Language.OwnOutputs);
            Assert.Equal("5", Selected(After<Spinner>(Page().View, "PM1")));
            Tap(Language.ControlPanelOutputs);
            Assert.True(DialogViews<CheckBox>()[2].Checked);
            Tap("Close");
            Tap(Language.RemoteUpdate);
            // The refused 5 never reached the model, so the port keeps 21.
            Assert.Equal("21", Fields(Page().View)[1].Text);
            Assert.Empty(AndroidHost.Errors);
        }
    }
}
