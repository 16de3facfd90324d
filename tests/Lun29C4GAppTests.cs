using System.Linq;
using Android.Host;
using Android.Widget;
using Languages;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 29C-4G job, driven from MainActivity: the default's pages, edits, a
    /// refused entry, and the file's trip.
    /// </summary>
    [Collection("AndroidHost")]
    public class Lun29C4GAppTests : AppDriver
    {
        [Fact]
        public void Default_EditedOnItsPages_SavedAndOpenedAgain()
        {
            Start();
            OpenDefault("Lun 29C-4G");
            Assert.Equal(new[] { Language.CCP, Language.Password, Language.Network, Language.RemoteUpdate, Language.SmsText, Language.Additional }, TreeTexts());

            Tap(Language.Password);
            AndroidHost.Type(Fields(Page().View)[1], "4321");
            var text = SmsTexts()[0];
            Assert.Equal("Armed", text.Text);
            AndroidHost.Type(text, "");
            Assert.Equal(Language.FieldCannotBeEmpty, text.Error);
            AndroidHost.Type(text, "Armed now");
            AndroidHost.Type(SmsTexts()[1], "");

            SaveAs("site4g");
            OpenDefault("Lun 29C-4G");
            OpenSaved("site4g.xlf");

            Tap(Language.Password);
            Assert.Equal("4321", Fields(Page().View)[1].Text);
            Assert.Equal(new[] { "Armed now", "Disarmed" }, SmsTexts().Take(2).Select(f => f.Text));
            Assert.Empty(AndroidHost.Errors);
        }

        #region Helpers

        /// <summary>The SMS text page's fields, which it fills from a worker thread.</summary>
        private System.Collections.Generic.List<EditText> SmsTexts()
        {
            Tap(Language.SmsText);
            return PageFields();
        }

        #endregion
    }
}
