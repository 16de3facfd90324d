/*
 * Builds the camera settings screen once per arguments instance. It holds an enable checkbox,
 * resolution and memory-frame spinners, and edits for photo rate and photo count. Below them come
 * a zone-alarm row with four zone spinners, group checkboxes and a groups table. Every control
 * writes its change straight into the model from its callback. The memory-frame spinner and the
 * photo count edit share a captured view, so changing the frame value rechecks the photo count.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;

namespace Configurator.AndroidMobile
{
	public class Lun11m3DozorCameraFragment : BaseFragment
	{
		DozorCameraViewModel model;

		public override void OnResume()
		{
			base.OnResume();

			// The "resume" flag defaults to true, so the first resume builds the screen and clears
			// it. Later resumes return here and keep the existing views rather than adding a
			// second copy. The flag is cleared before the cast, so if the view model is not a
			// DozorCameraViewModel, nothing is built and no later resume tries again.
			if (!Arguments.GetBoolean("resume", true))
			{
				return;
			}
			Arguments.PutBoolean("resume", false);

			try
			{
				model = currentViewModel as DozorCameraViewModel;
				ul.Tag = "Lun11m3DozorCameraFragment";
				if (model != null)
				{
					// Update is called before any control reads values from the model.
					model.Update();
					LoadDataFromModel();
				}
			}
			catch (Exception e)
			{ }
		}

		protected override void LoadDataFromModel()
		{
			var dozorEnableView = UIHelper.CreateCheckbox(MainActivity.Context, Language.Enable, model.Enabled, (sender, e) =>
			{
				model.Enabled = e.IsChecked;
			}, false);
			// The checkbox takes input only while model.CrowDisable is true; its checked state
			// still comes from model.Enabled.
			dozorEnableView.Enabled = model.CrowDisable;
			dozorEnableView.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
			ul.AddView(dozorEnableView);

			// Assigned only by the photo count edit further down. The memory-frame callback
			// captures this variable, so after the build it sees that edit box. The null check
			// covers a callback fired before then.
			View photoAmount = null;

			View editCell = null;

			var resolutionAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.Types);
			var photosRow = UIHelper.CreateRow(MainActivity.Context, 2);
			photosRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Permission));
			// Writes only when the chosen index differs from the model's current one. The
			// selection a spinner reports for its initial item therefore leaves the model
			// untouched.
			photosRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, resolutionAdapter, model.Types.IndexOf(model.Resolution), (sender, e) =>
			{
				if (e.Position != model.Types.IndexOf(model.Resolution))
				{
					model.Resolution = model.Types[e.Position];
				}
			}, out editCell));
			// editCell is the out target for both spinners. The width is set right after each
			// call, so it applies to the cell just created.
			editCell.LayoutParameters.Width = 350;

			ul.AddView(photosRow);

			var frameRow = UIHelper.CreateRow(MainActivity.Context, 2);
			frameRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberFramesInMemory));

			var framesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.CameraMemoryStorageList);
			frameRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, framesAdapter, model.CameraMemoryStorageList.IndexOf(model.CameraMemoryStorage), (sender, e) =>
			{
				if (e.Position != model.CameraMemoryStorageList.IndexOf(model.CameraMemoryStorage))
				{
					// After a new frame value is stored, the photo count already in the edit is
					// checked again against it.
					model.CameraMemoryStorage = model.CameraMemoryStorageList[e.Position];
					if (photoAmount != null)
					{
						ValidateHelper.CheckNumberOfPicturesMemoryFrames(photoAmount as EditText, model.CameraMemoryStorage);
					}
				}
			}, out editCell));
			editCell.LayoutParameters.Width = 350;

			ul.AddView(frameRow);
			ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

			var photoRow = UIHelper.CreateRow(MainActivity.Context, 2);
			photoRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PictureRate));
			photoRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfPictures));
			ul.AddView(photoRow);

			var photoValuesRow = UIHelper.CreateRow(MainActivity.Context, 2);
			photoValuesRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TimerDoPhoto.ToString(), 1f, Android.Text.InputTypes.ClassNumber, 0,
				(sender, e) =>
				{
					// Both checks must pass, the range 1..255 first and then the byte conversion;
					// && skips the second if the first fails. Typing 0 or 300 stores nothing, and
					// TimerDoPhoto keeps its previous value.
					if (ValidateHelper.ValidateInterval(sender as EditText, 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
						model.TimerDoPhoto = ConvertorHelper.StringToByte(e.Text.ToString());
				}));
			photoValuesRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PhotoAmount, 1f, Android.Text.InputTypes.ClassNumber, 2,
				(sender, e) =>
				{
					// PhotoAmount is stored as raw text, and only when it passes the check against
					// the current CameraMemoryStorage.
					if (ValidateHelper.CheckNumberOfPicturesMemoryFrames(sender as EditText, model.CameraMemoryStorage))
						model.PhotoAmount = e.Text.ToString();
				}, out photoAmount));
			ul.AddView(photoValuesRow);

			ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

			CreateAlarmInZonesUI();

			base.LoadDataFromModel();
		}

		void CreateAlarmInZonesUI()
		{
			// All four zone spinners share one adapter built from model.ZonesNumbers. They differ
			// only in which ZoneN property they read and write.
			var zonesRow = UIHelper.CreateRow(MainActivity.Context, 10);
			//Левая часть экрана - настройка условий сработки
			zonesRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.AlarmInZones, model.ZoneAlarm, 2, (sender, e) =>
			{
				model.ZoneAlarm = e.IsChecked;
			}));

			var zoneNumbersAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.ZonesNumbers);
			zonesRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3));
			zonesRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, zoneNumbersAdapter, model.ZonesNumbers.IndexOf(model.Zone1), (sender, e) =>
			{
				if (e.Position != model.ZonesNumbers.IndexOf(model.Zone1))
				{
					model.Zone1 = model.ZonesNumbers[e.Position];
				}
			}));
			zonesRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3));
			zonesRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, zoneNumbersAdapter, model.ZonesNumbers.IndexOf(model.Zone2), (sender, e) =>
			{
				if (e.Position != model.ZonesNumbers.IndexOf(model.Zone2))
				{
					model.Zone2 = model.ZonesNumbers[e.Position];
				}
			}));
			zonesRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3));
			zonesRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, zoneNumbersAdapter, model.ZonesNumbers.IndexOf(model.Zone3), (sender, e) =>
			{
				if (e.Position != model.ZonesNumbers.IndexOf(model.Zone3))
				{
					model.Zone3 = model.ZonesNumbers[e.Position];
				}
			}));
			zonesRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3));
			zonesRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, zoneNumbersAdapter, model.ZonesNumbers.IndexOf(model.Zone4), (sender, e) =>
			{
				if (e.Position != model.ZonesNumbers.IndexOf(model.Zone4))
				{
					model.Zone4 = model.ZonesNumbers[e.Position];
				}
			}));
			ul.AddView(zonesRow);

			ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

			// Four checkboxes of weight 1 each fill the weight sum of 4.
			var groupsRow = UIHelper.CreateRow(MainActivity.Context, 4);
			//Группы охранных зон
			groupsRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupAlarm, model.GroupAlarm, 1f, (sender, e) =>
			{
				model.GroupAlarm = e.IsChecked;
			}));
			groupsRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsArmed, model.GroupArmed, 1f, (sender, e) =>
			{
				model.GroupArmed = e.IsChecked;
			}));
			groupsRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsOpen, model.GroupOpen, 1f, (sender, e) =>
			{
				model.GroupOpen = e.IsChecked;
			}));
			groupsRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsFire, model.GroupFire, 1f, (sender, e) =>
			{
				model.GroupFire = e.IsChecked;
			}));
			ul.AddView(groupsRow);

			// The groups table header and its data rows go last, with the rows built directly from
			// the model.
			ul.AddView(UIHelper.CreateGroupsTableHeaderLayout());
			ul.AddView(UIHelper.CreateGroupsTableDataLayout(model));
		}
	}
}
