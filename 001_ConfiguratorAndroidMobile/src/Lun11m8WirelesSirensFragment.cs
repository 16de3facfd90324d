/*
 * Builds an Android screen for editing a WirelesSirensViewModel's sirens. On the first resume it
 * takes the current view model, refreshes it and builds a fixed upper section in
 * mainNonScrolledLayout: an optional red warning, the receiver type, a siren-count spinner and the
 * column headers. The per-siren rows go into ul, so changing the count rebuilds only those rows.
 * Row controls write straight back to each WirelesSirenViewModel. The QR button records its row's
 * identifier field in currQrEdit, and OnActivityResult later fills that field from the scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;
using Android.Text;

namespace Configurator.AndroidMobile
{
	public class Lun11m8WirelesSirensFragment : BaseFragment, ITableFragmentListener
	{
		#region Constants
		/// <summary>
		/// Column weight total without the repeater column. Headers are 0.5 + 2 + 1 + 1 + 1 = 5.5.
		/// A Crow row is 0.5 + 1.5 + 0.5 (QR) + 1 + 1 + 1 = 5.5.
		/// </summary>
		private const float SIRENS_WEIGHT_SUM = 5.5f;
		private const float REPEATER_WEIGHT_SUM = 1f;
		#endregion

		#region Fields, properties

		private WirelesSirensViewModel model;
		/// <summary>
		/// Identifier field of the row whose QR button was tapped last; OnActivityResult writes the
		/// parsed scan result into it.
		/// </summary>
		private EditText currQrEdit;

		#endregion

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override void OnResume()
		{
			base.OnResume();

			// The "resume" argument defaults to true and is cleared below, so the views are built
			// only on the first resume; later resumes return here instead of adding the same views
			// again.
			if (!Arguments.GetBoolean("resume", true))
				return;

			Arguments.PutBoolean("resume", false);

			try
			{
				// If the current view model is of another type, model stays null and nothing is
				// loaded.
				model = currentViewModel as WirelesSirensViewModel;
				ul.Tag = "Lun11m8WirelesSirensFragment";

				if (model != null)
				{
					model.Update();

					LoadDataFromModel();
				}
			}
			catch (System.Exception)
			{
			}
		}

		protected override void LoadDataFromModel()
		{
			// The warning appears only while CrowOff is false, and the same flag disables the
			// count spinner below.
			if (!model.CrowOff)
			{
				LinearLayout warnRow = UIHelper.CreateRow(MainActivity.Context, 1f);
				#region Add warning 

				View setTextSirenText;
				warnRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.SetTextSiren, 1f, out setTextSirenText));
				((TextView)setTextSirenText).SetTextColor(MainConstants.RED_TEXT_COLOR);

				#endregion
				mainNonScrolledLayout.AddView(warnRow);
			}

			#region Receiver type
			LinearLayout staticTextRow = UIHelper.CreateRow(MainActivity.Context, 1f);
			staticTextRow.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, model.StrReceiverType));
			mainNonScrolledLayout.AddView(staticTextRow);
			#endregion

			#region SirenCount

			LinearLayout siresnCountRow = UIHelper.CreateRow(MainActivity.Context, 2f);
			View textSirenCountStatic;
			siresnCountRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfSirens, 1f, out textSirenCountStatic));
			((TextView)textSirenCountStatic).Gravity = GravityFlags.Right;
			var siresnCountAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesSirensNumbers);
			siresnCountRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context,
				1f,
				siresnCountAdapter,
				model.WirelesSirensNumbers.IndexOf(model.WirelesSirensCount),
				(sender, e) =>
				{
					// Events whose position already matches the stored count are ignored. For
					// example, with numbers {1, 2, 4} and a count of 2 (index 1), choosing
					// position 2 sets the count to 4 and rebuilds the rows.
					if (e.Position != model.WirelesSirensNumbers.IndexOf(model.WirelesSirensCount))
					{
						model.WirelesSirensCount = model.WirelesSirensNumbers[e.Position];
						LoadTable();
					}
				},
					out View siresnCountSpinner
				));
			siresnCountSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
			siresnCountSpinner.SetPadding(0, 0, 0, 0);
			siresnCountSpinner.Enabled = model.CrowOff;
			((Spinner)siresnCountSpinner).SetGravity(GravityFlags.Left);
			mainNonScrolledLayout.AddView(siresnCountRow);

			#endregion

			// Headers sit outside ul, so LoadTable can clear and refill the rows without losing
			// them.
			CreateDataHeaders();

			LoadTable();

			base.LoadDataFromModel();
		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// A scan is applied only for the QR request code, an OK result and non-null data.
			if (requestCode == MainActivity.QR_REQUEST_CODE)
			{
				if (resultCode == (int)Result.Ok)
				{
					if (data != null)
					{
						var barcode = (Android.Gms.Vision.Barcodes.Barcode)data.GetParcelableExtra(ScanActivity.BARCODE_KEY);
						((Activity)MainActivity.Context).RunOnUiThread(() =>
						{
							currQrEdit.Text = ConvertorHelper.ParseCrowIdFromQR(barcode.RawValue);
						});
					}
				}
			}
		}

		private void LoadTable()
		{
			// Clears only the siren rows in ul; the upper section and headers are kept.
			ul.RemoveAllViewsInLayout();

			CreateDataRows();
		}

		private void CreateDataHeaders()
		{
			LinearLayout siresnHeaderRow = UIHelper.CreateHeaderRow(MainActivity.Context, GetColumnsWeight());
			UIHelper.CreateHeaderTextCell(MainActivity.Context, siresnHeaderRow, Language.No_, .5f);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, siresnHeaderRow, Language.Identifier, 2f);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, siresnHeaderRow, Language.ConfirmKeychain, 1f);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, siresnHeaderRow, Language.SirenConfirmation, 1f);
			if (model.ShowRieltaRkiСolumn)
			{
				UIHelper.CreateHeaderTextCell(MainActivity.Context, siresnHeaderRow, Language.Repeater, 1f);
			}
			// Blank header over the table-icon column keeps header weights equal to row weights.
			UIHelper.CreateHeaderTextCell(MainActivity.Context, siresnHeaderRow, string.Empty, 1f);

			mainNonScrolledLayout.AddView(siresnHeaderRow);
		}

		private void CreateDataRows()
		{
			foreach (WirelesSirenViewModel siren in model.WirelesSirens)
			{
				LinearLayout sirenLayout = UIHelper.CreateRow(MainActivity.Context, GetColumnsWeight());

				#region Siren
				sirenLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, siren.NumberTxt.ToString(), .5f));

				// Crow receivers get a numeric field bound to NewWirelesSirenId, narrowed to 1.5
				// to leave room for the 0.5 QR button. Other receivers get a text field bound to
				// WirelesSirenId.
				sirenLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context,
					model.IsCrowReciver ? siren.NewWirelesSirenId : siren.WirelesSirenId,
					model.IsCrowReciver ? 1.5f : 2f,
					model.IsCrowReciver ? InputTypes.ClassNumber : InputTypes.ClassText,
					8,
					(sender, e) =>
					{
						// Each change builds a fresh number-to-NewWirelesSirenId list of all
						// sirens. It is passed with this siren's number to CheckValueExists.
						List<NumValue> list = model.WirelesSirens.Select(z => new NumValue { Num = z.Number, Value = z.NewWirelesSirenId }).ToList();

						if ((model.IsCrowReciver && ValidateHelper.CheckValueExists(sender as EditText, list, siren.Number)) ||
							(!model.IsCrowReciver && ValidateHelper.HexValueARule(sender as EditText, System.Globalization.CultureInfo.CurrentUICulture)))
						{
							if (model.IsCrowReciver)
							{
								if (siren.NewWirelesSirenId != e.Text.ToString())
									siren.NewWirelesSirenId = e.Text.ToString();
							}
							else
							{
								// In the non-Crow case, text that passes the hex rule is stored
								// only when ValidateLength with 8 also passes. Otherwise
								// WirelesSirenId keeps its previous value.
								if (ValidateHelper.ValidateLength(sender as EditText, 8))
								{
									if (siren.WirelesSirenId != e.Text.ToString())
										siren.WirelesSirenId = e.Text.ToString();
								}
							}
						}
					}, out View identifierEdit));

				if (model.IsCrowReciver)
				{
					sirenLayout.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "QR", .5f, null, out View btnQR));

					((Button)btnQR).Click += (async (a, e) =>
					{
						var intent = new Intent(MainActivity.Context, typeof(ScanActivity));
						StartActivityForResult(intent, MainActivity.QR_REQUEST_CODE);

						// The scan's result comes back through OnActivityResult, which writes into
						// this field.
						currQrEdit = identifierEdit as EditText;
					});
				}

				sirenLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, siren.OutsAsSirenKeyFobAck, 1f, (sender, e) =>
				{
					siren.OutsAsSirenKeyFobAck = e.IsChecked;
				}));

				sirenLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, siren.SirenConfirmAck, 1f, (sender, e) =>
				{
					siren.SirenConfirmAck = e.IsChecked;
				}));

				if (model.ShowRieltaRkiСolumn)
				{
					var repeaterZoneNumberSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, siren.RepeaterZonesNumbers);
					sirenLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context,
							1f,
							repeaterZoneNumberSpinnerAdapter,
							siren.RepeaterZonesNumbers.IndexOf(siren.RepeaterZoneNumber),
							(sender, e) =>
							{
								if (e.Position != siren.RepeaterZonesNumbers.IndexOf(siren.RepeaterZoneNumber))
								{
									siren.RepeaterZoneNumber = siren.RepeaterZonesNumbers[e.Position];
								}
							},
							out View repeaterZoneNumberSpinner));
				}

				sirenLayout.AddView(UIHelper.CreateImageCell(MainActivity.Context,
						Resource.Drawable.ic_table,
						1f,
						(sender, e) =>
						{
							// Each tap builds a new popup with a 16-column header and one row of
							// checkboxes for this siren's groups.
							var tableFragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateSirensTableHeaderLayout(), CreateSirensTableDataLayout(siren));
							tableFragment.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
							return;
						})
					);
				#endregion

				ul.AddView(sirenLayout);
			}
		}

		private float GetColumnsWeight()
		{
			// 6.5 is SIRENS_WEIGHT_SUM plus 1 for the repeater column added when
			// ShowRieltaRkiСolumn is true.
			return model.ShowRieltaRkiСolumn ? 6.5f : SIRENS_WEIGHT_SUM;
		}

		private View CreateSirensTableHeaderLayout()
		{
			LinearLayout siresnHeaderRow = UIHelper.CreateHeaderRow(MainActivity.Context, 16f);
			for (int i = 1; i <= 16; i++)
			{
				UIHelper.CreateHeaderTextCell(MainActivity.Context, siresnHeaderRow, i.ToString(), 1f);
			}

			return siresnHeaderRow;
		}

		private View CreateSirensTableDataLayout(WirelesSirenViewModel siren)
		{
			ScrollView dataScrollView = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout dataLayout);

			LinearLayout groupRow = UIHelper.CreateRow(MainActivity.Context, 16f);

			for (int i = 1; i <= 16; i++)
			{
				// Reads the properties Group1 to Group16 by name. Each value is cast to bool, so a
				// non-bool value throws here. Each iteration captures its own propertyInfo, so
				// every checkbox writes only its own group on the siren.
				var propertyValue = MainHelper.GetPropValue(siren, "Group" + i.ToString(), out System.Reflection.PropertyInfo propertyInfo);

				groupRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)propertyValue, 1f, (sender, e) =>
				{
					propertyInfo.SetValue(siren, e.IsChecked);
				}));
			}
			dataLayout.AddView(groupRow);

			return dataScrollView;
		}

		/// <summary>
		/// Nothing to do on close, because the group checkboxes have already written their values
		/// to the siren.
		/// </summary>
		public void OnTableFragmentClose(View sender)
		{
		}
	}
}
