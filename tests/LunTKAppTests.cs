/*
 * Drives the Lun TK job through the Android host. The Internet mode, sleep mode and two numbers on
 * the additional page are set, and one entry is refused. The reopened file must hold the edits.
 */
using System.Linq;
using Android.Host;
using Android.Widget;
using Languages;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun TK job, driven from MainActivity: the default's pages, edits, a refused
    /// entry, and the file's trip.
    /// </summary>
    [Collection("AndroidHost")]
    public class LunTKAppTests : AppDriver
    {
        [Fact]
        public void Default_EditedOnItsPages_SavedAndOpenedAgain()
        {
            Start();
            OpenDefault("Lun TK");
            Assert.Equal(new[] { Language.Network, Language.RemoteUpdate, Language.Additional }, TreeTexts());

            Tap(Language.Network);
            AndroidHost.Check(Shown<RadioButton>(Page().View).Single(r => r.Text == "Internet"), true);
            Tap(Language.Additional);
            AndroidHost.Check(Shown<CheckBox>(Page().View).Single(c => c.Text == Language.SleepMode), true);
            var cid = Fields(Page().View)[1];
            // Field 1 shows 120 by default.
            Assert.Equal("120", cid.Text);
            AndroidHost.Type(cid, "99");
            // 99 is under the 100 - 999 range and is not retyped, so 120 stays and is what the
            // file keeps.
            Assert.Equal(Language.ValueMustBeInTheRange + " 100 - 999", cid.Error);
            AndroidHost.Type(Fields(Page().View)[3], "130");

            SaveAs("sitetk");
            OpenDefault("Lun TK");
            OpenSaved("sitetk.xlf");

            Tap(Language.Network);
            Assert.True(Shown<RadioButton>(Page().View).Single(r => r.Text == "Internet").Checked);
            Tap(Language.Additional);
            Assert.True(Shown<CheckBox>(Page().View).Single(c => c.Text == Language.SleepMode).Checked);
            // Fields 1 and 3 must show the untouched 120 after the refusal and the 130 typed.
            Assert.Equal(new[] { "120", "130" }, new[] { 1, 3 }.Select(i => Fields(Page().View)[i].Text));
            Assert.Empty(AndroidHost.Errors);
        }
    }
}
