/*
 * Builds a single scrolling settings form for a LAN/Wi-Fi communication module from a
 * LanComViewModel. Each field is written back into the model as the user edits it, and only after
 * its validator accepts it. OnResume builds the form once per Arguments bundle. LoadDataFromModel
 * adds the work mode, Wi-Fi and DHCP parts, then calls CreateLanUI and CreateMainUI. Controls
 * created there are kept in fields so that the DHCP toggle and the operator "Use" button can
 * change them later. Visibility of the Wi-Fi rows, the static-address rows and the video rows
 * follows model flags both at build time and on later toggles.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using NorbeRex.Lun11Mod3.ViewModel;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Constants;

namespace Configurator.AndroidMobile
{
    public class Lun11m3LanComFragment : BaseFragment
    {
        #region -- Enums & Consts --

        /// <summary>
        /// Bounds for the Wi-Fi password. An entry shorter than 6 or longer than 32 characters is
        /// never written to the model. PASS_MAX_LEN is also passed as the length argument of the
        /// video address cell.
        /// </summary>
        private const int PASS_MIN_LEN = 6;
        private const int PASS_MAX_LEN = 32;

        #endregion

        #region -- Fields  --

        /// <summary>
        /// Controls kept after the form is built so the operator "Use" handler can overwrite their
        /// contents. They are filled through the out parameters of UIHelper calls in
        /// LoadDataFromModel, CreateLanUI and CreateMainUI.
        /// </summary>
        private View FirstIPView;
        private View SecondIPView;
        private View FirstPortView;
        private View SecondPortView;
        private View DHCPView;
        private View SelfIPView;
        private View GateWayView;
        private View SubNetMaskView;
        private View PrimaryDNSView;
        private View SecondaryDNSView;

        /// <summary>
        /// Static addressing rows, shown only while DHCP is off. SetLanComComponentsVisibility uses
        /// them, so they must exist before it is called.
        /// </summary>
        private LinearLayout lancomHeaderRow;
        private LinearLayout lancomDataRow;
        private LinearLayout lancomDNSHeaderRow;
        private LinearLayout lancomDNSDataRow;

        /// <summary>
        /// Set from currentViewModel on resume. It is null when the current view model is not a
        /// LanComViewModel, and in that case no form is built.
        /// </summary>
        LanComViewModel model;

        #endregion

        #region -- Overrides --

        public override void OnResume ()
        {
            base.OnResume ();
            // The "resume" flag defaults to true and is cleared on the first pass, so the form is
            // built only once for these Arguments. Later resumes return here and leave the
            // existing views as they are.
            if (!Arguments.GetBoolean ("resume", true)) return;
            Arguments.PutBoolean ("resume", false);

            // Any exception during setup is swallowed. A failure part way through leaves whatever
            // views were already added to ul.
            try {
                model = currentViewModel as LanComViewModel;
                ul.Tag = (Java.Lang.Object) "Lun11m3LanComFragment";
                ul.SetPadding (10, 10, 10, 10);

                if (model != null) {
                    model.Update ();
                    LoadDataFromModel ();
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Refreshes the model, then adds all controls to ul in display order. Each control's
        /// handler writes user changes straight into the model.
        /// </summary>
        protected override void LoadDataFromModel ()
        {
            model.Update ();
            // These locals are captured by the work mode handler before they are assigned further
            // down. C# closures capture the variable, not its value, so the handler sees the later
            // assignments. It stays inactive while any of them is still null.
            View wifiConSpinner = null;
            View wifiTextView = null;

            LinearLayout wifiHeaderRow = null;
            LinearLayout wifiDataRow = null;

            // Проверка на альтернативные прошивки
            if (!model.IsNotAlternativeTesting) {
                View altFirmwareInfo = UIHelper.CreateDefaultText (MainActivity.Context, Languages.Language.AlternativeTestWarning);
                ((TextView) altFirmwareInfo).SetTextColor (MainConstants.RED_TEXT_COLOR);
                ul.AddView (altFirmwareInfo);
            }

            LinearLayout workmodeRow = UIHelper.CreateRow (MainActivity.Context, 2f);
            workmodeRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.WorkMode));
            // When the module has no LAN/Wi-Fi channel priority setting, a disabled placeholder
            // text takes the place of the work mode spinner.
            if (model.IsSetLanWifiInChannelPriority) {
                var workmodeAdapter = UIHelper.GetSpinnerAdapter (MainActivity.Context, model.WorkModeList);
                workmodeRow.AddView (UIHelper.CreateSpinnerCell (MainActivity.Context, 1f, workmodeAdapter,
                     model.WorkModeList.IndexOf (model.WorkMode), (sender, e) => {
                         // Selecting the entry that is already current does nothing, so repeated
                         // or initial selection events do not rewrite the model.
                         if (e.Position != model.WorkModeList.IndexOf (model.WorkMode)) {
                             model.WorkMode = model.WorkModeList [e.Position];
                             if (wifiConSpinner != null && wifiTextView != null && wifiHeaderRow != null && wifiDataRow != null) {
                                 // WiFiON is read after WorkMode is assigned, so the four Wi-Fi
                                 // controls follow whatever the model reports for the new mode.
                                 wifiConSpinner.Visibility = (model.WiFiON) ? ViewStates.Gone : ViewStates.Visible;
                                 wifiTextView.Visibility = (model.WiFiON) ? ViewStates.Gone : ViewStates.Visible;
                                 wifiHeaderRow.Visibility = (model.WiFiON) ? ViewStates.Gone : ViewStates.Visible;
                                 wifiDataRow.Visibility = (model.WiFiON) ? ViewStates.Gone : ViewStates.Visible;
                             }
                         }
                     }));
            } else {
                workmodeRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.WirelesZones_Unused, 1f, out View layoutFakeWorkModeInfo));
                layoutFakeWorkModeInfo.Enabled = false;
            }
            ul.AddView (workmodeRow);

            LinearLayout wifiConnectionRow = UIHelper.CreateRow (MainActivity.Context, 2f);
            wifiConnectionRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.Connector, 1f, out wifiTextView));
            // Initial visibility uses the same rule as the work mode handler: Wi-Fi controls are
            // hidden while WiFiON is true.
            wifiTextView.Visibility = (model.WiFiON) ? ViewStates.Gone : ViewStates.Visible;

            var wifiConnectionAdapter = UIHelper.GetSpinnerAdapter (MainActivity.Context, model.WifiConnectionList);
            wifiConnectionRow.AddView (UIHelper.CreateSpinnerCell (MainActivity.Context, 1f, wifiConnectionAdapter,
                model.WifiConnectionList.IndexOf (model.WifiOutConnection), (sender, e) => {
                    // Ignores selection of the current connection for the same reason as the work
                    // mode spinner.
                    if (e.Position != model.WifiConnectionList.IndexOf (model.WifiOutConnection)) {
                        model.WifiOutConnection = model.WifiConnectionList [e.Position];
                    }
                }, out wifiConSpinner));
            wifiConSpinner.Visibility = (model.WiFiON) ? ViewStates.Gone : ViewStates.Visible;

            ul.AddView (wifiConnectionRow);

            wifiHeaderRow = UIHelper.CreateRow (MainActivity.Context, 2.0f);
            wifiHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.AccessPointName));
            wifiHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.PasswordWiFi));

            wifiHeaderRow.Visibility = (model.WiFiON) ? ViewStates.Gone : ViewStates.Visible;
            ul.AddView (wifiHeaderRow);


            wifiDataRow = UIHelper.CreateRow (MainActivity.Context, 2.0f);
            wifiDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.WifiAPN, 1f, InputTypes.ClassText, 0,
                (sender, e) => {
                    model.WifiAPN = e.Text.ToString ();
                }));
            wifiDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.WifiPassword, 1f, InputTypes.ClassText | InputTypes.TextVariationPassword,
                PASS_MAX_LEN,
                (sender, e) => {
                    // The password is stored only if its length is within 6..32 and the password
                    // rule also accepts it. For example, "abc12" (5 characters) fails the length
                    // check and the model keeps its previous password.
                    if (ValidateHelper.LengthCheckRule (sender as EditText, PASS_MIN_LEN, PASS_MAX_LEN)) {
                        if (ValidateHelper.WifiPasswordValidationRule (sender as EditText))
                            model.WifiPassword = e.Text.ToString ();
                    }
                }, out View PassView));
            (PassView as EditText).TransformationMethod = new PasswordTransformationMethod ();
            wifiDataRow.Visibility = (model.WiFiON) ? ViewStates.Gone : ViewStates.Visible;

            ul.AddView (wifiDataRow);

            // The local DHCPView shadows the field of the same name. It is copied into the field
            // below so that the operator "Use" handler can toggle it.
            View DHCPView = UIHelper.CreateCheckbox (MainActivity.Context, Languages.Language.UseDHCP, model.DHCP, (sender, e) => {
                model.DHCP = e.IsChecked;
                // Checked means the address comes from DHCP, so the static IP, gateway, mask and
                // DNS rows are hidden. Unchecked shows them.
                SetLanComComponentsVisibility (!e.IsChecked);
            });
            ((CheckBox) DHCPView).SetTextColor (MainConstants.TITLE_TEXT_COLOR);
            this.DHCPView = DHCPView;
            ul.AddView (DHCPView);

            // CreateLanUI must run before the SetLanComComponentsVisibility call below, because
            // that method dereferences the four row fields that CreateLanUI assigns.
            CreateLanUI ();
            CreateMainUI ();

            SetLanComComponentsVisibility (!model.DHCP);
            // The base implementation is called only after every view has been added.
            base.LoadDataFromModel ();
        }

        private void SetLanComComponentsVisibility (bool isVisible)
        {
            // Gone rather than Invisible, so hidden rows take no space in the layout.
            ViewStates visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;

            lancomHeaderRow.Visibility = visibility;
            lancomDataRow.Visibility = visibility;
            lancomDNSHeaderRow.Visibility = visibility;
            lancomDNSDataRow.Visibility = visibility;
        }

        private void CreateLanUI ()
        {
            // The row weight of 3 matches the three cells of weight 1 that each address row holds.
            lancomHeaderRow = UIHelper.CreateRow (MainActivity.Context, 3f);
            lancomHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.IPLanCom));
            lancomHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.MainGateway));
            lancomHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.SubnetMask));
            ul.AddView (lancomHeaderRow);


            lancomDataRow = UIHelper.CreateRow (MainActivity.Context, 3f);
            lancomDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.SelfIP, 1, InputTypes.ClassText, 0,
                (sender, e) => {
                    // Each address is written to the model only when it passes IPv4 validation, so
                    // a half-typed value such as "192.168." leaves the stored address unchanged.
                    if (ValidateHelper.IPv4ValidationRule (sender as EditText, CultureInfo.CurrentCulture))
                        model.SelfIP = e.Text.ToString ();
                }, out SelfIPView));
            lancomDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.GateWay, 1, InputTypes.ClassText, 0,
                (sender, e) => {
                    if (ValidateHelper.IPv4ValidationRule (sender as EditText, CultureInfo.CurrentCulture))
                        model.GateWay = e.Text.ToString ();
                }, out GateWayView));
            lancomDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.SubNetMask, 1, InputTypes.ClassText, 0,
                (sender, e) => {
                    if (ValidateHelper.IPv4ValidationRule (sender as EditText, CultureInfo.CurrentCulture))
                        model.SubNetMask = e.Text.ToString ();
                }, out SubNetMaskView));
            ul.AddView (lancomDataRow);

            lancomDNSHeaderRow = UIHelper.CreateRow (MainActivity.Context, 2.0f);
            lancomDNSHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.PrefferedDNS));
            lancomDNSHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.AlternateDNS));
            ul.AddView (lancomDNSHeaderRow);

            lancomDNSDataRow = UIHelper.CreateRow (MainActivity.Context, 2f);
            lancomDNSDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.PrimaryDNS, 1, InputTypes.ClassText, 0,
                (sender, e) => {
                    if (ValidateHelper.IPv4ValidationRule (sender as EditText, CultureInfo.CurrentCulture))
                        model.PrimaryDNS = e.Text.ToString ();
                }, out PrimaryDNSView));
            lancomDNSDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.SecondaryDNS, 1, InputTypes.ClassText, 0,
                (sender, e) => {
                    if (ValidateHelper.IPv4ValidationRule (sender as EditText, CultureInfo.CurrentCulture))
                        model.SecondaryDNS = e.Text.ToString ();
                }, out SecondaryDNSView));
            ul.AddView (lancomDNSDataRow);
        }

        private void CreateMainUI ()
        {
            ul.AddView (UIHelper.CreateDefaultText (MainActivity.Context, Languages.Language.NumAttemptsConnection));
            // The connection attempt count is stored as a byte, so it is accepted only when the
            // text converts to a byte value.
            ul.AddView (UIHelper.CreateDefaultEdit (MainActivity.Context, model.CountConnectAttempts.ToString (), 0, InputTypes.ClassNumber,
                (sender, e) => {
                    if (ValidateHelper.StrToByteConvertValidate (sender as EditText))
                        model.CountConnectAttempts = ConvertorHelper.StringToByte (e.Text.ToString ());
                }));

            LinearLayout firstIpHeaderRow = UIHelper.CreateRow (MainActivity.Context, 2f);
            firstIpHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.FirstIP));
            firstIpHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.Port));
            ul.AddView (firstIpHeaderRow);

            LinearLayout firstIpDataRow = UIHelper.CreateRow (MainActivity.Context, 2f);
            // The server fields take a domain name or an address. Each edit cell (0.9) is followed
            // by a copy-to-clipboard cell (0.1), so a pair fills one of the row's two weight
            // units.
            firstIpDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.FirstIP, 0.9f, InputTypes.ClassText, 0,
                (sender, e) => {
                    if (ValidateHelper.DomainNameValidate ((EditText) sender))
                        model.FirstIP = e.Text.ToString ();
                }, out FirstIPView));
            firstIpDataRow.AddView (UIHelper.CreateCopyClipboardImgCell (MainActivity.Context, FirstIPView, 0.1f));
            firstIpDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.FirstPort, 0.9f, InputTypes.ClassText, 0,
                (sender, e) => {
                    // The port property is passed by name as a string. Renaming FirstPort on the
                    // model is therefore not caught by the compiler.
                    DataChangeHelper.PortChangeString (sender as EditText, model, "FirstPort");
                }, out FirstPortView));
            firstIpDataRow.AddView (UIHelper.CreateCopyClipboardImgCell (MainActivity.Context, FirstPortView, 0.1f));

            ul.AddView (firstIpDataRow);

            LinearLayout secondIpHeaderRow = UIHelper.CreateRow (MainActivity.Context, 2f);
            secondIpHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.SecondIP));
            secondIpHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.Port));
            ul.AddView (secondIpHeaderRow);

            LinearLayout secondIpDataRow = UIHelper.CreateRow (MainActivity.Context, 2);
            secondIpDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.SecondIP, 0.9f, InputTypes.ClassText, 0,
                (sender, e) => {
                    if (ValidateHelper.DomainNameValidate ((EditText) sender))
                        model.SecondIP = e.Text.ToString ();
                }, out SecondIPView));
            secondIpDataRow.AddView (UIHelper.CreateCopyClipboardImgCell (MainActivity.Context, SecondIPView, 0.1f));
            secondIpDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.SecondPort, 0.9f, InputTypes.ClassText, 0,
                (sender, e) => {
                    DataChangeHelper.PortChangeString (sender as EditText, model, "SecondPort");
                }, out SecondPortView));
            secondIpDataRow.AddView (UIHelper.CreateCopyClipboardImgCell (MainActivity.Context, SecondPortView, 0.1f));

            ul.AddView (secondIpDataRow);

            LinearLayout connectionSettingHeaderRow = UIHelper.CreateRow (MainActivity.Context, 2f);
            connectionSettingHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.AttemptsNum));
            connectionSettingHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.WaitingForConfirmation + ", " + Languages.Language.Seconds));
            ul.AddView (connectionSettingHeaderRow);

            LinearLayout connectionSettingDataRow = UIHelper.CreateRow (MainActivity.Context, 2);
            connectionSettingDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.CountSendAttempts.ToString (), 1f, InputTypes.ClassNumber, 0,
                (sender, e) => {
                    // The send attempt count must lie in 4..255. For example, 3 is rejected and
                    // the previous count stays in the model.
                    if (ValidateHelper.ValidateInterval (sender as EditText, 4, 255))
                        model.CountSendAttempts = ConvertorHelper.StringToByte (e.Text.ToString ());
                }));
            connectionSettingDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.ConfirmationTimeout.ToString (), 1f, InputTypes.ClassNumber, 0,
                (sender, e) => {
                    // The confirmation timeout in seconds is stored as a byte, so values above 255
                    // are not accepted.
                    if (ValidateHelper.StrToByteConvertValidate (sender as EditText))
                        model.ConfirmationTimeout = ConvertorHelper.StringToByte (e.Text.ToString ());
                }));

            ul.AddView (connectionSettingDataRow);


            // These rows are declared before the video checkbox so that its handler can capture
            // them. The handler ignores events until both rows have been assigned below.
            LinearLayout addressOrlanVideoHeaderRow = null;
            LinearLayout addressOrlanVideoDataRow = null;


            View chkBoxVideo = UIHelper.CreateCheckbox (MainActivity.Context, Languages.Language.AllowToSendImage, model.EnabledVideo, (sender, e) => {
                model.EnabledVideo = e.IsChecked;
                if (addressOrlanVideoHeaderRow != null && addressOrlanVideoDataRow != null) {
                    addressOrlanVideoHeaderRow.Visibility = (e.IsChecked) ? ViewStates.Visible : ViewStates.Gone;
                    addressOrlanVideoDataRow.Visibility = (e.IsChecked) ? ViewStates.Visible : ViewStates.Gone;
                }
            });

            ((CheckBox) chkBoxVideo).SetTextColor (MainConstants.TITLE_TEXT_COLOR);
            ul.AddView (chkBoxVideo);

            addressOrlanVideoHeaderRow = UIHelper.CreateRow (MainActivity.Context, 2.0f);
            addressOrlanVideoHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.AddressOrlanVideo));
            addressOrlanVideoHeaderRow.AddView (UIHelper.CreateTextCell (MainActivity.Context, Languages.Language.Port));
            addressOrlanVideoHeaderRow.Visibility = (model.EnabledVideo) ? ViewStates.Visible : ViewStates.Gone;
            ul.AddView (addressOrlanVideoHeaderRow);


            addressOrlanVideoDataRow = UIHelper.CreateRow (MainActivity.Context, 2.0f);
            // The video address is stored without validation. Only the cell length argument limits
            // it.
            addressOrlanVideoDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.VideoIP, 1f, InputTypes.ClassText, PASS_MAX_LEN,
                (sender, e) => {
                    model.VideoIP = e.Text.ToString ();
                }));
            addressOrlanVideoDataRow.AddView (UIHelper.CreateEditCell (MainActivity.Context, model.VideoPort, 1f, InputTypes.ClassNumber, 0,
                (sender, e) => {
                    // VideoPort is passed by name, like the other port fields.
                    DataChangeHelper.PortChangeString (sender as EditText, model, "VideoPort");
                }));
            addressOrlanVideoDataRow.Visibility = (model.EnabledVideo) ? ViewStates.Visible : ViewStates.Gone;
            ul.AddView (addressOrlanVideoDataRow);

            // Holds the operator spinner and the "Use" button side by side. The caption above them
            // is added straight to ul.
            LinearLayout lay_operatorSettings = UIHelper.CreateLayout (MainActivity.Context, Orientation.Horizontal);
            ul.AddView (UIHelper.CreateDefaultText (MainActivity.Context, Languages.Language.CurrentOperator));
            var opAdapter = UIHelper.GetSpinnerAdapter (MainActivity.Context, model.OperatorName);

            // Unlike the other spinners, this one records every selection, including the current
            // one, and changes nothing else until "Use" is pressed.
            View spOperator = UIHelper.CreateDefaultSpinner (MainActivity.Context, opAdapter, model.OperatorName.IndexOf (model.SelectedOperatorName), (s, e) => {
                model.SelectedOperatorName = model.OperatorName [e.Position];
            });

            spOperator.SetMinimumWidth (200);
            spOperator.SetPadding (5, 0, 0, 20);

            lay_operatorSettings.AddView (spOperator);
            lay_operatorSettings.AddView (UIHelper.CreateButton (MainActivity.Context, Languages.Language.Use, (sender, e) => {
                // Looks up the operator by exact name match. If none matches, nothing is changed.
                var selectedOp = model.m_Operators.FirstOrDefault (n => n.Name.Equals (model.SelectedOperatorName));

                if (selectedOp == null)
                    return;

                // Writes the preset into the on-screen controls, not into the model, so the values
                // reach the model only through the handlers those controls carry. Setting Checked
                // on the DHCP box raises its change event when the state actually changes, which
                // updates model.DHCP and row visibility. Any exception stops the filling silently,
                // leaving the fields set so far.
                try {
                    (FirstIPView as EditText).Text = selectedOp.LanComFirstIP;
                    (SecondIPView as EditText).Text = selectedOp.LanComSecondIP;
                    (FirstPortView as EditText).Text = selectedOp.LanComFirstPort;
                    (SecondPortView as EditText).Text = selectedOp.LanComSecondPort;
                    (DHCPView as CheckBox).Checked = selectedOp.DHCP;

                    // Static addresses are copied only for presets without DHCP. With DHCP on, the
                    // hidden address fields keep their current text.
                    if (!selectedOp.DHCP) {
                        (SelfIPView as EditText).Text = selectedOp.LanComIP;
                        (GateWayView as EditText).Text = selectedOp.LanComGateWay;
                        (SubNetMaskView as EditText).Text = selectedOp.LanComSubNetMask;
                        (PrimaryDNSView as EditText).Text = selectedOp.PrimaryDNS;
                        (SecondaryDNSView as EditText).Text = selectedOp.SecondaryDNS;
                    }
                } catch (Exception) {
                }
            }));

            ul.AddView (lay_operatorSettings);
        }

        private string GetDefaultIP (string ip)
        {
            return (!string.IsNullOrEmpty (ip)) ? ip : "127.0.0.1";
        }

        #endregion
    }
}
