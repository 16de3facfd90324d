/*
 * Shows the group list of a GroupsViewModel as a table. A status line and a header row go into the
 * non-scrolling layout on the calling thread. A background task then builds one row per group and
 * posts each row to ul on the UI thread. The loader is hidden at the end. Each cell edits its
 * group object directly once its check passes.
 */
namespace Configurator.AndroidMobile
{
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Configurator.AndroidMobile.Constants;
	using Configurator.AndroidMobile.Fragments;
	using Configurator.AndroidMobile.Helpers;
	using Languages;
	using NorbeRex.Lun11Mod5.ViewModel;
	using System;
	using System.Threading.Tasks;

	public class Lun11m5GroupsFragment : BaseFragment
	{
		private const int GROUPS_ENTRANCE_EXIT_MIN = 0;
		private const int GROUPS_ENTRANCE_EXIT_MAX = 300;
		private const int GROUPS_PASS_LEN = 4;
		private const int GROUP_CODE_LEN = 4;
		/// <summary>
		/// 13 equals the cell weights 1+3+2+2+2+2+1 used in both the header and the data rows;
		/// changing any cell weight means changing this sum too.
		/// </summary>
		private float GROUPS_WEIGHT_SUM = 13f;

		private GroupsViewModel model;

		public override void OnResume()
		{
			base.OnResume();

			// As in the other fragments, the "resume" flag lets only the first OnResume build the
			// table.
			if (!this.Arguments.GetBoolean("resume", true))
			{
				return;
			}

			this.Arguments.PutBoolean("resume", false);

			try
			{
				this.model = this.currentViewModel as GroupsViewModel;
				this.ul.Tag = "Lun11m5GroupsFragment";

				if (this.model is not null)
				{
					this.model.Update();
					this.LoadDataFromModel();
				}
			}
			catch (Exception)
			{
			}
		}

		protected override void LoadDataFromModel()
		{
			// Green title colour when BusEnabled is true and red when it is false. The line sits
			// in the non-scrolling layout, so it stays visible while rows scroll.
			View busEnabled = UIHelper.CreateDefaultText(MainActivity.Context, ConvertorHelper.TextForCommentTANConverter(this.model.BusEnabled, string.Empty));
			(busEnabled as TextView).SetTextColor(this.model.BusEnabled ? MainConstants.TITLE_TEXT_COLOR : MainConstants.RED_TEXT_COLOR);
			(busEnabled as TextView).Gravity = GravityFlags.CenterHorizontal;
			this.mainNonScrolledLayout.AddView(busEnabled);

			this.ShowLoader();
			this.CreateHeader();

			// Rows are built off the UI thread, and each one is attached to ul only through
			// RunOnUiThread.
			Task.Factory.StartNew(() =>
			{
				this.LoadData();
				// Posted after every AddView from LoadData, so the loader is hidden only once
				// those queued additions have run.
				MainActivity.Context.RunOnUiThread(() => this.HideLoader());
			});

			// Runs right after the task starts, so the group rows may not exist yet when it runs.
			base.LoadDataFromModel();
		}

		private void CreateHeader()
		{
			LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, this.GROUPS_WEIGHT_SUM);

			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.GroupType, 3);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.InputFrom, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.OutputFrom, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.AdministratorPassword, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.FirePassword, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, string.Empty, 1);
			this.mainNonScrolledLayout.AddView(headerRow);
		}

		private void LoadData()
		{
			foreach (var group in this.model.Groups)
			{
				LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, this.GROUPS_WEIGHT_SUM);
				dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, group.Number.ToString(), 1));
				var spinnerDriverModelAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, group.Types);
				dataRow.AddView(UIHelper.CreateSpinnerCell(
					MainActivity.Context,
					3,
					spinnerDriverModelAdapter,
					group.Types.IndexOf(group.Type),
					(sender, e) =>
					{
						// Ignores a selection event for the current type; a real change sets
						// group.Type and then calls model.Update.
						if (e.Position != group.Types.IndexOf(group.Type))
						{
							group.Type = group.Types[e.Position];
							this.model.Update();
						}
					},
					out View sprGroup));
				sprGroup.SetPadding(0, 0, 0, 0);

				dataRow.AddView(UIHelper.CreateEditCell(
					MainActivity.Context,
					group.EntryDelay.ToString(),
					2,
					Android.Text.InputTypes.ClassNumber,
					0,
					(sender, e) =>
					{
						// A delay is stored only when the validator accepts it against the bounds
						// 0 and 300; otherwise the old EntryDelay stays.
						if (ValidateHelper.ValidateInterval(sender as View, GROUPS_ENTRANCE_EXIT_MIN, GROUPS_ENTRANCE_EXIT_MAX))
						{
							group.EntryDelay = ConvertorHelper.StringToUInt(e.Text.ToString());
						}
					}));

				dataRow.AddView(UIHelper.CreateEditCell(
					MainActivity.Context,
					group.ExitDelay.ToString(),
					2,
					Android.Text.InputTypes.ClassNumber,
					0,
					(sender, e) =>
					{
						if (ValidateHelper.ValidateInterval(sender as View, GROUPS_ENTRANCE_EXIT_MIN, GROUPS_ENTRANCE_EXIT_MAX))
						{
							group.ExitDelay = ConvertorHelper.StringToUInt(e.Text.ToString());
						}
					}));

				dataRow.AddView(UIHelper.CreateEditCell(
					MainActivity.Context,
					group.AdminPassword,
					2,
					Android.Text.InputTypes.ClassNumber,
					GROUPS_PASS_LEN,
					(sender, e) =>
					{
						// The same GROUPS_PASS_LEN is passed to the cell builder and to the length
						// check. Text that fails the length check does not change AdminPassword.
						if (ValidateHelper.ValidateLength(sender as View, GROUPS_PASS_LEN))
						{
							group.AdminPassword = e.Text.ToString();
						}
					}));

				dataRow.AddView(UIHelper.CreateEditCell(
					MainActivity.Context,
					group.FirePassword,
					2,
					Android.Text.InputTypes.ClassNumber,
					GROUPS_PASS_LEN,
					(sender, e) =>
					{
						if (ValidateHelper.ValidateLength(sender as View, GROUPS_PASS_LEN))
						{
							group.FirePassword = e.Text.ToString();
						}
					}));

				dataRow.AddView(UIHelper.CreateImageCell(
					MainActivity.Context,
					Resource.Drawable.Info,
					1,
					(sender, e) =>
					{
						// The info dialog gets the group object itself.
						var lun11GroupInfoFragment = new Lun11GroupInfoFragment(group);
						lun11GroupInfoFragment.Show(MainActivity.Context.SupportFragmentManager, Lun11GroupInfoFragment.TAG);
					}));

				MainActivity.Context.RunOnUiThread(() => this.ul.AddView(dataRow));
			}
		}
	}
}
