/*
 * Builds the additional-settings screen for the Lun29C 4G device from an AdditionalViewModel. It
 * shows a remote-configuration checkbox, an installer password, a USB remote-configuration
 * checkbox and a time-synchronisation block. OnResume builds the views once, and each widget's
 * handler then writes straight back into the model. In the time block, three radio choices decide
 * through CheckTimeSyncVisibility whether the CCP time-zone panel, the SNTP server panel or
 * neither is shown. Both panels edit the same SyncTimeCorrection value.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using NorbeRex.Lun29C_4G.ViewModel;
using System;
using System.Collections.Generic;

namespace Configurator.AndroidMobile
{
    public class Lun29C4GAdditionalFragment : BaseFragment
    {
        private const int MIN_DURATION = 1,
            MAX_DURATION = 65535;
        /// <summary>
        /// These are the CCP and SNTP panels. CreateTimeSyncUI creates them and
        /// CheckTimeSyncVisibility toggles them, so that method can only run once both exist.
        /// </summary>
        private LinearLayout cmsLayout,  sntpLayout;
        private AdditionalViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" argument defaults to true, so the first resume builds the screen.
            // Setting it to false keeps later resumes from adding a second copy of every view.
            // Because the flag is cleared before the cast, a currentViewModel of another type
            // leaves the screen empty and later resumes do not retry.
            if (!Arguments.GetBoolean("resume", true))
                return;
            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as AdditionalViewModel;
                ul.Tag = "Lun29C4GAdditionalFragment";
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
            var remoteConfigCb = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.AllowRemoteConfig , model.EnableRemoteConfig ,
               (sender, e) =>
               {
                   model.EnableRemoteConfig = e.IsChecked;
               }, false);
            remoteConfigCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(remoteConfigCb);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.PasswordInstaller));
            // The password is stored only when ValidateLengthWithEmpty accepts the text against a
            // length of 4. Otherwise the model keeps its previous value.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.MasterPassword, MAX_LEN04, Android.Text.InputTypes.ClassNumber,
                                                      (sender, e) =>
                                                      {
                                                          if (ValidateHelper.ValidateLengthWithEmpty((sender as EditText), 4))
                                                              model.MasterPassword =  e.Text.ToString();
                                                      }));

            var remoteConfigUsbCb = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.EnableRemoteConfigUSB , model.EnableRemoteConfigUSB ,
                (sender, e) =>
                {
                    model.EnableRemoteConfigUSB = e.IsChecked;
                }, false);

            remoteConfigUsbCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(remoteConfigUsbCb);

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            CreateTimeSyncUI();
            

            base.LoadDataFromModel();
        }

        private void CreateTimeSyncUI()
        {
            var titleSync = UIHelper.CreateRow(MainActivity.Context, 1);
            titleSync.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.AddTimeSynchr, 1));
            ul.AddView(titleSync);

            cmsLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            sntpLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // Each handler stores its own flag whether the button is being checked or cleared.
            // Only a checking event changes which panel is visible, so the event for the button
            // being cleared cannot hide the panel just shown. The labels passed here must equal
            // the strings CheckTimeSyncVisibility compares against, including the literal "SNTP".
            var listRadButtons = new List<RadioButtonItem>()
           {
               new RadioButtonItem(Languages.Language.BtNotUse, model.BtNotUse, true, GravityFlags.Left,
                   (sender, e) =>
                    {
                        model.BtNotUse = e.IsChecked;
                        if (e.IsChecked)
                            CheckTimeSyncVisibility(string.Empty);
                    }),
               new RadioButtonItem(Languages.Language.CCP, model.BtPcn, model.EnableBtPcn, GravityFlags.Left,
                   (sender, e) =>
                   {
                       model.BtPcn = e.IsChecked;
                       if (e.IsChecked)
                          CheckTimeSyncVisibility(Languages.Language.CCP);
                   }),
               new RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, GravityFlags.Left,
                   (sender, e) =>
                   {
                       model.BtSntp = e.IsChecked;
                       if (e.IsChecked)
                          CheckTimeSyncVisibility("SNTP");
                   })
           };
            var rbGroup = UIHelper.CreateRadioGroup( MainActivity.Context, Orientation.Horizontal, listRadButtons);
            (rbGroup as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
            ul.AddView(rbGroup);

            cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.TimeZoneOffsetCCP));
            var timeZoneAdapter1 = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
            // The CCP spinner starts at the index of the current SyncTimeCorrection in TimeZones
            // and writes the selected entry back on every selection.
            cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, timeZoneAdapter1, model.TimeZones.IndexOf(model.SyncTimeCorrection), (sender, e) =>
            {
                model.SyncTimeCorrection = model.TimeZones[e.Position];
            }));

            var spAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

            var headRow = UIHelper.CreateRow(MainActivity.Context, 3);
            headRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ServerSntpIp, 1));
            headRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Port, 1));
            headRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.TimeZoneToUTC + " ," + Languages.Language.Hours, 1));
            sntpLayout.AddView(headRow);

            var dataRow = UIHelper.CreateRow(MainActivity.Context, 3);
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SntpIp, 1, Android.Text.InputTypes.ClassText, 0,
                (sender, e) =>
                {
                    model.SntpIp = e.Text.ToString();
                }));
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PortSntp.ToString(), 1, Android.Text.InputTypes.ClassNumber, 5,
                      (sender, e) =>
                      {
                          // The property name reaches PortChange as a string literal, which the
                          // compiler does not check against the model's PortSntp property.
                          DataChangeHelper.PortChange((sender as EditText), model, "PortSntp");
                      }));
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, spAdapter,
                                                       model.TimeZones.IndexOf(model.SyncTimeCorrection),
                                                       (sender, e) =>
                                                       {
                                                           // This spinner shares SyncTimeCorrection with the
                                                           // CCP spinner and writes only when the chosen
                                                           // position differs from that value's current index.
                                                           // Example: if the value sits at index 3, picking 3
                                                           // writes nothing, while picking 5 sets it to
                                                           // TimeZones[5].
                                                           if (e.Position != model.TimeZones.IndexOf(model.SyncTimeCorrection))
                                                               model.SyncTimeCorrection = model.TimeZones[e.Position];
                                                       }));
            sntpLayout.AddView(dataRow);

            // Applies the saved choice before the panels are attached. If both flags are set,
            // BtPcn wins over BtSntp; if neither is set, the empty string hides both panels.
            CheckTimeSyncVisibility(model.BtPcn ? Languages.Language.CCP : model.BtSntp ? "SNTP" : string.Empty);

            ul.AddView(cmsLayout);
            ul.AddView(sntpLayout);
        }

        /// <summary>
        /// Hides both panels, then shows the one whose label matches. Example: "SNTP" shows only
        /// sntpLayout, while string.Empty or any other text leaves both hidden.
        /// </summary>
        private void CheckTimeSyncVisibility(string checkedBtnName)
        {
            cmsLayout.Visibility = ViewStates.Gone;
            sntpLayout.Visibility = ViewStates.Gone;
            if (checkedBtnName == Languages.Language.CCP)
                cmsLayout.Visibility = ViewStates.Visible;
            if (checkedBtnName == "SNTP")
                sntpLayout.Visibility = ViewStates.Visible;
        }
    }
}
