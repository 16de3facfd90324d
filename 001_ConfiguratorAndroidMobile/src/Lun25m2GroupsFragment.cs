/*
 * Builds an editable table of alarm groups from a GroupsViewModel, taken from the base fragment's
 * current view model on resume. OnResume refreshes the model once. LoadDataFromModel then adds a
 * status caption and a header row, one row per group, and finally runs the base implementation.
 * Each cell writes user edits straight back into its GroupViewModel through change handlers, and
 * numeric and password fields are validated first. Each row's image cell opens a TableFragment
 * dialog, built by CreateAdditionalTableLayout, that edits more flags and the description of the
 * same group.
 */
using System;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using NorbeRex.Lun25Mod2.ViewModel;
using Languages;

namespace Configurator.AndroidMobile
{
	public class Lun25m2GroupsFragment : BaseFragment, ITableFragmentListener
	{
		/// <summary>
		/// Set in OnResume. It is null when the current view model is not a GroupsViewModel, and
		/// then nothing is loaded.
		/// </summary>
		private GroupsViewModel model;

		public override void OnResume()
		{
			base.OnResume();
			// A missing "resume" argument counts as true, so the first resume builds the table.
			// Setting it to false next means later resumes skip the rebuild, which would otherwise
			// append a second set of views.
			if (!Arguments.GetBoolean("resume", true))
				return;
			Arguments.PutBoolean("resume", false);
			// Exceptions from the update or from building views are caught and ignored, leaving
			// any views already added.
			try
			{
				model = currentViewModel as GroupsViewModel;
				ul.Tag = "Lun25m2GroupsFragment";
				if (model != null)
				{
					// Update runs before the views are built so the cells show the model's current
					// values.
					model.Update();

					LoadDataFromModel();
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Empty because the dialog's handlers already write their changes into the group.
		/// </summary>
		public void OnTableFragmentClose(View sender)
		{
			
		}

		protected override void LoadDataFromModel()
		{
			// The caption is centred and uses the title colour when BusEnabled is true, otherwise
			// the red colour.
			var txtLun = UIHelper.CreateDefaultText(MainActivity.Context, ConvertorHelper.TextForCommentTANConverter(model.BusEnabled,"Lun25"));
			((TextView)txtLun).SetTextColor(model.BusEnabled? 
			                                MainConstants.TITLE_TEXT_COLOR:
			                                MainConstants.RED_TEXT_COLOR);
			((TextView)txtLun).Gravity = GravityFlags.CenterHorizontal;
			mainNonScrolledLayout.AddView(txtLun);

			CreateDataHeaders();
			CreateData();			
			// The base implementation runs only after this fragment's own views are in place.
			base.LoadDataFromModel();
		}

		private void CreateDataHeaders()
		{
			// The header weights are 1+2+2+2+2+2+1 = 12, matching the 12f total each data row
			// gets, so the columns line up.
			LinearLayout rowHeader = UIHelper.CreateHeaderRow(MainActivity.Context, 12f);

			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.No_, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.On, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.InputFrom, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.OutputFrom, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.AdministratorPassword, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.FirePassword, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, string.Empty, 1);

			mainNonScrolledLayout.AddView(rowHeader);
		}

		private void CreateData()
		{
			// Each lambda captures this iteration's group, so every handler edits only its own
			// row's group.
			foreach (GroupViewModel group in model.Groups)
			{
				LinearLayout layoutRow = UIHelper.CreateRow(MainActivity.Context, 12f);

				layoutRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, group.Number.ToString(), 1));

				layoutRow.AddView(UIHelper.CreateCheckboxCell(
					MainActivity.Context, string.Empty, group.Enabled, 2,
					delegate(object sender, CompoundButton.CheckedChangeEventArgs eh)
					{
						group.Enabled = eh.IsChecked;
					}));
				
				layoutRow.AddView(UIHelper.CreateEditCell(
					MainActivity.Context, group.EntryDelay.ToString(), 2,
					Android.Text.InputTypes.ClassNumber, -1,
					delegate(object sender, Android.Text.TextChangedEventArgs eh)
					{
						// EntryDelay changes only when ValidateInterval accepts the text for 0 to
						// 300. Otherwise the model keeps its old value while the field shows what
						// was typed.
						if (ValidateHelper.ValidateInterval(sender as View, 0, 300))
							group.EntryDelay = ConvertorHelper.StringToUInt(eh.Text.ToString());
					}));

				layoutRow.AddView(UIHelper.CreateEditCell(
					MainActivity.Context, group.ExitDelay.ToString(), 2, 
					Android.Text.InputTypes.ClassNumber, -1,
					delegate(object sender, Android.Text.TextChangedEventArgs eh)
					{
						if (ValidateHelper.ValidateInterval(sender as View, 0, 300))
							group.ExitDelay = ConvertorHelper.StringToUInt(eh.Text.ToString());
				}));

				layoutRow.AddView(UIHelper.CreateEditCell(
					MainActivity.Context, group.AdminPassword,2,
					Android.Text.InputTypes.ClassNumber, 4,
					delegate (object sender, Android.Text.TextChangedEventArgs eh)
					{
						// The password is stored only when ValidateLength accepts it for length 4.
						// Shorter input leaves the previous password in the model.
						if (ValidateHelper.ValidateLength(sender as View, 4))
							group.AdminPassword = (eh.Text.ToString());
				}));

				layoutRow.AddView(UIHelper.CreateEditCell(
					MainActivity.Context, group.FirePassword, 2,
					Android.Text.InputTypes.ClassNumber, 4,
					delegate (object sender, Android.Text.TextChangedEventArgs eh)
					{
						if (ValidateHelper.ValidateLength(sender as View, 4))
							group.FirePassword = (eh.Text.ToString());
				}));

				layoutRow.AddView(UIHelper.CreateImageCell(
					MainActivity.Context, 2131099763, 1, 
					delegate(object sender, EventArgs eh)
					{   
						// A new detail layout is built on every click, so the dialog always shows
						// the group's current values.
						TableFragment fragment = new TableFragment(
							sender as View,
							string.Empty,
							"Lun25m2GroupsFragment",
							CreateAdditionalTableLayout(group),
							null);
						fragment.Show(((MainActivity)MainActivity.Context).SupportFragmentManager,
						              "Lun25m2GroupsFragment");
					}));

				ul.AddView(layoutRow);
			}
		}

		private View CreateAdditionalTableLayout(GroupViewModel group)
		{
			View view;

			LinearLayout mainLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

			// A 3f row holds three checkboxes of weight 1 each.
			LinearLayout layoutRow1 = UIHelper.CreateRow(MainActivity.Context, 3f);
			layoutRow1.SetGravity(GravityFlags.CenterHorizontal);

			layoutRow1.AddView(UIHelper.CreateCheckboxCell(
					MainActivity.Context, Language.AllowDisarmingFromCCP, group.PermitDistanseOpen, 1,
					delegate(object sender, CompoundButton.CheckedChangeEventArgs eh)
					{
						group.PermitDistanseOpen = eh.IsChecked;
					}));

			layoutRow1.AddView(UIHelper.CreateCheckboxCell(
					MainActivity.Context, Language.CommonArmDisarm, group.CommonArm, 1, 
					delegate(object sender, CompoundButton.CheckedChangeEventArgs eh)
					{
						group.CommonArm = eh.IsChecked;
					}));

			view = UIHelper.CreateCheckboxCell(
				MainActivity.Context, Language.KeyProtectCopy, group.ChecKeyProtectCopy, 1,
				delegate (object sender, CompoundButton.CheckedChangeEventArgs eh)
				{
					group.ChecKeyProtectCopy = eh.IsChecked;
				});
			// Invisible rather than Gone keeps the hidden checkbox's space, so the other two cells
			// keep their widths.
			view.Visibility = group.IsVisibleEncryptCheckBox? ViewStates.Visible : ViewStates.Invisible;
			layoutRow1.AddView(view);
											   
			mainLayout.AddView(layoutRow1);

			LinearLayout layoutRow2 = UIHelper.CreateRow(MainActivity.Context, 1f);
			layoutRow2.AddView(UIHelper.CreateCheckboxCell(
					MainActivity.Context, Language.UsePanicButtonKeyFob, group.UsePanicButton, 1,
					delegate(object o, CompoundButton.CheckedChangeEventArgs eh)
					{
						group.UsePanicButton = eh.IsChecked;
					}));
			mainLayout.AddView(layoutRow2);

			mainLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.GroupDescription));			
			mainLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, group.TextGroupDescription, 20,
			                                              delegate (object sender, Android.Text.TextChangedEventArgs eh)
			                                              {
				// Every text change is stored without validation.
				group.TextGroupDescription = eh.Text.ToString();
			}));

			return mainLayout;
		}
	}
}
