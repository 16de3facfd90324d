/*
 * Builds the settings screen for a DozorCameraViewModel and binds each control both ways: controls
 * start from the model's current values, and their handlers write user changes back into the
 * model. OnResume fetches the model and triggers a one-time build through LoadDataFromModel. That
 * build adds the enable checkbox, the resolution and memory-frame spinners, and the photo timer
 * and photo count edits, then hands the alarm section to CreateAlarmInZonesUI before calling the
 * base implementation. The memory-frame spinner and the photo count edit share the photoAmount
 * view, so changing the frame count re-checks the count already typed.
 */
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using System.Linq;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Interfaces;
using Android.Views.InputMethods;
using Android.Content;
using Android.Graphics.Drawables;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Relies on BaseFragment for currentViewModel, ul and the base LoadDataFromModel; the model
    /// field stays null until OnResume casts it.
    /// </summary>
    public class Lun11m5DozorCameraFragment : BaseFragment
    {
        /// <summary>
        /// Set on the first resume; it is null when currentViewModel is not a DozorCameraViewModel,
        /// and then no controls are built.
        /// </summary>
        private DozorCameraViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" argument defaults to true when absent, so only the first resume gets
            // past this check. It is then set to false, and later resumes return here without
            // appending the controls a second time.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            try
            {
                // The as cast yields null for any other view model type, and the null check below
                // then skips both Update and the build.
                model = currentViewModel as DozorCameraViewModel;
                ul.Tag = "Lun11m5DozorCameraFragment";
                if (model != null)
                {
                    // Update is called before the build, so every initial control value is read
                    // after it has run.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception e)
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            // The checkbox starts at model.Enabled and writes each toggle back; it accepts input
            // only while model.CrowDisable is true, as set just below.
            var cbEnable = UIHelper.CreateCheckbox(MainActivity.Context, Language.Enable,
                                                    model.Enabled,
                                                    new EventHandler<CompoundButton.CheckedChangeEventArgs>(
                                                        (sender, e) =>
                                                        {
                                                            model.Enabled = e.IsChecked;
                                                        }), false);
            cbEnable.Enabled = model.CrowDisable;
            cbEnable.SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            ul.AddView(cbEnable);

            // Declared before the memory-frame spinner so that spinner's handler can capture it.
            // It stays null until the photo count edit is created further down and returned
            // through out, and the handler's null check covers any event fired before that.
            View photoAmount = null;

            //1
            var spinnerAdapterResolution = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.Types);
            View spinnerResolution;
            var rowResolution = UIHelper.CreateRow(MainActivity.Context, 2);
            rowResolution.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Permission, 1));
            // The spinner starts at the index of model.Resolution within model.Types. The handler
            // writes only when the reported position differs from that index, so an event for the
            // current item leaves the model untouched. For Types [a, b, c] with Resolution b, the
            // start index is 1, and picking position 2 sets Resolution to c. If Resolution is not
            // in Types, IndexOf gives -1 and any reported position is written.
            rowResolution.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, spinnerAdapterResolution,
                                                            model.Types.IndexOf(model.Resolution),
                                                            new EventHandler<AdapterView.ItemSelectedEventArgs>(
                                                                (sender, e) =>
                                                                {
                                                                    if (e.Position != model.Types.IndexOf(model.Resolution))
                                                                    {
                                                                        model.Resolution = model.Types[e.Position];
                                                                    }
                                                                }),
                                                           out spinnerResolution));
            // Width is set in pixels on the spinner's layout params, giving it a fixed 350 px
            // width.
            var layoutParamsEC = spinnerResolution.LayoutParameters;
            layoutParamsEC.Width = 350;

            ul.AddView(rowResolution);

            //2
            var spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.CameraMemoryStorageList);
            View spinnerCameraMemoryStorage;
            var row2 = UIHelper.CreateRow(MainActivity.Context, 2);
            row2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberFramesInMemory, 1));
            // Uses the same change test as the resolution spinner, against
            // CameraMemoryStorageList. After storing a new frame count, it re-runs
            // CheckNumberOfPicturesMemoryFrames on the photo count edit, so a count typed earlier
            // is checked again against the new CameraMemoryStorage.
            row2.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, spinnerAdapter,
                                                   model.CameraMemoryStorageList.IndexOf(model.CameraMemoryStorage),
                                                            new EventHandler<AdapterView.ItemSelectedEventArgs>(
                                                                (sender, e) =>
                                                                {
                                                                    if (e.Position != model.CameraMemoryStorageList.IndexOf(model.CameraMemoryStorage))
                                                                    {
                                                                        model.CameraMemoryStorage = model.CameraMemoryStorageList[e.Position];
                                                                        if(photoAmount != null)
                                                                        {
                                                                            ValidateHelper.CheckNumberOfPicturesMemoryFrames(photoAmount as EditText, model.CameraMemoryStorage);
                                                                        }
                                                                    }
                                                                }),
                                                out spinnerCameraMemoryStorage));
            // layoutParamsEC is reused for the second spinner's params, so both spinners end up
            // 350 px wide.
            layoutParamsEC = spinnerCameraMemoryStorage.LayoutParameters;
            layoutParamsEC.Width = 350;
            ul.AddView(row2);
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            //3
            var row3 = UIHelper.CreateRow(MainActivity.Context, 2);
            // These two labels sit above the two edits of the next row: the first over the timer
            // edit, the second over the photo count edit.
            row3.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PictureRate, 1));
            row3.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfPictures, 1));
            ul.AddView(row3);

            //4
            var row4 = UIHelper.CreateRow(MainActivity.Context, 2);
            // TimerDoPhoto is written only when ValidateInterval accepts the text for 1 to 255 and
            // StrToByteConvertValidate also accepts it. Because && stops at the first failed
            // check, rejected text leaves the previous value in place. The text is converted with
            // StringToByte, and 255 is the largest byte value.
            row4.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TimerDoPhoto.ToString(),
                          1, InputTypes.ClassNumber, 0,
                          new EventHandler<TextChangedEventArgs>((sender, e) =>
                          {
                              if (ValidateHelper.ValidateInterval(sender as View, 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                              {
                                  model.TimerDoPhoto = ConvertorHelper.StringToByte(e.Text.ToString());
                              }
                          })));

            int numberPhotoAmount;

            // Parses the last entry of CameraMemoryStorageList and falls back to 0 when it is not
            // an integer; Last throws InvalidOperationException on an empty list.
            if (!int.TryParse(model.CameraMemoryStorageList.Last(), out numberPhotoAmount))
            {
                numberPhotoAmount = 0;
            }
            // PhotoAmount is kept as a string. Each text change is checked against the current
            // CameraMemoryStorage and stored only when CheckNumberOfPicturesMemoryFrames returns
            // true. The created edit is handed out through photoAmount, which lets the
            // memory-frame spinner re-check it later.
            row4.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PhotoAmount,
                          1, InputTypes.ClassNumber, 2,
                          new EventHandler<TextChangedEventArgs>((sender, e) =>
                          {
                              if(ValidateHelper.CheckNumberOfPicturesMemoryFrames(sender as EditText,model.CameraMemoryStorage))
                              {
                                  model.PhotoAmount = e.Text.ToString();
                              }
                          }), out photoAmount));

            ul.AddView(row4);
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            // The alarm and group section is appended after the separator, and the base
            // LoadDataFromModel runs last, once all of this screen's rows are in place.
            CreateAlarmInZonesUI();
            base.LoadDataFromModel();          
        }

        /// <summary>
        /// Builds two rows and then the groups table: a zone alarm checkbox with four zone
        /// spinners, followed by four group checkboxes. The first row is created with 10, which
        /// matches its cells: 2 for the checkbox plus 4 × (1 + 1) for the label and spinner pairs.
        /// </summary>
        private void CreateAlarmInZonesUI()
        {
            var row5 = UIHelper.CreateRow(MainActivity.Context, 10);
            row5.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.AlarmInZones, model.ZoneAlarm, 2,
                                                new EventHandler<CompoundButton.CheckedChangeEventArgs>(
                                                    (sender, e) =>
                                                    {
                                                        model.ZoneAlarm = e.IsChecked;
                                                    })));
            // One adapter over model.ZonesNumbers serves all four spinners. Each spinner starts at
            // the index of its own ZoneN value, writes only that property, and uses the same
            // change test as the spinners above.
            var spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.ZonesNumbers);

            row5.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            row5.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, spinnerAdapter,
                                                    model.ZonesNumbers.IndexOf(model.Zone1),
                                                    new EventHandler<AdapterView.ItemSelectedEventArgs>(
                                                        (sender, e) =>
                                                        {
                                                            if (e.Position != model.ZonesNumbers.IndexOf(model.Zone1))
                                                            {
                                                                model.Zone1 = model.ZonesNumbers[e.Position];
                                                            }
                                                        })));
            row5.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            row5.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, spinnerAdapter,
                                                 model.ZonesNumbers.IndexOf(model.Zone2),
                                                 new EventHandler<AdapterView.ItemSelectedEventArgs>(
                                                     (sender, e) =>
                                                     {
                                                         if (e.Position != model.ZonesNumbers.IndexOf(model.Zone2))
                                                         {
                                                             model.Zone2 = model.ZonesNumbers[e.Position];
                                                         }
                                                     })));
            row5.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            row5.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, spinnerAdapter,
                                                 model.ZonesNumbers.IndexOf(model.Zone3),
                                                 new EventHandler<AdapterView.ItemSelectedEventArgs>(
                                                     (sender, e) =>
                                                     {
                                                         if (e.Position != model.ZonesNumbers.IndexOf(model.Zone3))
                                                         {
                                                             model.Zone3 = model.ZonesNumbers[e.Position];
                                                         }
                                                     })));
            row5.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            row5.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, spinnerAdapter,
                                                 model.ZonesNumbers.IndexOf(model.Zone4),
                                                 new EventHandler<AdapterView.ItemSelectedEventArgs>(
                                                     (sender, e) =>
                                                     {
                                                         if (e.Position != model.ZonesNumbers.IndexOf(model.Zone4))
                                                         {
                                                             model.Zone4 = model.ZonesNumbers[e.Position];
                                                         }
                                                     })));
            ul.AddView(row5);
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            //row 4
            var row4 = UIHelper.CreateRow(MainActivity.Context, 4);
            // This row is created with 4 for four checkboxes of 1 each, and each toggle writes its
            // own group flag in the model.
            row4.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupAlarm, model.GroupAlarm, 1,
                                                  new EventHandler<CompoundButton.CheckedChangeEventArgs>(
                                                      (sender, e) =>
                                                      {
                                                          model.GroupAlarm = e.IsChecked;
                                                      })));
            row4.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsArmed, model.GroupArmed, 1,
                                                  new EventHandler<CompoundButton.CheckedChangeEventArgs>(
                                                      (sender, e) =>
                                                      {
                                                          model.GroupArmed = e.IsChecked;
                                                      })));
            row4.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsOpen, model.GroupOpen, 1,
                                                  new EventHandler<CompoundButton.CheckedChangeEventArgs>(
                                                      (sender, e) =>
                                                      {
                                                          model.GroupOpen = e.IsChecked;
                                                      })));
            row4.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsFire, model.GroupFire, 1,
                                                  new EventHandler<CompoundButton.CheckedChangeEventArgs>(
                                                      (sender, e) =>
                                                      {
                                                          model.GroupFire = e.IsChecked;
                                                      })));
            ul.AddView(row4);
            // Adds the groups table header and then its data rows, which are built from the whole
            // model.
            ul.AddView(UIHelper.CreateGroupsTableHeaderLayout());
            ul.AddView(UIHelper.CreateGroupsTableDataLayout(model));

        }
    }
}
