/*
 * Builds a zone table for a ZonesViewModel. A radio group switches between a base view and an
 * additional view, and each switch clears the header layout and ul, then rebuilds one row per
 * zone. In base rows the zone-type spinner, the bypass and silent checkboxes, the group edit and
 * the line-type adapter update one another through the zone. Additional rows hold a timer cell, a
 * beep time, SMS text and a doorbell flag. The timer cell opens a NumTimePickerFragment, and
 * OnNumTimePickerResult, the INumTimePicker member, writes the chosen time back into the cell and
 * the matching zone.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun11Mod8.ViewModel;
using System.Timers;
using Plugin.Clipboard;
using Android.Graphics;
using Configurator.AndroidMobile.Model;
using Languages;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Fragments;

namespace Configurator.AndroidMobile
{
    public class Lun11m8ZonesFragment : BaseFragment, INumTimePicker
	{
	    /// <summary>
	    /// Holds the header row of whichever view is active; it is null until CreateUI runs, which
	    /// the radio handlers check for.
	    /// </summary>
	    LinearLayout _headerLayout;
        ZonesViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // Same one-time build guard as in the other fragments: the first resume clears the
            // flag, so the views are added to ul only once.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                // If currentViewModel is not a ZonesViewModel, model stays null and no UI is
                // created.
                model = currentViewModel as ZonesViewModel;
                ul.Tag = nameof(Lun11m8ZonesFragment);
                if (model != null)
                {
                    model.Update();
	                LoadDataFromModel();
                }
            }
            catch (Exception ex)
            {
            }
        }

        protected override void LoadDataFromModel()
        {            
            CreateUI();
            base.LoadDataFromModel();
        }

        private void CreateUI()
        {            
            // _headerLayout is assigned before the radio group is built, so the handlers' null
            // check passes if one of them fires.
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);

            // Выбор отображения
            var view = UIHelper.CreateRadioGroup(MainActivity.Context, Android.Widget.Orientation.Horizontal,
                new List<RadioButtonItem>()
                    {
                        new RadioButtonItem(Language.Basic, true, true, GravityFlags.CenterVertical, (sender, e) =>
                        {
                            // A RadioGroup switch raises a change for the button losing its check
                            // as well as the one gaining it. Acting only on IsChecked rebuilds the
                            // table once per switch.
                            if (_headerLayout != null && e.IsChecked)
                            {
                                ClearLayouts();
                                CreateBaseHeader();
                                CreateBaseData();
                            }
                        }),
                        new RadioButtonItem(Language.Additional, false, true, GravityFlags.CenterVertical, (sender, e) =>
                        {

                            if (_headerLayout != null && e.IsChecked)
                            {
                                ClearLayouts();
                                CreateAdditionalHeader();
                                CreateAdditionalData();
                            }
                        })
                    });

            (view as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
            view.SetBackgroundColor(Android.Graphics.Color.White);

            // The radio group and the header go into mainNonScrolledLayout rather than ul, so
            // ClearLayouts never removes them.
            mainNonScrolledLayout.AddView(view);

            mainNonScrolledLayout.AddView(_headerLayout);
        }

        private void ClearLayouts()
        {
            // Both layouts are cleared together so rows from the previous view never sit under the
            // new header.
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // The weight 13 is the sum of the cell weights 0.5 + 3 + 1 + 1 + 1.5 + 4 + 2, matching
            // the row weight in CreateBaseData.
            var header = UIHelper.CreateHeaderRow(MainActivity.Context, 13);

            //№    Тип	Пробуждение	Игнорировать	Группа	Тип шлейфа	Быстрая
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.No_, 0.5F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.ZoneType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Quiet, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Bypass, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Group, 1.5F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.LineType, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.QuickZone, 2);
            _headerLayout.AddView(header);
        }

        private void CreateAdditionalHeader()
        {
            // The weight 11 is the sum of 0.5 + 2 + 2 + 4.5 + 2, matching the row weight in
            // CreateAdditionalData.
            var header = UIHelper.CreateHeaderRow(MainActivity.Context, 11);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.No_, 0.5F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.TimeToPush, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.TimeToBeep, 2);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.ZoneDescription, 4.5F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.DoorBell, 2);

            _headerLayout.AddView(header);
        }

        private void CreateBaseData()
        {
            // Шлейфы
            foreach (OwnZoneViewModel zone in model.Zones)
            {
	            var row = UIHelper.CreateRow(MainActivity.Context, 13);

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5F));

				// Быстрая охрана -> Неготовность, Обход.
		        var bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass,
			        (sender, e) => zone.ArmReadyBypass = e.IsChecked);

		        // Быстрая охрана -> Бесшумное взятие
		        var silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent,
			        (sender, e) => zone.Silent = e.IsChecked);

				// Тип шлейфа
				SpinnerAdapter adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
		        // Both adapters are created before the spinners so that handlers can refresh them:
		        // the type handler refreshes the line list, and the group edit refreshes the type
		        // list.
		        SpinnerAdapter adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

				row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, adapterType, zone.Types.IndexOf(zone.Type),
			        (sender, e) =>
			        {
				        // Only a real change is written to the zone. Because the type can change
				        // what the checkboxes allow, their Enabled and Checked states are re-read
				        // from the zone afterwards.
				        if (e.Position != zone.Types.IndexOf(zone.Type))
					        zone.Type = zone.Types[e.Position];

				        // Обновляем свойства UI при смене типа зоны
				        bypassCheckbox.Enabled = zone.IsArmReadyBypass;
				        bypassCheckbox.Checked = zone.ArmReadyBypass;

				        silentCheckbox.Checked = zone.Silent;
				        silentCheckbox.Enabled = zone.IsEnabledSilent;

				        // Обновление типа линии (троубл для типа зоны SOS)
				        UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
			        }, out var spinnerType));
                spinnerType.SetPadding(0, 0, 0, 0);

				// Бесшумное взятие
				var silentLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
		        row.AddView(silentLayout);
		        // The starting Enabled states come from the zone here; after that, the type
		        // spinner's handler keeps them current.
		        silentCheckbox.Enabled = zone.IsEnabledSilent;

				// Готовность охраны, обход
				bypassCheckbox.Enabled = zone.IsArmReadyBypass;
		        var rbLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
		        row.AddView(rbLayout);

		        // Группа
		        row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1.5F, InputTypes.ClassNumber, 2,
			        (sender, e) =>
			        {
				        // Group must be between 1 and 16. After a valid group is stored, the type
				        // adapter is reloaded from zone.Types, because the offered types are read
				        // again after the change.
				        if (ValidateHelper.ValidateInterval(sender as View, 1, 16))
				        {
					        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
					        UIHelper.UpdateAdapter(adapterType, zone.Types);
				        }
			        }));

                // Тип линии
		        row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, adapterLineType, zone.Lines.IndexOf(zone.Line),
			        (sender, e) =>
			        {
				        if (e.Position != zone.Lines.IndexOf(zone.Line))
					        zone.Line = zone.Lines[e.Position];
			        }, out var spinnerLineType));
                spinnerLineType.SetPadding(0, 0, 0, 0);

				row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.QuickZoneDisable, 2, (sender, e) => zone.QuickZoneDisable = e.IsChecked));
				
				ul.AddView(row);
			}
        }

        private void CreateAdditionalData()
        {
            foreach (OwnZoneViewModel zone in model.Zones)
            {
	            View timeToPushView;
	            View timeToBeepView;
				var row = UIHelper.CreateRow(MainActivity.Context, 11);

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5F));

				// Таймер
				var timeToPushLayout = UIHelper.CreateTextCell(MainActivity.Context,
			        string.IsNullOrEmpty(zone.TimeToPush) ? "00:00:00" : zone.TimeToPush, 2, out timeToPushView);

		        timeToPushView.Focusable = true;
		        timeToPushView.FocusableInTouchMode = true;
		        // On a touch Down the stored time is parsed for the picker's starting value,
		        // falling back to zero. For example, "01:30:00" opens at 1 h 30 min, and "abc"
		        // opens at 0.
		        timeToPushView.Touch += (sender, e) =>
		        {
			        if (e.Event.Action == MotionEventActions.Down)
			        {
				        if (!TimeSpan.TryParse(zone.TimeToPush, out TimeSpan timespan))
					        timespan = TimeSpan.Zero;

				        // The zone and the cell are passed to the picker so that
				        // OnNumTimePickerResult can find both when a time is chosen.
				        var numTimePicker = new NumTimePickerFragment(zone, timeToPushView, timespan);
				        numTimePicker.Show(FragmentManager, NumTimePickerFragment.TAG);
			        }
		        };

				// The timer and beep cells are shown only for GrifZone. Invisible rather than Gone
				// keeps the column width so the row stays aligned with the header.
				timeToPushView.Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;
				// Вставка ячейки таймер.
				row.AddView(timeToPushLayout);

				// Звонок в дверь
				var doorbellLayout = UIHelper.CreateEditCell(MainActivity.Context, zone.TimeToBeep.ToString(), 2,
			        InputTypes.ClassNumber, 300,
			        (sender, e) =>
			        {
				        // The beep time is accepted only between 1 and 300; other entries leave
				        // zone.TimeToBeep unchanged.
				        if (ValidateHelper.ValidateInterval(sender as View, 1, 300))
				        {
					        zone.TimeToBeep = ConvertorHelper.StringToUShort(e.Text.ToString());
				        }
                    }, out timeToBeepView);

		        (timeToBeepView as EditText).Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;
				// Вставка ячейки звонок в дверь
				row.AddView(doorbellLayout);

				// Текст СМС при тревоге
				row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 4.5F, InputTypes.ClassText, 15,
			        (sender, e) =>
			        {
				        // The SMS text is stored only when ValidateCharacters accepts the field's
				        // contents.
				        if (ValidateHelper.ValidateCharacters(sender as EditText))
				        {
					        zone.TextSms = e.Text.ToString();
				        }
			        }));

                // Включение сирены
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 2, (sender, e) => zone.DoorBell = e.IsChecked));

				ul.AddView(row);
			}
        }

        public void OnNumTimePickerResult(object sender, View senderView, TimeSpan timespan)
        {
			// Only the hour, minute and second parts are formatted, so whole days are dropped. For
			// example, 1 day 2 h gives "02:00:00".
			string timeConvert = String.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);
	        (senderView as TextView).Text = timeConvert;
			// sender is the zone that was handed to the picker. The match is by Number, so the
			// first zone with that number gets the new time, and the loop stops there.
			foreach (OwnZoneViewModel z in model.Zones)
			{
				if (z.Number == (sender as OwnZoneViewModel).Number)
				{
					z.TimeToPush = timeConvert;
					return;
				}
			}
        }
	}
}
