/*
 * Builds an editing screen for a LindsViewModel and writes every edit straight back into it
 * through change handlers. On the first resume it takes the current view model, calls Update, and
 * then lays out a status label, two global checkboxes, a header row and a scrolling table with one
 * row per entry in model.Linds. Each row's spinners and checkboxes write into that entry's
 * LindGroupViewModel. The row's type spinner shows or hides the other cells, using the entry's
 * flags after each change. The zones icon opens a dialog table, built on each tap from the entry's
 * Zones, where each zone's values are edited in place.
 */
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Languages;
using NorbeRex.Lun25Mod2.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;


namespace Configurator.AndroidMobile
{
	class Lun25m2LindsFragment : BaseFragment, ITableFragmentListener
	{
		/// <summary>
		/// Used both as the dialog's own tag and as the tag under which the dialog is shown by the
		/// fragment manager.
		/// </summary>
		private string LIND_ZONES_TAG = "LindZonesTag";

		/// <summary>
		/// Weights of the main header and data cells add up to 11: 1+2+1+1+2+1+1+1+1. Weights of
		/// the zone dialog's header cells add up to 7: 1+1+1+1+2+1. Keeping each sum in step with
		/// its cells keeps the columns aligned with their headers.
		/// </summary>
		private const float LINDS_WEIGHT_SUM = 11f;
		private const float LIND_ZONES_WEIGHT_SUM = 7f;

		//Layout IDs
		private TextView lindPossibleLabel;

		/// <summary>
		/// Set in OnResume and null when currentViewModel is not a LindsViewModel; nothing is built
		/// in that case.
		/// </summary>
		private LindsViewModel model;

		public override void OnResume()
		{
			base.OnResume();

			//check pressing recent btn
			if (!Arguments.GetBoolean("resume", true))
			{
				return;
			}
			Arguments.PutBoolean("resume", false);

			try
			{
				model = currentViewModel as LindsViewModel;

				ul.Tag = "Lun25m2LindsFragment";

				if (model != null)
				{
					// Update is called before LoadDataFromModel, so the views are created from the
					// model's state after that call.
					model.Update();

					LoadDataFromModel();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The order of AddView calls fixes the vertical order: label, sound checkbox, siren
		/// checkbox, header row, then the data scroll, which goes into ul.
		/// </summary>
		protected override void LoadDataFromModel()
		{
			lindPossibleLabel = UIHelper.CreateDefaultText(MainActivity.Context, ConvertorHelper.TextForCommentTANConverter(model.BusEnabled, "Lun25")) as TextView;
			lindPossibleLabel.Gravity = GravityFlags.CenterHorizontal;
			mainNonScrolledLayout.AddView(lindPossibleLabel);
			// Sets the label's real text and colour. The same call is repeated from each row's
			// enable checkbox so the label follows BusEnabled after edits.
			UpdatePossibleLabel();

			mainNonScrolledLayout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.LindNotificationSound9M3, model.CheckLindNotifSound,
				(sender, e) =>
				{
					model.CheckLindNotifSound = e.IsChecked;
				}));

			mainNonScrolledLayout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.SirenKeyboard1, model.KeyboardSirenEnable,
				(sender, e) =>
				{
					model.KeyboardSirenEnable = e.IsChecked;
				}));

			LoadTable();

			base.LoadDataFromModel();
		}

		/// <summary>
		/// Zone edits are written into the ZoneViewModel objects by the dialog's own handlers, so
		/// closing the dialog needs no extra step here.
		/// </summary>
		public void OnTableFragmentClose(View sender)
		{
		}

		private void LoadTable()
		{
			// Removes views already in ul before the new data scroll is added to it.
			ul.RemoveAllViewsInLayout();
			CreateDataHeaders();
			CreateDataRows();
		}

		private void UpdatePossibleLabel()
		{
			lindPossibleLabel.Text = ConvertorHelper.TextForCommentTANConverter(model.BusEnabled, "Lun25");
			// The title colour is used when BusEnabled is true and the red colour when it is
			// false.
			lindPossibleLabel.SetTextColor(model.BusEnabled ? MainConstants.TITLE_TEXT_COLOR : MainConstants.RED_TEXT_COLOR);
		}

		/// <summary>
		/// The header weights match the data cells built in CreateDataRows column by column. The
		/// alarm column has weight 2 because it holds two checkboxes.
		/// </summary>
		private void CreateDataHeaders()
		{
			LinearLayout row1 = UIHelper.CreateHeaderRow(MainActivity.Context, LINDS_WEIGHT_SUM);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.Use, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.Type, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.GroupNum, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.Tampere, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.AlarmBtn, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.FireAlarmBtn, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.MedicalBtn, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.QuickArming, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.Zones, 1);

			mainNonScrolledLayout.AddView(row1);
		}

		/// <summary>
		/// Each loop pass declares its own view locals, so the closures in one row capture only
		/// that row's cells. They start as null because the type handler is created before the
		/// later cells exist, and its null checks skip any cell not yet assigned.
		/// </summary>
		private void CreateDataRows()
		{
			ScrollView devicesDataScroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out var dataLayout);
			foreach (var lind in model.Linds)
			{
				View groupsSpinner = null;
				View tamperView = null;
				View alarmBtnView = null;
				View alarmBtnSirenView = null;
				View fireAlarmBtnView = null;
				View zonesIcon = null;
				View medBtnView = null;
				View quickArmDisable = null;

				LinearLayout rowLayout = UIHelper.CreateRow(MainActivity.Context, LINDS_WEIGHT_SUM);

				// Each row gets its own adapters, so refreshing one row's group list does not
				// touch the other rows.
				SpinnerAdapter typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, lind.Types);
				SpinnerAdapter groupsAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, lind.Groups);

				rowLayout.AddView(
					UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.Enabled, 1,
					(sender, e) =>
					{
						lind.Enabled = e.IsChecked;

						UpdatePossibleLabel();

						if (zonesIcon != null)
						{
							UpdateZonesIconVisibility(lind, zonesIcon);
						}
					}, out View Enabled));

				// Запрет редактирования ячеек Lin шлейфа.
				Enabled.Enabled = lind.IsEnabledReader;

				// The spinner starts at IndexOf(Type), and Type is written only when the selected
				// position differs from it. For example, with Types {A, B} and Type B, the first
				// event at position 1 writes nothing, while a later pick of position 0 sets Type
				// to A.
				rowLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, typesAdapter, lind.Types.IndexOf(lind.Type),
					(sender, e) =>
					{
						if (e.Position != lind.Types.IndexOf(lind.Type))
						{
							lind.Type = lind.Types[e.Position];
						}

						// A type change can change which cells apply, so every dependent cell's
						// visibility is checked again here from the entry's flags.
						if (groupsSpinner != null)
						{
							UpdateGroupsVisibility(groupsSpinner as Spinner, lind.Type);
						}

						if (tamperView != null)
						{
							UpdateTampereVisibility(lind, tamperView);
						}

						if (alarmBtnView != null)
						{
							UpdateKeyboardVisibility(lind, alarmBtnView);
						}

						if (alarmBtnSirenView != null)
						{
							UpdateKeyboardVisibility(lind, alarmBtnSirenView);
						}

						if (fireAlarmBtnView != null)
						{
							UpdateKeyboardVisibility(lind, fireAlarmBtnView);
						}

						if (medBtnView != null)
						{
							UpdateKeyboardVisibility(lind, medBtnView);
						}

						if (zonesIcon != null)
						{
							UpdateZonesIconVisibility(lind, zonesIcon);
						}

						if (quickArmDisable != null)
						{
							quickArmDisable.Visibility = lind.cbKeyboard ? ViewStates.Visible : ViewStates.Invisible;
						}

						// The group list is reloaded from lind.Groups after the type change so the
						// group spinner offers the current choices.
						UIHelper.UpdateAdapter(groupsAdapter, lind.Groups);
					}));

				// The spinner's first selection only shows the start position, which is the first
				// entry when the stored group is not in the list.
				var groupShown = false;
				rowLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, groupsAdapter, lind.Groups.IndexOf(lind.Group),
					(sender, e) =>
					{
						// When IndexOf returns -1, the current group is not in the list, and
						// every selection but the first shown one replaces it.
						if (e.Position != lind.Groups.IndexOf(lind.Group) && (groupShown || lind.Groups.IndexOf(lind.Group) != -1))
						{
							lind.Group = lind.Groups[e.Position];
						}
						// Setting this after the check holds back only the first event of each
						// row. With Groups {1, 2, 3} and Group 7, the first event at position 0 is
						// ignored, and a later pick of position 2 stores 3.
						groupShown = true;
					}, out groupsSpinner));

				// Runs after CreateSpinnerCell has assigned groupsSpinner through its out
				// parameter, so the initial visibility follows the stored type.
				UpdateGroupsVisibility(groupsSpinner as Spinner, lind.Type);

				rowLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.TamperEnable, 1,
					(sender, e) =>
					{
						lind.TamperEnable = e.IsChecked;
					}, out tamperView));
				UpdateTampereVisibility(lind, tamperView);

				//Alarm Button and Supprimir sirena
				LinearLayout alarmBtnLayout = UIHelper.CreateRow(MainActivity.Context, 2);
				// The alarm and siren checkboxes each have weight 1 in a nested row with a weight
				// sum of 2. That row is wrapped in a weight-2 cell to fill the alarm header's
				// column.
				alarmBtnLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.KeyboardAlarmButtonEnable, 1,
					(sender, e) =>
					{
						lind.KeyboardAlarmButtonEnable = e.IsChecked;
					}, out alarmBtnView));
				UpdateKeyboardVisibility(lind, alarmBtnView);

				alarmBtnLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.KeyboardLoudAlarmBtnEnable, 1,
					(sender, e) =>
					{
						lind.KeyboardLoudAlarmBtnEnable = e.IsChecked;
					}, out alarmBtnSirenView));
				UpdateKeyboardVisibility(lind, alarmBtnSirenView);

				LinearLayout alarmBtnCell = UIHelper.CreateCellLayout(MainActivity.Context, 2, alarmBtnLayout);
				rowLayout.AddView(alarmBtnCell);

				rowLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.KeyboardFireButtonEnable, 1,
					(sender, e) =>
					{
						lind.KeyboardFireButtonEnable = e.IsChecked;
					}, out fireAlarmBtnView));
				UpdateKeyboardVisibility(lind, fireAlarmBtnView);

				rowLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.KeyboardMedBtnEnable, 1,
					(sender, e) =>
					{
						lind.KeyboardMedBtnEnable = e.IsChecked;
					}, out medBtnView));
				UpdateKeyboardVisibility(lind, medBtnView);

				rowLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.QuickArmDisable, 1,
					(sender, e) =>
					{
						lind.QuickArmDisable = e.IsChecked;
					}, out quickArmDisable));
				// Same cbKeyboard rule as UpdateKeyboardVisibility, applied directly to this cell.
				quickArmDisable.Visibility = lind.cbKeyboard ? ViewStates.Visible : ViewStates.Invisible;

				rowLayout.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.ic_summarize, 1,
					(sender, e) =>
					{
						// The header and data views are built again on each tap from lind.Zones,
						// so the dialog shows the zones' current values. MainActivity.Context is
						// cast to FragmentActivity to reach its SupportFragmentManager.
						TableFragment tableDialogFragment = new TableFragment(sender as View, string.Empty, LIND_ZONES_TAG, CreateZonesTableHeaderLayout(), CreateZonesTableDataLayout(lind.Zones));
						tableDialogFragment.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, LIND_ZONES_TAG);
					}, out zonesIcon));
				// The icon is hidden when the entry has no zones, and it is checked again after
				// enable and type changes.
				UpdateZonesIconVisibility(lind, zonesIcon);

				dataLayout.AddView(rowLayout);
			}
			// The scroll is added once, after every row has been put into dataLayout.
			ul.AddView(devicesDataScroll);
		}

		//Groups spinner
		private void UpdateGroupsVisibility(Spinner groupSpinner, string type)
		{
			// The converter turns the type string straight into a visibility state for the group
			// spinner.
			groupSpinner.Visibility = ConvertorHelper.GroupNumbersToVisibilityConverters(type);
		}

		//Keyboards
		private void UpdateKeyboardVisibility(LindGroupViewModel lind, View view)
		{
			// Invisible, unlike Gone, keeps the cell's space, so the row's other cells stay under
			// their headers when keyboard cells are hidden.
			view.Visibility = lind.cbKeyboard ? ViewStates.Visible : ViewStates.Invisible;
		}

		//Tampere
		private void UpdateTampereVisibility(LindGroupViewModel lind, View view)
		{
			// Uses Invisible as well, so a hidden tamper cell still fills its column.
			view.Visibility = lind.IsTampere ? ViewStates.Visible : ViewStates.Invisible;
		}

		//Zones icon
		private void UpdateZonesIconVisibility(LindGroupViewModel lind, View view)
		{
			// The icon is shown when Zones holds at least one item.
			view.Visibility = lind.Zones.Any() ? ViewStates.Visible : ViewStates.Invisible;
		}

		/// <summary>
		/// Сормирует таблицу для привязки кнопок зон Lin шлейфов.
		/// </summary>
		private View CreateZonesTableHeaderLayout()
		{
			LinearLayout row1 = UIHelper.CreateHeaderRow(MainActivity.Context, LIND_ZONES_WEIGHT_SUM);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.No_, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.Quiet, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.Bypass, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.Group, 1);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.ZoneDescription, 2);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, row1, Language.DoorBell, 1);

			return row1;
		}

		/// <summary>
		/// Формирует таблицу данных для привязки кнопок зон Lin шлейфов.
		/// </summary>
		private View CreateZonesTableDataLayout(ObservableCollection<ZoneViewModel> lindZones)
		{
			// Each zone adds four views in order: the main row, a row of captions, a row with two
			// spinners, and a separator.
			ScrollView zonesDataTable = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out var zonesDataLayout);
			foreach (ZoneViewModel zone in lindZones)
			{
				LinearLayout rowLayout1 = UIHelper.CreateRow(MainActivity.Context, LIND_ZONES_WEIGHT_SUM);

				View silentCheckbox = null;
				View bypassCheckbox = null;

				rowLayout1.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 1, out View numberLabel));
				(numberLabel as TextView).SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
				(numberLabel as TextView).SetTextSize(Android.Util.ComplexUnitType.Sp, 20);

				rowLayout1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.Silent, 1,
					(sender, e) =>
					{
						zone.Silent = e.IsChecked;
					}, out silentCheckbox));

				rowLayout1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.ArmReadyBypass, 1,
					(sender, e) =>
					{
						zone.ArmReadyBypass = e.IsChecked;
					}, out bypassCheckbox));
				// Whether bypass can be edited depends on the zone's current type; it is checked
				// again in the type spinner handler.
				bypassCheckbox.Enabled = zone.IsArmReadyBypass;

				rowLayout1.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1, Android.Text.InputTypes.ClassNumber, 1,
					(sender, e) =>
					{
						// The group is stored only when ValidateInterval accepts the text for
						// bounds 1 and 2. Otherwise zone.Group keeps its previous value.
						if (ValidateHelper.ValidateInterval(sender as View, 1, 2))
						{
							zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
						}
					}));

				rowLayout1.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 2, Android.Text.InputTypes.ClassText, 15,
					(sender, e) =>
					{
						// The SMS text is stored on every change without any check.
						zone.TextSms = e.Text.ToString();
					}));

				rowLayout1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 1,
					(sender, e) =>
					{
						zone.DoorBell = e.IsChecked;
					}));

				LinearLayout rowDescriptionLayout = UIHelper.CreateRow(MainActivity.Context, LIND_ZONES_WEIGHT_SUM);
				// The empty first cell fills the number column, so the captions line up over the
				// spinners below.
				rowDescriptionLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty));
				rowDescriptionLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ZoneType, 3, out View typeOfLine));
				(typeOfLine as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
				rowDescriptionLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.LineType, 3, out View lineType));
				(lineType as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

				SpinnerAdapter adapterTypeLine = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
				SpinnerAdapter adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

				LinearLayout rowData2Layout = UIHelper.CreateRow(MainActivity.Context, LIND_ZONES_WEIGHT_SUM);
				rowData2Layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty));
				rowData2Layout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, adapterTypeLine, zone.Types.IndexOf(zone.Type),
					(sender, e) =>
					{
						// The same guard as the row type spinner: the initial selection does not
						// rewrite Type.
						if (e.Position != zone.Types.IndexOf(zone.Type))
						{
							zone.Type = zone.Types[e.Position];
						}

						// After a type change, bypass editability and the silent checkbox are
						// refreshed from the zone, and the line list is reloaded.
						bypassCheckbox.Enabled = zone.IsArmReadyBypass;
						(silentCheckbox as CheckBox).Checked = zone.Silent;

						UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
					}, out View typSpinner));
				typSpinner.SetPadding(0, 0, 0, 0);

				rowData2Layout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, adapterLineType, zone.Lines.IndexOf(zone.Line),
					(sender, e) =>
					{
						// Unlike the type spinner, every event here, including the first, writes
						// the selected entry into zone.Line.
						zone.Line = zone.Lines[e.Position];
					}, out View linspinner));
				linspinner.SetPadding(0, 0, 0, 0);

				zonesDataLayout.AddView(rowLayout1);
				zonesDataLayout.AddView(rowDescriptionLayout);
				zonesDataLayout.AddView(rowData2Layout);
				zonesDataLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
			}

			return zonesDataTable;
		}
	}
}
