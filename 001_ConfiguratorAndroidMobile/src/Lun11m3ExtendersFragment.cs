/*
 * Builds the extenders table. A header row goes into the non-scrolling layout, and each extender
 * gets one row in the scrolled list. A row holds a number, an enable checkbox, a type spinner, an
 * AKB-control checkbox and a zones button, plus a red description for extenders that cannot be
 * enabled. A first pass over model.Extenders decides whether that description column exists. The
 * header and every row use the same weight sum, so the columns line up.
 */
using System;
using Android.OS;
using Android.Views;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using System.Linq;

namespace Configurator.AndroidMobile
{
	public class Lun11m3ExtendersFragment : BaseFragment
	{
		/// <summary>
		/// Weight sum of a row without the description column; that column adds 2, matching its
		/// weight-2 cells.
		/// </summary>
		private const float EXTENDERS_WEIGHT_SUM = 9f;

		private bool isShowDescription;

		ExtendersViewModel model;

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
				model = currentViewModel as ExtendersViewModel;
				ul.Tag = "Lun11m3ExtendersFragment";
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
			// One extender with IsEnabled false is enough to add the description column to the
			// whole table. The field is never set back to false.
			foreach (var e in model.Extenders)
			{
				if (!e.IsEnabled)
				{
					isShowDescription = true;
					break;
				}
			}

			CreateHeaders();
			LoadData();

			base.LoadDataFromModel();
		}

		void CreateHeaders()
		{
			var headersRow = UIHelper.CreateHeaderRow(MainActivity.Context, isShowDescription ? EXTENDERS_WEIGHT_SUM + 2 : EXTENDERS_WEIGHT_SUM);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, Language.No_);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, Language.Enable, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, Language.ExtenderType, 3);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, Language.AKBControlFunction, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, Language.Zones);
			if(isShowDescription)
			{
				UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, string.Empty, 2);
			}
			mainNonScrolledLayout.AddView(headersRow);
		}

		void LoadData()
		{
			foreach (ExtenderViewModel extender in model.Extenders)
			{
				extender.Update();

				var row = UIHelper.CreateRow(MainActivity.Context, isShowDescription ? EXTENDERS_WEIGHT_SUM + 2 : EXTENDERS_WEIGHT_SUM);
				row.AddView(UIHelper.CreateTextCell(MainActivity.Context, extender.Number.ToString()));

				// Declared before the callbacks that capture them and assigned later in the loop;
				// the null checks cover any call made before assignment. Each iteration has its
				// own pair, so callbacks touch only their own row.
				View extenderAKBControlEnable = null;
				View extenderInfoView = null;

				View checkboxView;
				row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, extender.Enabled, 2f, (sender, e) =>
				{
					extender.Enabled = e.IsChecked;

					if(extenderInfoView != null)
					{
						// Invisible rather than Gone keeps the button's space, so the row's
						// columns stay aligned.
						extenderInfoView.Visibility = extender.Enabled ? ViewStates.Visible : ViewStates.Invisible;
					}
				}, out checkboxView));
				checkboxView.Enabled = extender.IsEnabled;

				var typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, extender.Types);
				row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3f, typesAdapter, extender.Types.IndexOf(extender.Type), (sender, e) =>
				{
					if (e.Position != extender.Types.IndexOf(extender.Type))
					{
						extender.Type = extender.Types[e.Position];

						if(extenderAKBControlEnable != null)
						{
							// A type change re-reads H_Extender. Gone removes the AKB checkbox
							// from the layout entirely.
							extenderAKBControlEnable.Enabled = extender.H_Extender;
							extenderAKBControlEnable.Visibility = extender.H_Extender ? ViewStates.Visible : ViewStates.Gone;
						}
					}
				}));

				row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, extender.ExtenderAKBControlEnable, 2f, (sender, e) =>
				{
					extender.ExtenderAKBControlEnable = e.IsChecked;
				}, out extenderAKBControlEnable));
				extenderAKBControlEnable.Enabled = extender.H_Extender;
				extenderAKBControlEnable.Visibility = extender.H_Extender ? ViewStates.Visible : ViewStates.Gone;

				extenderInfoView = UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.Open_WindowZones, 1f, (sender, e) =>
				{
					// ToList hands the dialog its own list of the extender's zones.
					Android.Support.V4.App.DialogFragment zonesFragment = new Lun11m3ZonesInfoFragment(extender.Zones.ToList());
					zonesFragment.Show((MainActivity.Context as Android.Support.V4.App.FragmentActivity).SupportFragmentManager,
						Lun11m3ZonesInfoFragment.TAG);
				});
				extenderInfoView.Visibility = extender.Enabled ? ViewStates.Visible : ViewStates.Invisible;
				row.AddView(extenderInfoView);

				if (!extender.IsEnabled)
				{
					View descriptionView;
					row.AddView(UIHelper.CreateTextCell(MainActivity.Context, extender.Description, 2f, out descriptionView));
					(descriptionView as Android.Widget.TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
				}

				ul.AddView(row);
			}
		}
	}
}
