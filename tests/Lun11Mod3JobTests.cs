using System.Linq;
using Android.Host;
using Android.Widget;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 11 mod3 job, driven from MainActivity: open the default, edit two pages,
    /// save, open the file again.
    /// </summary>
    [Collection("AndroidHost")]
    public class Lun11Mod3JobTests : AppDriver
    {
        [Fact]
        public void OpenDefault_EditGroupsAndReceiver_SaveAndOpen_TheChangesComeBack()
        {
            Start();
            OpenDefault("Lun 11 mod3/mod4");

            Assert.Equal(new Lun11M3DeviceViewModel().Categories.Select(c => c.DisplayName), TreeTexts());
            // The groups page builds its rows on a background task behind a loader.
            Assert.Empty(AndroidHost.OpenDialogs);
            var groups = Fields(Page().View);
            Assert.Equal(new[] { "30", "30", "", "" }, groups.Take(4).Select(f => f.Text));
            AndroidHost.Type(groups[0], "45");
            AndroidHost.Type(groups[1], "301");
            Assert.Equal(Language.ValueMustBeInTheRange + " 0 - 300", AndroidHost.Run(() => groups[1].Error));

            Tap("Wireless system");
            var receiver = Shown<Spinner>(Page().View)[0];
            Select(receiver, Language.WirelesReciver_Crow);

            SaveAs("site");
            OpenDefault("Lun 11 mod3/mod4");
            OpenSaved("site.xlf");

            Tap("Groups");
            Assert.Equal(new[] { "45", "30" }, Fields(Page().View).Take(2).Select(f => f.Text));
            Tap("Wireless system");
            Assert.Equal(Language.WirelesReciver_Crow, Selected(Shown<Spinner>(Page().View)[0]));
            Assert.Empty(AndroidHost.Errors);
        }
    }
}
