/*
 * Drives the Lun 11 mod8 job through the Android host. Edits on the additional and wireless pages,
 * with two refused entries, are saved. The default is reopened to show it unchanged, and the saved
 * file is opened to find the edits again.
 */
using System.Linq;
using Android.Host;
using Android.Widget;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 11 mod8 job, driven from MainActivity: its default configuration, every
    /// page, a change on two of them, refused entries, and the saved file opened again.
    /// </summary>
    [Collection("AndroidHost")]
    public class Lun11Mod8JobTests : AppDriver
    {
        [Fact]
        public void Default_EveryPageOpens_TwoChangesComeBackFromTheSavedFile()
        {
            Start();
            OpenDefault("Lun 11 mod8");

            var device = (Lun11M8DeviceViewModel)Workspace("currentConfVM");
            Assert.Equal(device.Categories.Select(c => c.DisplayName), TreeTexts());
            OpenEveryPage();

            var secretKey = FieldAfter(Open(Language.Additional), Language.KeySecret);
            AndroidHost.Type(secretKey, "ABC");
            // The secret key needs 16 characters, so ABC is refused and the 16-character key typed
            // next is kept.
            Assert.Equal(string.Format(Language.NumberOfCharactersMustBe, 16), secretKey.Error);
            AndroidHost.Type(secretKey, "0123456789ABCDEF");

            var receiver = Shown<Spinner>(Open("Wireless system"))[0];
            Select(receiver, Language.WirelesReciver_Crow);
            var zones = Open("Wireless zones");
            var count = Shown<Spinner>(zones)[0];
            Select(count, "2");
            Loaded();
            // Per zone: group, identifier, description.
            var identifiers = Fields(zones).Where((f, i) => i % 3 == 1).ToList();
            Assert.Equal(2, identifiers.Count);
            AndroidHost.Type(identifiers[0], "1234567");
            AndroidHost.Type(identifiers[1], "1234567");
            // A repeated identifier is refused, so the second zone's identifier stays empty, as
            // the reopened file shows.
            Assert.Equal(Language.DevIdExists, identifiers[1].Error);

            SaveAs("m8site");
            OpenDefault("Lun 11 mod8");
            // The default's key is empty, so the key read after opening the file comes from the
            // file.
            Assert.Empty(FieldAfter(Open(Language.Additional), Language.KeySecret).Text);

            OpenSaved("m8site.xlf");

            Assert.Equal("m8site.xlf", Title());
            Assert.Equal("0123456789ABCDEF", FieldAfter(Open(Language.Additional), Language.KeySecret).Text);
            zones = Open("Wireless zones");
            // The receiver chosen on its own page is kept by the file and named on the zones page.
            Assert.Contains(Language.WirelesReciver_Crow, Texts(zones));
            Assert.Equal(new[] { "1234567", "" }, Fields(zones).Where((f, i) => i % 3 == 1).Select(f => f.Text));
            Assert.Empty(AndroidHost.Errors);
        }
    }
}
