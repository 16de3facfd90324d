using System.Linq;
using Android.Host;
using Android.Views;
using Android.Widget;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// The Lun 11 mod5 job (issue 9), driven from MainActivity: its default configuration, every
    /// page, a change on two of them, a refused entry, and the saved file opened again.
    /// </summary>
    [Collection("AndroidHost")]
    public class Lun11Mod5JobTests : AppDriver
    {
        [Fact]
        public void Default_EveryPageOpens_TwoChangesComeBackFromTheSavedFile()
        {
            Start();
            OpenDefault("Lun 11 mod5/mod6");

            var device = (Lun11M5DeviceViewModel)Workspace("currentConfVM");
            Assert.Equal(device.Categories.Select(c => c.DisplayName), TreeTexts());
            OpenEveryPage();

            var entryDelay = FieldAfter(Open("Groups"), "1");
            Assert.Equal("30", entryDelay.Text);
            AndroidHost.Type(entryDelay, "400");
            Assert.Equal(Language.ValueMustBeInTheRange + " 0 - 300", entryDelay.Error);
            AndroidHost.Type(entryDelay, "45");

            var keys = Open("Keys and codes");
            AndroidHost.Type(Fields(keys)[1], "4321");
            // A later page, one group's keys, then all groups again: the first page, once.
            var spinners = Shown<Spinner>(keys);
            AndroidHost.Select(spinners[1], 1);
            Assert.True(AndroidHost.WaitFor(() => KeyNumbers(keys).FirstOrDefault() == "33"));
            AndroidHost.Select(spinners[0], 1);
            Loaded();
            AndroidHost.Select(spinners[0], 0);
            Loaded();
            Assert.Equal(Enumerable.Range(1, 32).Select(n => n.ToString()), KeyNumbers(keys));

            SaveAs("m5site");
            OpenDefault("Lun 11 mod5/mod6");
            Assert.Equal("30", FieldAfter(Open("Groups"), "1").Text);

            OpenSaved("m5site.xlf");

            Assert.Equal("m5site.xlf", Title());
            Assert.Equal("45", FieldAfter(Open("Groups"), "1").Text);
            Assert.Equal("4321", Fields(Open("Keys and codes"))[1].Text);
            Assert.Empty(AndroidHost.Errors);
        }

        #region Helpers

        private static System.Collections.Generic.List<string> KeyNumbers(View keys) =>
            Texts(keys).Where(t => int.TryParse(t, out _)).ToList();

        #endregion
    }
}
