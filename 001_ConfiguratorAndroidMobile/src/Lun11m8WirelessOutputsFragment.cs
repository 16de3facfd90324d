/*
 * Builds the wireless-outputs settings screen from a WirelessOutputsViewModel and writes the
 * user's edits back into that model and its per-output view models. OnResume runs the build once
 * per Arguments flag: it calls model.Update, then LoadDataFromModel adds the warning and receiver
 * rows before CreateUI adds the output-count spinner and a Basic/Additional radio group. Picking a
 * radio button or a new count clears _headerLayout and ul, then refills them with the matching
 * header and one set of rows per output. Each Basic row's table icon opens a TableFragment of 16
 * group checkboxes, which are bound to the output by reflection.
 */
namespace Configurator.AndroidMobile
{
	using System;
	using System.Globalization;
	using Android.Content;
	using Android.OS;
	using Android.Widget;
	using Android.Views;
	using Helpers;
	using System.Collections.Generic;
	using NorbeRex.Lun11Mod8.ViewModel;
	using System.Reflection;
	using Constants;
	using Fragments;

	public class Lun11m8WirelessOutputsFragment : BaseFragment
	{
		/// <summary>
		/// Holds the column header for the current view; it is emptied and refilled on each switch
		/// between Basic and Additional.
		/// </summary>
		LinearLayout _headerLayout;
		/// <summary>
		/// Set in OnResume. LoadDataFromModel and everything it builds assume this is non-null, so
		/// they only run after the null check there.
		/// </summary>
		WirelessOutputsViewModel model;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override void OnResume()
		{
			base.OnResume();

			// The flag defaults to true, so only the first resume builds the screen. Setting it
			// false stops later resumes from appending a second copy of every row to
			// mainNonScrolledLayout.
			if (!Arguments.GetBoolean("resume", true))
			{
				return;
			}

			Arguments.PutBoolean("resume", false);

			try
			{
				// If currentViewModel is not a WirelessOutputsViewModel, the cast gives null and
				// no rows are built.
				model = currentViewModel as WirelessOutputsViewModel;

				ul.Tag = "Lun11m8WirelessOutputsFragment";

				if (model != null)
				{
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
			// When CrowOff is false, model.SetTextOutputs is shown in red and the count spinner
			// below stays disabled, so the count cannot be changed.
			if (!model.CrowOff)
			{
				LinearLayout oldWarning = UIHelper.CreateRow(MainActivity.Context, 1f);

				oldWarning.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.SetTextOutputs, 1f, out View warningTextView));
				(warningTextView as TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);

				mainNonScrolledLayout.AddView(oldWarning);
			}
			
			LinearLayout recieverTypeRow = UIHelper.CreateRow(MainActivity.Context, 1f);

			recieverTypeRow.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, model.StrReceiverType));

			mainNonScrolledLayout.AddView(recieverTypeRow);

			CreateUI();

			// The base call comes after this fragment's own rows, so those rows sit above anything
			// the base adds.
			base.LoadDataFromModel();
		}

		void CreateUI()
		{
			_headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

			LinearLayout controlButtonlayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
			controlButtonlayout.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1f);
			controlButtonlayout.SetGravity(GravityFlags.CenterHorizontal);

			View countTextView = UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.NumberOfOutputs);

			countTextView.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

			controlButtonlayout.AddView(countTextView);

			var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesOutputsNumbers);

			View countSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.WirelesOutputsNumbers.IndexOf(model.WirelesOutputsCount),
				new EventHandler<AdapterView.ItemSelectedEventArgs>((sender, e) =>
				{
					// The guard skips selections that match the current count, so the initial
					// selection does not trigger a rebuild. With numbers {1,2,3} and count 2,
					// position 1 is ignored, while position 2 sets the count to 3 and rebuilds the
					// rows from model.WirelesOutputs.
					if (e.Position != model.WirelesOutputsNumbers.IndexOf(model.WirelesOutputsCount))
					{
						model.WirelesOutputsCount = model.WirelesOutputsNumbers[e.Position];

						ClearLayouts();
						CreateBaseHeader();
						CreateBaseData();
					}
				}));

			countSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
			countSpinner.SetPadding(40, 0, 0, 0);
			countSpinner.Enabled = model.CrowOff;
			controlButtonlayout.AddView(countSpinner);

			List<Model.RadioButtonItem> radioButtons = new List<Model.RadioButtonItem>();
			radioButtons.Add(new Model.RadioButtonItem(Languages.Language.Basic, true, true, GravityFlags.CenterVertical, new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) =>
			{
				if (_headerLayout != null && e.IsChecked)
				{
					ClearLayouts();
					CreateBaseHeader();
					CreateBaseData();
				}
			})));

			radioButtons.Add(new Model.RadioButtonItem(Languages.Language.Additional, false, true, GravityFlags.CenterVertical, new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) =>
			{
				if (_headerLayout != null && e.IsChecked)
				{
					ClearLayouts();
					CreateAdditionalHeader();
					CreateAdditionalData();
				}
			})));

			View radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, radioButtons);
			// The chained assignment gives the radio group and the count layout the same weight-1
			// parameters, replacing those set earlier. Inside the 2f row, each one therefore takes
			// half the width.
			radioGroup.LayoutParameters = controlButtonlayout.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1f);
			(radioGroup as RadioGroup).SetGravity(GravityFlags.Center);
			radioGroup.SetBackgroundColor(Android.Graphics.Color.White);

			LinearLayout buttonRadioRow = UIHelper.CreateRow(MainActivity.Context, 2f);

			buttonRadioRow.AddView(controlButtonlayout);
			buttonRadioRow.AddView(radioGroup);

			mainNonScrolledLayout.AddView(buttonRadioRow);

			mainNonScrolledLayout.AddView(_headerLayout);
		}

		/// <summary>
		/// Both containers must be emptied before a rebuild, or the new header and rows would stack
		/// under the old ones.
		/// </summary>
		void ClearLayouts()
		{
			_headerLayout.RemoveAllViews();
			ul.RemoveAllViews();
		}

		void CreateBaseHeader()
		{
			// The cell weights 2+4+1 add up to the row's 7f, and each data row in CreateBaseData
			// uses the same split so the columns line up.
			LinearLayout rowLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 7f);

			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowLayout, Languages.Language.GroupNum + System.Environment.NewLine + Languages.Language.OutputNum, 2f);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowLayout, Languages.Language.OutputType, 4f);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowLayout, String.Empty, 1f);

			_headerLayout.AddView(rowLayout);
		}

		void CreateAdditionalHeader()
		{
			LinearLayout rowLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 7f);

			// These weights add up to 2+2+3=7, matching the edit cells in CreateAdditionalData.
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowLayout, Languages.Language.ExitDelayOuts, 2f);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowLayout, Languages.Language.ExitTimeOuts, 2f);
			UIHelper.CreateHeaderTextCell(MainActivity.Context, rowLayout, Languages.Language.OutsDescription, 3f);

			_headerLayout.AddView(rowLayout);
		}

		void CreateBaseData()
		{
			foreach (var out_data in model.WirelesOutputs)
			{
				LinearLayout rowLayout = UIHelper.CreateRow(MainActivity.Context, 7f);

				var typeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.Types);
				var groupNumAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.ZonesNumbers);

				rowLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(out_data.Number, "WrlsOutsLun11m3456"), 2f));
				// The same position guard as the count spinner, so only a real change of selection
				// writes Type.
				rowLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4f, typeAdapter, out_data.Types.IndexOf(out_data.Type),
				new EventHandler<AdapterView.ItemSelectedEventArgs>((sender, e) =>
				{
					if (e.Position != out_data.Types.IndexOf(out_data.Type))
					{
						out_data.Type = out_data.Types[e.Position];
					}
				})));

				rowLayout.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.icon_table, 1f, new EventHandler((sender, e) =>
				{
					// The header and checkbox layouts are built fresh on every click, and the
					// checkbox layout is bound to the out_data captured for this row.
					var tableFragment = new TableFragment(sender as View,
					                                      String.Empty,
					                                      TableFragment.TAG,
					                                      CreateOutputsTableHeaderLayout(),
					                                      CreateOutputsTableDataLayout(out_data));

					tableFragment.Show((MainActivity.Context as MainActivity).SupportFragmentManager, TableFragment.TAG);
				})));

				ul.AddView(rowLayout);

				// The caption row and the edit row below it each hold two 1f cells in a 2f row, so
				// Identifier and Repeater sit above their fields.
				LinearLayout rowCaptions = UIHelper.CreateRow(MainActivity.Context, 2f);

				View textIdCap;
				View textRepCap;

				rowCaptions.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Identifier, 1f,out textIdCap));
				(textIdCap as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

				rowCaptions.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Repeater, 1f, out textRepCap));
				(textRepCap as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

				ul.AddView(rowCaptions);

				LinearLayout rowLayout2 = UIHelper.CreateRow(MainActivity.Context, 2f);

				rowLayout2.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.WirelessOutputId, 1f, Android.Text.InputTypes.ClassText, 8,
				new EventHandler<Android.Text.TextChangedEventArgs>((sender, e) =>
				{
					// The ID is stored only if CrowRecieverType is true, the text passes the hex
					// rule and the length check for 8, and it differs from the stored value.
					// Otherwise the field can show text that the model never receives.
					if (model.CrowRecieverType && ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture) && ValidateHelper.ValidateLength(sender as EditText, 8) && out_data.WirelessOutputId != e.Text.ToString())
					{
						out_data.WirelessOutputId = e.Text.ToString();
					}
				})));

				var repeaterNumberAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.RepeaterZonesNumberList);

				// CreateSpinnerCell returns the cell to add to the row and also returns
				// bindingView through out. Only bindingView gets the padding, the enabled state
				// from IsRepeaterEnabled and the wrap-content parameters.
				View spinnerNumbers = UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, repeaterNumberAdapter, out_data.RepeaterZonesNumberList.IndexOf(out_data.RepeaterZoneNumber),
				new EventHandler<AdapterView.ItemSelectedEventArgs>((sender, e) =>
				{
					if (e.Position != out_data.RepeaterZonesNumberList.IndexOf(out_data.RepeaterZoneNumber))
					{
						out_data.RepeaterZoneNumber = out_data.RepeaterZonesNumberList[e.Position];
					}
				}), out View bindingView);

				bindingView.SetPadding(0, 0, 0, 0);
				bindingView.Enabled = out_data.IsRepeaterEnabled;
				bindingView.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

				rowLayout2.AddView(spinnerNumbers);

				ul.AddView(rowLayout2);
				ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
			}
		}

		void CreateAdditionalData()
		{
			foreach (var out_data in model.WirelesOutputs)
			{
				LinearLayout rowLayout = UIHelper.CreateRow(MainActivity.Context, 7f);
				View exitEditText = null;

				// The field is limited to 3 digits, and only text accepted by ValidateInterval for
				// 0..600 is converted to ushort and stored. For example, "600" is stored, while a
				// rejected "700" leaves ExitDelayOuts unchanged.
				rowLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.ExitDelayOuts.ToString(), 2f, Android.Text.InputTypes.ClassNumber, 3,
				new EventHandler<Android.Text.TextChangedEventArgs>((sender, e) =>
				{
					if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
					{
						out_data.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
					}
				}), out exitEditText));

				// Both exit fields are editable only when IsOutsForbiddenZones is true for this
				// output.
				exitEditText.Enabled = out_data.IsOutsForbiddenZones;
				View exitTimeView;

				rowLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.ExitTimeOuts.ToString(), 2f, Android.Text.InputTypes.ClassNumber, 3,
				new EventHandler<Android.Text.TextChangedEventArgs>((sender, e) =>
				{
					if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
					{
						out_data.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
					}
				}), out exitTimeView));

				exitTimeView.Enabled = out_data.IsOutsForbiddenZones;

				rowLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.TextOut, 3f, Android.Text.InputTypes.ClassText, 15,
				new EventHandler<Android.Text.TextChangedEventArgs>((sender, e) =>
				{
					// Any change is stored with no validation; the only limit is the 15-character
					// cap passed to the edit cell.
					out_data.TextOut = e.Text.ToString();
				})));

				ul.AddView(rowLayout);
			}
		}

		View CreateOutputsTableHeaderLayout()
		{
			// The labels 1..16 match the Group1..Group16 checkboxes that
			// CreateOutputsTableDataLayout builds in the same order.
			LinearLayout rowLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 16);

			for (int i = 1; i <= 16; i++)
			{
				UIHelper.CreateHeaderTextCell(MainActivity.Context, rowLayout, i.ToString(), 1f);
			}

			return rowLayout;
		}

		View CreateOutputsTableDataLayout(WirelessOutputViewModel output)
		{
			LinearLayout innerLayout;
			// The row is added to innerLayout, but the scroll view wrapping it is what gets
			// returned.
			ScrollView dataLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out innerLayout);

			LinearLayout rowLayout = UIHelper.CreateRow(MainActivity.Context, 16);

			for (int i = 1; i <= 16; i++)
			{
				// pi is declared inside the loop, so each checkbox handler captures the
				// PropertyInfo for its own Group property. A single shared variable would leave
				// every handler writing the last one read, Group16.
				PropertyInfo pi;
				object value = MainHelper.GetPropValue(output, "Group" + i.ToString(), out pi);
				// IsGroupCheckEnabled is read again on each pass and enables or disables all 16
				// boxes alike. Both casts below require these properties to hold bool values.
				object enabled = MainHelper.GetPropValue(output, "IsGroupCheckEnabled");

				View inView;

				rowLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, String.Empty, (bool)value, 1f,
									  new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) =>
					{
						pi.SetValue(output, e.IsChecked);
					}), out inView));

				inView.Enabled = (bool)enabled;
			}

			innerLayout.AddView(rowLayout);

			return dataLayout;
		}
	}
}
