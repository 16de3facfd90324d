/*
 * Builds a form for editing a server address and port on an FtpSettingsViewModel. OnResume
 * refreshes the model and builds the form once, and each edit's change handler writes back into
 * the model.
 */
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using NorbeRex.LunTK.ViewModel;
using System;

namespace Configurator.AndroidMobile
{
	public class LunTKFtpSettingsFragment : BaseFragment
	{
		private FtpSettingsViewModel model;

		public override void OnResume()
		{
			base.OnResume();
			// A missing "resume" key reads as true, so the first resume builds the form; storing
			// false makes later resumes return early, so no second copy of the views is appended
			// to ul.
			if (!base.Arguments.GetBoolean("resume", true))
			{
				return;
			}
			base.Arguments.PutBoolean("resume", false);
			try
			{
				model = (currentViewModel as FtpSettingsViewModel);
				ul.Tag = "LunTKFtpSettingsFragment";
				if (model != null)
				{
					// Update runs before LoadDataFromModel, so the edits start from refreshed
					// values.
					model.Update();
					LoadDataFromModel();
				}
			}
			catch (Exception)
			{
			}
		}

		protected override void LoadDataFromModel()
		{
			ul.SetPadding(20, 20, 20, 20);
			ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.ServerUpdateIp));
			ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ServerName, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
				model.ServerName = e.Text.ToString();
			}));
			ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.Port));
			ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.Port.ToString(), 0, InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
				DataChangeHelper.PortChange(sender as EditText, model, "Port");
			}));
			base.LoadDataFromModel();
		}
	}
}
