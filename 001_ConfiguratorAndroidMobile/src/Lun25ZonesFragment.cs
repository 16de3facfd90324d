/*
 * Builds the zone table on resume, in this order: one header row, then for each zone in the model
 * three rows (flags and text, type titles, two type spinners) and a separator, all appended to ul.
 * Every control writes its change straight back to its zone object. The zone-type spinner's
 * handler also re-reads the zone and refreshes that row's bypass and silent checkboxes and its
 * line-type adapter.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun25.ViewModel;

namespace Configurator.AndroidMobile
{
	public class Lun25ZonesFragment : BaseFragment
	{
		ZonesViewModel model;
		/// <summary>
		/// Every row here splits this weight across its cells: the header is 0.5+1+1+1+2+1 and the
		/// two type rows are 0.5+2+4, so each row totals 6.5.
		/// </summary>
		const float ZONES_WEIGHT_SUM = 6.5f;

		public override void OnResume()
		{
			base.OnResume();

			// Rows are appended to ul and never removed, so the page is built only while the
			// "resume" argument is true or absent; the flag is cleared before building so a later
			// resume does not add a second copy.
			if (!Arguments.GetBoolean("resume", true)) return;

			Arguments.PutBoolean("resume", false);

			try
			{
				// If the current view model is not a ZonesViewModel, nothing is built, and any
				// exception thrown while building is swallowed.
				model = currentViewModel as ZonesViewModel;

				ul.Tag = "Lun25ZonesFragment";

				if (model != null)
				{
					model.Update();
					LoadDataFromModel();
				}
			}
			catch { }
		}

		protected override void LoadDataFromModel()
		{
			//Header row
			CreateDataHeaders();

			//Generate data row from Zones
			CreateDataRows();

			base.LoadDataFromModel();
		}

		void CreateDataHeaders()
		{
			LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, ZONES_WEIGHT_SUM);
			// Header order must match the cell order in CreateDataRows, where the silent checkbox
			// is added before the bypass one.
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 0.5f);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Quiet, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Bypass, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Group, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ZoneDescription, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.DoorBell, 1);
			ul.AddView(headerRow);
		}

		void CreateDataRows()
		{
			foreach (var zone in model.Zones)
			{
				// Container Zone 'N'
				LinearLayout containerLayout = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);

				containerLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f, out View zoneNumber));
				(zoneNumber as TextView).SetTypeface(null, TypefaceStyle.Bold);
				(zoneNumber as TextView).SetTextSize(ComplexUnitType.Dip, 20);

				// Both checkboxes are kept in locals because the zone-type spinner handler below
				// captures them to refresh their state after the type changes.
				var bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, (sender, e) => zone.ArmReadyBypass = e.IsChecked, false);
				var silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, (sender, e) => zone.Silent = e.IsChecked, false);

				SpinnerAdapter adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
				SpinnerAdapter adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

				LinearLayout silentLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
				containerLayout.AddView(silentLayout);
				// Bypass can be ticked only while the zone reports IsArmReadyBypass; the type
				// spinner recomputes this on every selection.
				bypassCheckbox.Enabled = zone.IsArmReadyBypass;

				LinearLayout bypassLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
				containerLayout.AddView(bypassLayout);
				containerLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1, InputTypes.ClassNumber, 1, (sender, e) =>
				{
					// The group is stored only when the validator accepts the text against bounds
					// 1 and 2; otherwise zone.Group keeps its previous value.
					if (ValidateHelper.ValidateInterval(sender as View, 1, 2))
					{
						zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
					}
				}));
				containerLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 2, InputTypes.ClassText, 15, (sender, e) =>
				{
					// Rejected text is not stored, so TextSms keeps its last accepted value.
					if (ValidateHelper.ValidateCharacters(sender as EditText))
					{
						zone.TextSms = e.Text.ToString();
					}
				}));
				containerLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 1, (sender, e) => zone.DoorBell = e.IsChecked));

				//Add container zone to page
				ul.AddView(containerLayout);

				// Container Type and Type Zone 'N'
				LinearLayout containerLayoutTitle = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);

				containerLayoutTitle.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));
				containerLayoutTitle.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ZoneType, 2, out View zoneType));
				(zoneType as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
				containerLayoutTitle.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.LineType, 4, out View lineType));
				(lineType as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

				//Add container type zone to page
				ul.AddView(containerLayoutTitle);

				LinearLayout comboLayout = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);

				comboLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

				//Combo zone type
				comboLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, adapterType, zone.Types.IndexOf(zone.Type), (sender, e) =>
				{
					// The type is reassigned only when the selected position differs from the
					// zone's current type, so selecting the type that is already set leaves
					// zone.Type untouched.
					if (e.Position != zone.Types.IndexOf(zone.Type))
					{
						zone.Type = zone.Types[e.Position];
					}

					// After the type is set, the checkboxes and the line list are read back from
					// the zone, so the row shows whatever values the zone now holds.
					bypassCheckbox.Enabled = zone.IsArmReadyBypass;
					bypassCheckbox.Checked = zone.ArmReadyBypass;
					silentCheckbox.Checked = zone.Silent;

					UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
				}, out View viewZoneType));
				viewZoneType.SetPadding(0, 0, 0, 0);
				//Combo line type
				comboLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, adapterLineType, zone.Lines.IndexOf(zone.Line), (sender, e) =>
				{
					// As with the type spinner, the line is written only when the selection
					// actually differs from the zone's current line.
					if (e.Position != zone.Lines.IndexOf(zone.Line))
					{
						zone.Line = zone.Lines[e.Position];
					}
				}, out View viewLineType));
				viewLineType.SetPadding(0, 0, 0, 0);

				//Add container type to page
				ul.AddView(comboLayout);

				//Add separator line
				ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
			}
		}
	}
}
