/*
 * Drives the Lun 29C job through the Android host. A protocol, an event type and a handshake value
 * in the Additionally dialog, and an address on the network page are set, with one entry refused.
 * The file is then saved and read back after reopening.
 */
using System.Linq;
using Android.Host;
using Android.Widget;
using Configurator.AndroidMobile;
using Languages;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 29C job, driven from MainActivity: the default's pages, edits, a refused
    /// entry, and the file's trip.
    /// </summary>
    [Collection("AndroidHost")]
    public class Lun29CAppTests : AppDriver
    {
        [Fact]
        public void Default_EditedOnItsPages_SavedAndOpenedAgain()
        {
            Start();
            OpenDefault("Lun 29C");
            Assert.Equal(new[] { Language.Basic, Language.Network, Language.OwnOutputs, Language.RemoteUpdate, Language.Additional }, TreeTexts());

            Tap(Language.Basic);
            Select(Shown<Spinner>(Page().View)[0], "Contact ID");
            Tap(Language.Additionally);
            Select(DialogViews<Spinner>().Last(), Language.Intrusion);
            var handshake = DialogViews<EditText>().First();
            AndroidHost.Type(handshake, "60");
            // 60 is over the 1 - 50 range; 20 is what must come back.
            Assert.Equal(Language.ValueMustBeInTheRange + " 1 - 50", handshake.Error);
            AndroidHost.Type(handshake, "20");
            Tap("Close");
            Tap(Language.Network);
            // The network page must be Lun29CGprsFragment, where field 0 is the address typed
            // next.
            Assert.IsType<Lun29CGprsFragment>(Page());
            AndroidHost.Type(Fields(Page().View)[0], "192.0.2.29");

            SaveAs("site29");
            OpenDefault("Lun 29C");
            // The default opened in between makes sure the values read come from the file.
            OpenSaved("site29.xlf");

            Tap(Language.Basic);
            Assert.Equal("Contact ID", Selected(Shown<Spinner>(Page().View)[0]));
            Tap(Language.Additionally);
            Assert.Equal(Language.Intrusion, Selected(DialogViews<Spinner>().Last()));
            Assert.Equal("20", DialogViews<EditText>().First().Text);
            Tap("Close");
            Tap(Language.Network);
            Assert.Equal("192.0.2.29", Fields(Page().View)[0].Text);
            Assert.Empty(AndroidHost.Errors);
        }
    }
}
