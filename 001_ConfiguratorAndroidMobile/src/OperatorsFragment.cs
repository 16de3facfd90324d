using System;
using System.Reflection;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile
{
	/// <summary>
	/// Screen for one operator of Workspace.Operators: a field for each of its settings, and buttons
	/// that save the list, import an operators file and close the list.
	/// </summary>
	public class OperatorsFragment : BaseFragment
	{
		private OperatorViewModel model;

		public override void OnResume()
		{
			base.OnResume();
			// Built on the first resume only, as the device pages are.
			if (!base.Arguments.GetBoolean("resume", true))
			{
				return;
			}
			base.Arguments.PutBoolean("resume", false);

			GetOperatorsViewModel(className, categoryHash);
			model = currentViewModel as OperatorViewModel;
			ul.Tag = "OperatorsFragment";
			if (model != null)
			{
				LoadDataFromModel();
			}
		}

		protected override void LoadDataFromModel()
		{
			var mainActivity = (MainActivity)MainActivity.Context;

			LinearLayout buttons = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
			buttons.AddView(UIHelper.CreateButton(MainActivity.Context, GetString(Resource.String.operators_save), delegate { mainActivity.SaveOperators(); }));
			buttons.AddView(UIHelper.CreateButton(MainActivity.Context, GetString(Resource.String.operators_import), delegate { mainActivity.ImportOperators(); }));
			buttons.AddView(UIHelper.CreateButton(MainActivity.Context, GetString(Resource.String.operators_close), delegate { mainActivity.CloseOperators(); }));
			mainNonScrolledLayout.AddView(buttons);

			ul.SetPadding(20, 20, 20, 20);
			// One field per setting, labelled with its text from Languages where there is one.
			foreach (PropertyInfo property in typeof(OperatorViewModel).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				string label = Languages.Language.ResourceManager.GetString(property.Name, Languages.Language.Culture) ?? property.Name;
				if (property.PropertyType == typeof(bool))
				{
					ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, label, (bool)property.GetValue(model), delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
					{
						property.SetValue(model, e.IsChecked);
					}));
					continue;
				}

				ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, label));
				ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, (string)property.GetValue(model), 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
				{
					property.SetValue(model, e.Text.ToString());
				}));
			}
			base.LoadDataFromModel();
		}
	}
}
