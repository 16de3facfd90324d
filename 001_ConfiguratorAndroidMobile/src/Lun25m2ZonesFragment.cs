using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Text;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun25Mod2.ViewModel;
using Android.Graphics;
using Languages;
using Android.Util;
using Configurator.AndroidMobile.Model;
using Configurator.AndroidMobile.Adapters;

namespace Configurator.AndroidMobile
{
    class Lun25m2ZonesFragment : BaseFragment
    {
        const float ZONES_WEIGHT_SUM = 6.5f;
        ZonesViewModel model;
 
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
                model = currentViewModel as ZonesViewModel;

                ul.Tag = new Java.Lang.String("Lun25m2ZonesFragment");

                if (model != null)
                {
                    model.Update();

                    LoadDataFromModel();
                }
            }
            catch (Exception) { }
        }

        protected override void LoadDataFromModel()
        {
            var context = MainActivity.Context;
            Orientation orientation = (Orientation)0;

            List<RadioButtonItem> buttonItems = new List<RadioButtonItem>();
            buttonItems.Add(new RadioButtonItem(Language.Zones, true, true, GravityFlags.CenterVertical, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e) {
                if (e.IsChecked)
                {
                    ul.RemoveAllViews();
                    CreateZonesDataRows();
                }                
            }));
            buttonItems.Add(new RadioButtonItem(Language.DoublingZones, false, true, GravityFlags.CenterVertical, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e) {
                if (e.IsChecked)
                {
                    ul.RemoveAllViews();
                    CreateAddZonesDataRows();

                }
            }));
            View radioGroup = UIHelper.CreateRadioGroup(context, orientation, buttonItems);
            ((LinearLayout)((RadioGroup)radioGroup)).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Color.White);

            mainNonScrolledLayout.AddView(radioGroup);

            CreateHeaders();

            base.LoadDataFromModel();
        }

        private void CreateHeaders()
        {
            LinearLayout layHeader = UIHelper.CreateHeaderRow(MainActivity.Context, ZONES_WEIGHT_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, layHeader, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layHeader, Language.Quiet, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layHeader, Language.Bypass, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layHeader, Language.Group, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layHeader, Language.ZoneDescription, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layHeader, Language.DoorBell, 1f);
            
            mainNonScrolledLayout.AddView(layHeader);
        }

        private void CreateZonesDataRows()
        {
            foreach (ZoneViewModel zone in model.ZonesList)
            {
                zone.Update();

                LinearLayout rowData = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);

                View txt;
                rowData.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f, out txt));
                (txt as TextView).SetTypeface(null, TypefaceStyle.Bold);
                (txt as TextView).SetTextSize(ComplexUnitType.Dip, 20);

                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e) {
                    zone.ArmReadyBypass = e.IsChecked;
                }, false);
                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    zone.Silent = e.IsChecked;
                }, false);

                var typeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                var adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

                LinearLayout ll = UIHelper.CreateCellLayout(MainActivity.Context, 1f, silentCheckbox);
                rowData.AddView(ll);

                silentCheckbox.Enabled = zone.IsEnabledSilent;
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                ll = UIHelper.CreateCellLayout(MainActivity.Context, 1f, bypassCheckbox);
                rowData.AddView(ll);

                rowData.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1f, InputTypes.ClassNumber, 1, delegate (Object sender, TextChangedEventArgs e)
                {
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 2))
                    {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
                    }
                }));

                rowData.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 2f, InputTypes.ClassText, 20, delegate (Object sender, TextChangedEventArgs e) {
                    zone.TextSms = e.Text.ToString();
                }));

                rowData.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 1f, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e) {
                    zone.DoorBell = e.IsChecked;
                }));

                LinearLayout layTypeLine = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);
                layTypeLine.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

                View ztTxt;

                layTypeLine.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ZoneType, 2f, out ztTxt));
                (ztTxt as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                View ltTxt;

                layTypeLine.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.LineType, 4f, out ltTxt));
                (ltTxt as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                LinearLayout layTypeLineData = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);

                layTypeLineData.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

                View ztSpinner;

                layTypeLineData.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2f, typeAdapter, zone.Types.IndexOf(zone.Type), delegate (Object sender, AdapterView.ItemSelectedEventArgs e) {
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];
                        bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                        (bypassCheckbox as CheckBox).Checked = zone.ArmReadyBypass;
                        (silentCheckbox as CheckBox).Checked = zone.Silent;
                        silentCheckbox.Enabled = zone.IsEnabledSilent;
                        UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                    }
                }, out ztSpinner));

                ztSpinner.SetPadding(0, 0, 0, 0);

                View ltSpinner;

                layTypeLineData.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4f, adapterLineType, zone.Lines.IndexOf(zone.Line), delegate (Object sender, AdapterView.ItemSelectedEventArgs e) {
                    if (e.Position != zone.Lines.IndexOf(zone.Line))
                    {
                        zone.Line = zone.Lines[e.Position];
                    }
                }, out ltSpinner));

                ltSpinner.SetPadding(0, 0, 0, 0);

                ul.AddView(rowData);
                ul.AddView(layTypeLine);
                ul.AddView(layTypeLineData);
                ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            }
        }

        private void CreateAddZonesDataRows()
        {
            foreach (AddZoneViewModel zone in model.AddZonesList)
            {
                LinearLayout rowData = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);

                View txt;
                rowData.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f, out txt));
                (txt as TextView).SetTypeface(null, TypefaceStyle.Bold);
                (txt as TextView).SetTextSize(ComplexUnitType.Dip, 20);

                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e) {
                    zone.ArmReadyBypass = e.IsChecked;
                }, false);
                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e) {
                    zone.Silent = e.IsChecked;
                }, false);

                var typeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                var adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

                LinearLayout ll = UIHelper.CreateCellLayout(MainActivity.Context, 1f, silentCheckbox);
                rowData.AddView(ll);

                silentCheckbox.Enabled = zone.IsEnableZoneLine;
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                ll = UIHelper.CreateCellLayout(MainActivity.Context, 1f, bypassCheckbox);
                rowData.AddView(ll);

                View groupEditText;

                rowData.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1f, InputTypes.ClassNumber, 1, delegate (Object sender, TextChangedEventArgs e)
                {
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 2))
                    {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
                    }
                }, out groupEditText));

                groupEditText.Enabled = zone.IsEnableZoneLine;

                View textEditText;

                rowData.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 2f, InputTypes.ClassText, 20, delegate (Object sender, TextChangedEventArgs e) {
                    zone.TextSms = e.Text.ToString();
                }, out textEditText));

                textEditText.Enabled = zone.IsEnableZoneLine;

                View dbCheckBox;

                rowData.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 1f, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e) {
                    zone.DoorBell = e.IsChecked;
                }, out dbCheckBox));

                dbCheckBox.Enabled = zone.IsEnableZoneLine;

                LinearLayout layTypeLine = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);
                layTypeLine.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

                View ztTxt;

                layTypeLine.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ZoneType, 2f, out ztTxt));
                (ztTxt as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                View ltTxt;

                layTypeLine.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.LineType, 4f, out ltTxt));
                (ltTxt as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                LinearLayout layTypeLineData = UIHelper.CreateRow(MainActivity.Context, ZONES_WEIGHT_SUM);

                layTypeLineData.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

                View ztSpinner;

                layTypeLineData.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2f, typeAdapter, zone.Types.IndexOf(zone.Type), delegate (Object sender, AdapterView.ItemSelectedEventArgs e) {
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];
                    }

                    bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                    (bypassCheckbox as CheckBox).Checked = zone.ArmReadyBypass;
                    (silentCheckbox as CheckBox).Checked = zone.Silent;
                }, out ztSpinner));

                ztSpinner.SetPadding(0, 0, 0, 0);
                ztSpinner.Enabled = zone.IsEnableZoneLine;

                View ltSpinner;

                layTypeLineData.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4f, adapterLineType, zone.Lines.IndexOf(zone.Line), delegate (Object s, AdapterView.ItemSelectedEventArgs e) {
                    
                }, out ltSpinner));

                ltSpinner.SetPadding(0, 0, 0, 0);
                ltSpinner.Enabled = false;

                ul.AddView(rowData);
                ul.AddView(layTypeLine);
                ul.AddView(layTypeLineData);
                ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            }
        }
    }
}
