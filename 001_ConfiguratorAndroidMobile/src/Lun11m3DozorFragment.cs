/*
 * Shows one enable checkbox bound to DozorViewModel.Enabled, built once per arguments instance
 * through the "resume" flag. The checkbox accepts input only while model.CrowDisable is true.
 */
using System;
using Android.OS;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;

namespace Configurator.AndroidMobile
{
	public class Lun11m3DozorFragment : BaseFragment
	{
		DozorViewModel model;

		public override void OnResume()
		{
			base.OnResume();

			// Later resumes return early, so the checkbox is not added twice.
			if (!Arguments.GetBoolean("resume", true))
			{
				return;
			}
			Arguments.PutBoolean("resume", false);

			try
			{
				model = currentViewModel as DozorViewModel;
				ul.Tag = "Lun11m3DozorFragment";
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
			var enableView = UIHelper.CreateCheckbox(MainActivity.Context, Language.Enable, model.Enabled, (sender, e) =>
			{
				model.Enabled = e.IsChecked;
			}, false);
			enableView.Enabled = model.CrowDisable;
			enableView.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
			ul.AddView(enableView);

			base.LoadDataFromModel();
		}
	}
}
