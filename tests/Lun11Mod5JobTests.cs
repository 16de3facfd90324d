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
    /// The Lun 11 mod5 job, driven from MainActivity: its default configuration, every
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

        [Fact]
        public void ArmingSchedule_ARefusedArmTime_LetsNoDisarmTimeEqualTheStoredArmTime()
        {
            Start();
            OpenDefault("Lun 11 mod5/mod6");
            var stage = PluginRules.Page<StageGroupsViewModel>((Lun11M5DeviceViewModel)Workspace("currentConfVM")).GroupsStage[0].GroupStage[0];
            var page = Open("Arming schedule");
            var times = Shown<TextView>(page).Where(t => t.Text.Length == 5 && t.Text[2] == ':').ToList();
            var (arm, disarm) = (stage.ArmTime, stage.DisTime);
            // The day's arm and disarm boxes open its times to edits.
            var boxes = Shown<CheckBox>(page);
            AndroidHost.Check(boxes[0], true);
            AndroidHost.Check(boxes[2], true);

            PickTime(times[0], disarm);
            Assert.Equal(Language.TimeDifferent, times[0].Error);
            PickTime(times[1], arm);

            Assert.Equal((arm, disarm), (stage.ArmTime, stage.DisTime));
            Assert.Equal(Language.TimeDifferent, times[1].Error);
        }

        #region Helpers

        private static void PickTime(TextView time, string hoursAndMinutes)
        {
            AndroidHost.Tap(time);
            var fields = DialogViews<EditText>();
            AndroidHost.Type(fields[0], hoursAndMinutes.Split(':')[0]);
            AndroidHost.Type(fields[1], hoursAndMinutes.Split(':')[1]);
            Tap("OK");
        }

        private static System.Collections.Generic.List<string> KeyNumbers(View keys) =>
            Texts(keys).Where(t => int.TryParse(t, out _)).ToList();

        #endregion
    }
}
