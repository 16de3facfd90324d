/*
 * Builds the fire settings: a mode spinner and a padded vertical block with a second-detection
 * checkbox and three timeout edits. The block is shown only while model.DoubleAlarm is true. Its
 * visibility is set once after the build and again after every mode change.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;

namespace Configurator.AndroidMobile
{
	public class Lun11m3FireFragment : BaseFragment
	{
		/// <summary>
		/// Bounds in seconds for all three timeouts; 255 is also the largest value a byte holds.
		/// </summary>
		private const int MIN_VALUE = 10;
		private const int MAX_VALUE = 255;

		/// <summary>
		/// Kept as a field so DoubleAlarmVisibility can toggle the whole block from the spinner
		/// callback.
		/// </summary>
		LinearLayout cbDoubleAlarmLayout;

		FireViewModel model;

		public override void OnResume()
		{
			base.OnResume();

			if (!Arguments.GetBoolean("resume", true))
			{
				return;
			}
			Arguments.PutBoolean("resume", false);

			try
			{
				model = currentViewModel as FireViewModel;
				ul.Tag = "Lun11m3FireFragment";
				if (model != null)
				{
					model.Update();
					LoadDataFromModel();
				}
			}
			catch (Exception e)
			{ }
		}

		protected override void LoadDataFromModel()
		{
			var fireRow = UIHelper.CreateRow(MainActivity.Context, 2);
			fireRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FireDetection));
			fireRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.FireModeList), model.FireModeList.IndexOf(model.FireMode),
				(sender, e) =>
				{
					if (e.Position != model.FireModeList.IndexOf(model.FireMode))
					{
						model.FireMode = model.FireModeList[e.Position];
						// Visibility is recomputed right after FireMode is stored, by reading
						// model.DoubleAlarm.
						DoubleAlarmVisibility();
					}
				}));
			ul.AddView(fireRow);

			cbDoubleAlarmLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
			cbDoubleAlarmLayout.SetPadding(20, 20, 20, 20);
			cbDoubleAlarmLayout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.DetectFire2, model.DetectFire2, (sender, e) =>
			{
				model.DetectFire2 = e.IsChecked;
			}, false));
			cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.DurationResetSensors + " ," + Language.Seconds));
			cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ResetTimeout.ToString(), 3, Android.Text.InputTypes.ClassNumber,
				(sender, e) =>
				{
					// Input outside 10..255, such as 5 or 300, fails the check, and the model
					// keeps its old ResetTimeout.
					if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
						model.ResetTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
				}));
			cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingTimeIsReady + " ," + Language.Seconds));
			cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitTimeout.ToString(), 3, Android.Text.InputTypes.ClassNumber,
				(sender, e) =>
				{
					if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
						model.WaitTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
				}));
			cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingTimeReTriggering + " ," + Language.Seconds));
			cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitForSecondAlarmTimeout.ToString(), 3, Android.Text.InputTypes.ClassNumber,
				(sender, e) =>
				{
					if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
						model.WaitForSecondAlarmTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
				}));
			ul.AddView(cbDoubleAlarmLayout);

			// Sets the initial visibility, since the spinner callback acts only on a changed
			// selection.
			DoubleAlarmVisibility();

			base.LoadDataFromModel();
		}

		void DoubleAlarmVisibility()
		{
			// Null until LoadDataFromModel creates the block, so a spinner callback fired before
			// then changes nothing.
			if (cbDoubleAlarmLayout != null)
			{
				// Gone hides the checkbox, labels and edits together and frees their space.
				cbDoubleAlarmLayout.Visibility = model.DoubleAlarm ? ViewStates.Visible : ViewStates.Gone;
			}
		}
	}
}
