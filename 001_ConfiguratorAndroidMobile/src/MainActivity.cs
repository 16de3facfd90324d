/*
 * Hosts the landscape configuration editor. It loads a configuration view model into a
 * category-tree sidebar, talks to devices over USB or a USB-serial (RS232) adapter, and runs read,
 * write and firmware-check work through a bound DeviceOperationService. OnCreate hooks the
 * singleton device monitors, then calls init either directly or after storage permission is
 * granted. init creates MainController and starts and binds the service; OnServiceConnected later
 * subscribes to its progress and finish events. Nearly every method reads or writes the static
 * Workspace flags (isDeviceConnected, isDeviceProcessing, IsDeviceLock, DeviceLockPassCancel,
 * currentConfVM), so the order in which a method sets them decides what later callbacks do.
 */
namespace Configurator.AndroidMobile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using Android;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Hardware.Usb;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Support.V4.View;
    using Android.Text;
    using Android.Text.Method;
    using Android.Views;
    using Android.Widget;
    using Configurator.AndroidMobile.Constants;
    using Configurator.AndroidMobile.Controller;
    using Configurator.AndroidMobile.Dictionary;
    using Configurator.AndroidMobile.Fragments;
    using Configurator.AndroidMobile.Helpers;
    using Configurator.AndroidMobile.Interfaces;
    using Configurator.AndroidMobile.Receivers;
    using Configurator.AndroidMobile.RS232Monitor;
    using Configurator.AndroidMobile.Services;
    using Configurator.AndroidMobile.USBDevice;
    using Configurator.CommonViewModel;
    using static Android.Views.View;
    using Languages;
    using Com.Unnamed.B.Atv.Model;
    using Com.Unnamed.B.Atv.View;
    using NorbeRex.SharedResources.Enums;
    using NorbeRex.SharedResources.Interfaces;
    using NorbeRex.SharedResources;
    using Hoho.Android.UsbSerial.Driver;
    using Hoho.Android.UsbSerial.Extensions;
    using Plugin.Clipboard;
    using DialogFragment = Android.Support.V4.App.DialogFragment;
    using Fragment = Android.Support.V4.App.Fragment;

    /// <summary>
    /// The USB attach/detach intent filter and device_filter metadata let the system deliver
    /// matching plug-in events to this activity. SingleInstance keeps it as the only activity in
    /// its task, so the system reuses the running instance instead of creating another.
    /// </summary>
    [Activity(Label = "Configurator", Icon = "@mipmap/ic_launcher", MainLauncher = true,
        ScreenOrientation = ScreenOrientation.Landscape, LaunchMode = LaunchMode.SingleInstance, RoundIcon = "@mipmap/ic_launcher_round")]
    [IntentFilter(new string[] { "android.hardware.usb.action.USB_DEVICE_ATTACHED", "android.hardware.usb.action.USB_DEVICE_DETACHED"})]
    [MetaData("android.hardware.usb.action.USB_DEVICE_ATTACHED", Resource = "@xml/device_filter")]
    [MetaData("android.hardware.usb.action.USB_DEVICE_DETACHED", Resource = "@xml/device_filter")]
    public class MainActivity : BaseActivity, IServiceConnection, IConfigPassword, IConfirmMessageListener, ISelectFileListener, IWriteConfigListener,
        IMainControllerListener, ISetNameListener
    {
        #region [Fields]

        // Log tag, used when PopulateListAsync logs a device-list refresh.
        private static readonly string TAG = typeof(MainActivity).Name;

        // Public request code for activity results. Any result whose code is neither PICK_XLF_FILE
        // nor PICK_TEMPLATE_FILE is forwarded to every fragment by OnActivityResult.
        public static int QR_REQUEST_CODE = 125;

        // Both SetNameFragment tags are compared in OnSetNameListener: this one saves the named
        // configuration to disk, the next one shares it.
        private const string SET_FILENAME_USER_CONFIG_DIALOG_TAG = "SetFilenameUserConfig";

        private const string SET_FILENAME_FOR_SHARE_DIALOG_TAG = "SetFilenameForShareUserConfig";

        // Set to the newest activity instance in OnCreate. The static createNotification and
        // several toasts rely on it, so they fail before the first OnCreate.
        private static Context _context;

        // Request codes for the system document pickers; OnActivityResult branches on them. They
        // must stay distinct from each other and from any code a fragment uses, because unmatched
        // codes are forwarded to the fragments.
        private static int PICK_XLF_FILE = 2;

        private static int PICK_TEMPLATE_FILE = 3;

        #endregion [Fields]

        // Static accessor for _context. It is null until some instance has run OnCreate.
        public static Android.Content.Context Context => _context;

        #region [Variables]

        /// <summary>
        /// Layout usb not support.
        /// </summary>
        private LinearLayout otgNotSupportLayout;

        // Hidden until ReloadCategoryList builds a tree. CloseOperators hides it again when no
        // configuration is loaded.
        private LinearLayout configLayout;

        // Assigned only in init. While init has not run, for example because permission is still
        // pending, ReloadCategoryList returns without drawing anything.
        private LinearLayout categoriesList;

        // Sidebar container whose visibility UpdateSidebarVisibility switches.
        private LinearLayout categories_view;

        // The builder and dialog are created in OnCreate and reused by the PCN-state icon's click
        // handler, which recreates either one if it is null.
        private AlertDialog.Builder _alertDialogBuilder;

        private AlertDialog _alertDialog;

        private ProgressBar progressBar;

        private string dump;

        // Holds the sidebar state before the next toggle: true means the sidebar is currently
        // hidden and the next toggle will show it.
        private bool isSidebarHide = false;

        // True only between OnServiceConnected and OnServiceDisconnected. ExecuteOperation and the
        // finish messages in OnEventWorkFinish require it.
        private bool bound;

        // InSampleSize 2 makes CreateBitmap decode at half width and half height. For example, an
        // 800x600 asset becomes a 400x300 bitmap, a quarter of the pixels.
        private Android.Graphics.BitmapFactory.Options bitmapOptions;

        // Invisible root of the sidebar tree. It is replaced by a new root on every reload, so
        // nodes from the previous configuration are dropped.
        private TreeNode rootCategory;

        private AndroidTreeView categoryTreeView;

        UsbManager usbManager;

        // Null until the binding completes and again after OnServiceDisconnected, so every caller
        // checks it before use.
        private DeviceOperationService _deviceOperationService;

        // Created only in init. Several handlers return early while it is null.
        private MainController _mainController;

        // Both receivers are created and registered in OnResume and unregistered in OnPause, and
        // in each case only when no device operation is running.
        private BroadcastReceiver attachedReceiver;

        private BroadcastReceiver detachedReceiver;

        #endregion [Variables]

        #region [Override Overrides]

        // Builds the views, wires the monitors, and starts permission handling, which decides when
        // init runs.
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_main);

            // Must be set before anything uses the static Context, such as toasts or
            // createNotification.
            _context = this;

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.my_toolbar);

            this.SetActionBar(toolbar);

            // Runtime permissions exist from API 23. On those versions init waits for
            // CheckPermission or the permission result, so the controller, service and sidebar
            // exist only once read-storage is granted. Below 23, init runs at once, before the
            // view lookups that follow; init does not use them.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                this.CheckPermission();
            }
            else
            {
                this.init();
            }

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            usbManager = GetSystemService(Context.UsbService) as UsbManager;

            scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);

            toolbarBackspace = FindViewById<ImageView>(Resource.Id.toolbar_backspace);

            deviceStateIcon = FindViewById<ImageView>(Resource.Id.deviceStateIcon);

            toolbarBackspace.SetBackgroundResource(Resource.Drawable.backspace_left_dark);

            this.categories_view = FindViewById<LinearLayout>(Resource.Id.categories_view);

            this._alertDialogBuilder = new AlertDialog.Builder(this);

            this._alertDialog = this._alertDialogBuilder.Create();

            // Subscribes to process-wide singletons. OnDestroy removes exactly these handlers;
            // otherwise the singletons would keep calling into a destroyed activity and keep it
            // reachable.
            USBDeviceMonitor.GetInstance(this).OnCorrectDevice += this.UsbDeviceCorrect;

            USBDeviceMonitor.GetInstance(this).OnWrongDevice += this.UsbDeviceWrong;

            USBDeviceMonitor.GetInstance(this).OnConnected += this.UsbDeviceConnect;

            USBDeviceMonitor.GetInstance(this).OnDisconnected += this.UsbDeviceDisconnect;

            RS232DeviceMonitor.GetInstance(this).EventGetDeviceType += this.OnGetDeviceTypeRs2322;

            RS232DeviceMonitor.GetInstance(this).EventDeviceMsg += this.OnEventDeviceMsg;

            // Toggle view categoties
            toolbarBackspace.Click += (a, b) => this.UpdateSidebarVisibility();

            // A null bundle means a fresh start rather than a restore. The static processing flag
            // is cleared so a stale true from an earlier instance in the same process does not
            // block the menu and OnResume.
            if (bundle == null)
            {
                Workspace.isDeviceProcessing = false;
            }
        }

        // Removes the monitor handlers added in OnCreate, then unbinds and stops the service.
        protected override void OnDestroy()
        {
            base.OnDestroy();
            USBDeviceMonitor.GetInstance(this).OnCorrectDevice -= this.UsbDeviceCorrect;
            USBDeviceMonitor.GetInstance(this).OnWrongDevice -= this.UsbDeviceWrong;
            USBDeviceMonitor.GetInstance(this).OnConnected -= this.UsbDeviceConnect;
            USBDeviceMonitor.GetInstance(this).OnDisconnected -= this.UsbDeviceDisconnect;
            RS232DeviceMonitor.GetInstance(this).EventGetDeviceType -= this.OnGetDeviceTypeRs2322;
            RS232DeviceMonitor.GetInstance(this).EventDeviceMsg -= this.OnEventDeviceMsg;
            // UnbindService throws if this activity never bound, for instance when init never ran.
            // The empty catch keeps destruction going. StopService ends the service that init
            // started.
            try
            {
                UnbindService(this);
                StopService(new Intent(this, typeof(DeviceOperationService)));
            }
            catch (Exception)
            {
            }
        }

        // Everything after the processing check is skipped while a device operation runs. This
        // mirrors OnPause, which also skips unregistering the receivers in that case.
        protected override void OnResume()
        {
            base.OnResume();
            this.dump = string.Empty;
            // Publishes the current activity through Workspace for other components.
            Workspace.MainActivity = this;

            if (!Workspace.isDeviceProcessing)
            {
                // Rebuilds the sidebar from the configuration kept in Workspace, since the tree
                // view belongs to this activity instance.
                if (Workspace.currentConfVM != null)
                {
                    this.OnReloadWorkspace(Workspace.currentConfVM);
                }

                // Title precedence: device info when a device is connected; otherwise the app name
                // and version if no configuration is loaded; otherwise the configuration's display
                // name.
                if (Workspace.isDeviceConnected)
                {
                    SetTitle(Workspace.DeviceInfo);
                }
                else
                {
                    if (Workspace.currentConfVM == null)
                    {
                        this.toolbarTitle.Text = Language.Configurator + " " + Workspace.AppVersion;
                    }
                    else
                    {
                        this.toolbarTitle.Text = Workspace.currentConfVM.DisplayName;
                    }
                }

                attachedReceiver = new UsbDeviceAttachedReceiver(this);

                detachedReceiver = new UsbDeviceDetachedReceiver();

                RegisterReceiver(attachedReceiver, new IntentFilter("android.hardware.usb.action.USB_DEVICE_ATTACHED"));

                RegisterReceiver(detachedReceiver, new IntentFilter("android.hardware.usb.action.USB_DEVICE_DETACHED"));

                // If any USB device is already attached, serial driver probing runs on a pool
                // thread so the UI thread is not blocked. PopulateListAsync catches its own
                // exceptions.
                if (usbManager.DeviceList.Count > 0)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(
                        async () =>
                        {
                            await this.PopulateListAsync();
                        });
                }


                // Repeats the firmware version check for a device that is still connected on
                // resume.
                if (this._deviceOperationService != null && Workspace.isDeviceConnected)
                {
                    this._deviceOperationService.FunVersionCheck(Workspace.DeviceInfo);
                }
            }
        }

        // Requests cancellation of busy USB work, then unregisters the receivers unless an
        // operation is in progress.
        protected override void OnPause()
        {
            base.OnPause();

            // CancelAsync only asks for cancellation; the worker has to notice the request and
            // stop.
            if ((this._deviceOperationService != null) && this._deviceOperationService.USBWorker.IsBusy)
            {
                this._deviceOperationService.USBWorker.CancelAsync();
            }

            if (!Workspace.isDeviceProcessing)
            {
                // The receivers are copied to locals and null-checked because OnResume may never
                // have created them, for example when it ran during processing.
                var att = this.attachedReceiver;
                if (att != null)
                {
                    this.UnregisterReceiver(att);
                }

                var det = this.detachedReceiver;
                if (det != null)
                {
                    this.UnregisterReceiver(det);
                }
            }

        }
        // Maps each menu item to a device or file action.
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // While an operation runs, only Exit is handled. Returning false leaves the item
            // unconsumed.
            if (Workspace.isDeviceProcessing && item.ItemId != Resource.Id.action_menu_exit)
            {
                return false;
            }

            switch (item.ItemId)
            {
                // Both ids lead to the same action.
                case Resource.Id.action_read:
                case Resource.Id.action_read_config:
                    // localOperation must be set first, because ReadWriteDataToDevice passes
                    // Workspace.localOperation to the service.
                    Workspace.localOperation = LocalOperation.Read;
                    this.ExecuteOperation();
                    break;
                case Resource.Id.action_write:
                case Resource.Id.action_write_config:
                    // The dialog itself starts no transfer. A write starts later through
                    // WriteConfig, which sets Write, or through OnResultWriteConfigListener.
                    var writeConfigFragment = new WriteConfigFragment();
                    writeConfigFragment.Show(this.SupportFragmentManager, WriteConfigFragment.TAG);
                    break;
                case Resource.Id.action_open_config:
                    this.OpenFileDialog(MainConstants.SELECT_DEFAULT_CONFIG_FILE_DIALOG_TAG);
                    break;
                case Resource.Id.action_open_user_config:
                    // Up to API 29 the in-app file list is used. Newer versions open the system
                    // document picker with any MIME type, and the result returns under
                    // PICK_XLF_FILE.
                    if ((int)Android.OS.Build.VERSION.SdkInt <= 29)
                    {
                        this.OpenFileDialog(MainConstants.SELECT_USER_CONFIG_FILE_DIALOG_TAG);
                    }
                    else
                    {
                        var intent = new Intent(Intent.ActionOpenDocument);
                        intent.AddCategory(Intent.CategoryOpenable);
                        intent.SetType("*/*");
                        StartActivityForResult(intent, PICK_XLF_FILE);
                    }

                    break;
                case Resource.Id.action_save_config_to_disk:
                    // The same name dialog is shown in both branches. The tag decides whether
                    // OnSetNameListener saves the file to disk (API 29 or lower, or an accessible
                    // external directory) or shares it.
                    if ((int)Android.OS.Build.VERSION.SdkInt <= 29 ||
                        FileUtils.IsExtDirAccessOK())
                    {
                        var fragm = new SetNameFragment(SET_FILENAME_USER_CONFIG_DIALOG_TAG);
                        fragm.Show(this.SupportFragmentManager, SET_FILENAME_USER_CONFIG_DIALOG_TAG);
                    }
                    else
                    {
                        var fragmenShare = new SetNameFragment(SET_FILENAME_FOR_SHARE_DIALOG_TAG);
                        fragmenShare.Show(this.SupportFragmentManager, SET_FILENAME_FOR_SHARE_DIALOG_TAG);
                    }
                    break;
                case Resource.Id.action_update_boot:
                    this.UpdateBootOrFirmware(true);
                    break;
                case Resource.Id.action_update_firmware:
                    this.UpdateBootOrFirmware(false);
                    break;
                case Resource.Id.action_set_default_config:
                    // Reset asks for confirmation first; onConfirmDialog then reopens the default
                    // file for the current configuration.
                    if (Workspace.currentConfVM != null)
                    {
                        var alert = new ConfirmMsgFragment(this, new List<string>() { this.Resources.GetString(Resource.String.reset_config_dialog_message) });
                        alert.Show(this.SupportFragmentManager, ConfirmMsgFragment.TAG);
                    }

                    break;
                case Resource.Id.action_show_operators:
                    this.ShowOperatorsFragment();
                    break;
                case Resource.Id.action_menu_settings:
                    DialogFragment settingsFragment = new SettingsFragment();
                    settingsFragment.Show(this.SupportFragmentManager, SettingsFragment.TAG);
                    break;
                case Resource.Id.action_menu_exit:
                    // FinishAffinity closes the task's activities, and killing the process also
                    // ends the service and clears all static Workspace state.
                    this.FinishAffinity();
                    Process.KillProcess(Process.MyPid());
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        // Static, so it works only once _context is set. Each call posts the same notification id,
        // which replaces the previous one, and also shows the message as a long toast.
        public static void createNotification(string message)
        {
            var builder = new NotificationCompat.Builder(Context)
                 .SetContentTitle(Context.Resources.GetString(Resource.String.app_name))
                 .SetSmallIcon(Android.Resource.Drawable.StatSysWarning)
                 .SetContentText(message);

            NotificationManager notificationManager = (NotificationManager)Context.GetSystemService(Context.NotificationService);
            // From API 26 a notification needs a channel. Each call registers the same channel id
            // with low importance before posting.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                NotificationChannel notificationChannel = new NotificationChannel("configurator", Context.Resources.GetString(Resource.String.app_name), NotificationImportance.Low);
                notificationChannel.EnableLights(true);
                notificationChannel.LightColor = (int)Color.Blue;
                notificationChannel.EnableVibration(true);
                notificationManager.CreateNotificationChannel(notificationChannel);
                builder.SetChannelId("configurator");
            }

            notificationManager.Notify(1, builder.Build());
            Toast.MakeText(Context, message, ToastLength.Long).Show();
        }

        #endregion [Override Overrides]

        #region [ISelectFileListener]

        // Opens the picked file as a default configuration (true) or a user configuration (false),
        // depending on which picker's tag returned. Unknown tags open nothing.
        public void OnSelectFile(string tag, string fileName)
        {
            if (this._mainController == null)
            {
                return;
            }
            switch (tag)
            {
                case MainConstants.SELECT_DEFAULT_CONFIG_FILE_DIALOG_TAG:
                    this._mainController.OpenConfiguration(fileName, true);
                    break;
                case MainConstants.SELECT_USER_CONFIG_FILE_DIALOG_TAG:
                    this._mainController.OpenConfiguration(fileName, false);
                    break;
                default:
                    break;
            }

            // With a device connected, the title keeps showing the device, so the file-name update
            // is skipped.
            if (Workspace.isDeviceConnected)
            {
                return;
            }

            if (Workspace.currentConfVM != null)
            {
                this.toolbarTitle.Text = fileName;
            }
            // Reached only without a connected device; passes null to SetDeviceInfo.
            this.SetDeviceInfo(null);
        }

        #endregion


        #region [IControlerListener]

        // Returns false and warns when a known device type is connected that is not in the
        // compatibility list for the current configuration's id. When no device is connected or
        // its type is Unknown, it returns true. When a known device is connected, currentConfVM
        // must not be null, because its Id is read.
        private bool CheckConnectedDeviceToOpenConfig()
        {
            if (Workspace.isDeviceConnected && Workspace.connectedDeviceType != DeviceType.Unknown &&
                !DefaultFileConfigToName.GetCompatibleDeviceTypeList(Workspace.currentConfVM.Id).Contains(Workspace.connectedDeviceType))
            {
                try
                {
                    // If showing the dialog throws, the same text is shown as a toast instead.
                    DialogFragment dialog = new MessageFragment(this, new List<string>() { GetString(Resource.String.error_incorrect_config) });
                    dialog.Show(SupportFragmentManager, "Warning_Fragment");
                }
                catch (System.Exception)
                {
                    Toast.MakeText(Context, GetString(Resource.String.error_incorrect_config), ToastLength.Long).Show();
                }

                return false;
            }

            return true;
        }

        // On an incompatible device the method returns before currentConfVM is replaced, so the
        // previous configuration and tree stay in place. Otherwise it stores the model, builds a
        // new root, fills it and redraws the sidebar.
        public void OnReloadWorkspace(ConfigurationViewModel confVM)
        {
            if (confVM == null)
            {
                return;
            }

            if (Workspace.isDeviceConnected && Workspace.connectedDeviceType != DeviceType.Unknown &&
               !DefaultFileConfigToName.GetCompatibleDeviceTypeList(confVM.Id).Contains(Workspace.connectedDeviceType))
            {
                try
                {
                    DialogFragment dialog = new MessageFragment(this, new List<string>() { GetString(Resource.String.error_incorrect_config) });
                    dialog.Show(SupportFragmentManager, "Warning_Fragment");
                }
                catch (System.Exception)
                {
                    Toast.MakeText(Context, GetString(Resource.String.error_incorrect_config), ToastLength.Long).Show();
                }

                return;
            }

            otgNotSupportLayout.Visibility = ViewStates.Gone;

            Workspace.currentConfVM = confVM;

            rootCategory = TreeNode.InvokeRoot();

            GetDataModelAndPrintTree(confVM);

            ReloadCategoryList();
        }

        // Reads Categories by reflection and updates the enabled state of the existing nodes
        // without rebuilding the tree. Covariance lets a List of any reference type pass the
        // IEnumerable<object> test; any other value leaves the tree unchanged.
        public void RefreshCategoryTree(ConfigurationViewModel confVM)
        {
            var categories = confVM.GetType().GetProperty("Categories").GetValue(confVM, null);
            if (categories is IEnumerable<object>)
            {
                var json = categories as IEnumerable<object>;
                this.RefreshEnabledNodesRecursive(this.rootCategory, json);
            }
        }

        // Replaces the sidebar tree with operator nodes but leaves currentConfVM alone, so
        // CloseOperators can restore the configuration tree.
        public void ShowOperatorsFragment()
        {
            rootCategory = TreeNode.InvokeRoot();
            this.PrintOperatorsNodesRecursive(this.rootCategory, Workspace.Operators);
            this.ReloadCategoryList();
        }

        // Rebuilds the operator tree after saving so it shows the saved state.
        public void SaveOperators()
        {
            this._mainController.SaveOperators();
            this.ShowOperatorsFragment();

            Toast.MakeText(this, Resources.GetString(Resource.String.operators_saved), ToastLength.Long).Show();
        }

        // Opens the system picker for XML files; OnActivityResult imports the chosen file under
        // PICK_TEMPLATE_FILE and redraws the operators.
        public void ImportOperators()
        {
            var intent = new Intent(Intent.ActionOpenDocument);
            intent.AddCategory(Intent.CategoryOpenable);
            intent.SetType("text/xml");
            StartActivityForResult(intent, PICK_TEMPLATE_FILE);
        }

        // Returns to the configuration tree, or hides the editor when no configuration is loaded.
        public void CloseOperators()
        {
            if (Workspace.currentConfVM != null)
            {
                this.OnReloadWorkspace(Workspace.currentConfVM);
            }
            else
            {
                this.configLayout.Visibility = ViewStates.Gone;
            }
        }
        #endregion

        #region

        // Connects only the first port of the first driver found. For example, with two adapters
        // attached, only drivers[0].Ports[0] is opened and the rest are ignored. Any exception
        // becomes a toast.
        public async Task PopulateListAsync()
        {
            try
            {
                Android.Util.Log.Info(TAG, "Refreshing device list ...");

                var drivers = RS232DeviceMonitor.GetInstance(this).GetUsbSerialProber.FindAllDrivers(this.usbManager);

                if (drivers.Count > 0)
                {
                    var ports = drivers[0].Ports;
                    if (ports.Count > 0)
                    {
                        RS232DeviceMonitor.GetInstance(this).ConnectDevice(ports[0]);
                    }
                }
            }
            catch (System.Exception e)
            {
                Toast.MakeText(this, e.Message, ToastLength.Long).Show();
            }
        }

        // A null Intent, as when the picker is cancelled, does nothing for the two picker codes.
        // All other request codes are passed to every fragment, with the result cast to int.
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == PICK_XLF_FILE)
            {
                if (data != null)
                {
                    this._mainController.OpenUserConfiguration(data);
                }
            }
            else if (requestCode == PICK_TEMPLATE_FILE)
            {
                if (data != null)
                {
                    this._mainController.ImportUserConfiguration(data);
                    this.ShowOperatorsFragment();
                }
            }
            else
            {
                foreach (Fragment fragment in this.SupportFragmentManager.Fragments)
                {
                    fragment.OnActivityResult(requestCode, (int)resultCode, data);
                }
            }
        }

        internal Task<IList<IUsbSerialDriver>> FindAllDriversAsync(UsbManager usbManager)
        {
            return RS232DeviceMonitor.GetInstance(this).GetUsbSerialProber.FindAllDriversAsync(usbManager);
        }
        #endregion

        #region [Private Methods]

        // Order matters here. The controller must exist before CheckLfu and LoadOperators. The
        // service is started and bound last, and its reference arrives only later in
        // OnServiceConnected, so it is still null when init returns.
        private void init()
        {
            PackageManager packageManager = PackageManager;

            this.categoriesList = FindViewById<LinearLayout>(Resource.Id.categoriesList);
            this._mainController = new MainController(this);

            string chgResult = this._mainController.CheckLfu();
            // The CheckLfu message is shown only when it is non-empty and firmware-update checking
            // is enabled in Settings.
            if (!string.IsNullOrEmpty(chgResult) && Settings.GetInstance().CheckUpdateFirmware)
            {
                DialogFragment warning_fragment = new MessageFragment(this, new List<string>() { chgResult });
                warning_fragment.Show(SupportFragmentManager, "Warning_Fragment");
            }

            this.otgNotSupportLayout = FindViewById<LinearLayout>(Resource.Id.otgNotSupportLayout);

            configLayout = FindViewById<LinearLayout>(Resource.Id.configLayout);

            // Without the USB host feature, the not-supported layout stays visible until
            // OnReloadWorkspace hides it.
            if (!packageManager.HasSystemFeature(PackageManager.FeatureUsbHost))
            {
                this.otgNotSupportLayout.Visibility = ViewStates.Visible;
            }

            this.bitmapOptions = new Android.Graphics.BitmapFactory.Options();

            this.bitmapOptions.InSampleSize = 2;

            // start and bind service for USB operations
            var intent = new Intent(this, typeof(DeviceOperationService));
            // Starting the service as well as binding it keeps it running beyond this binding.
            // AutoCreate creates it if needed; OnDestroy both unbinds and stops it.
            StartService(intent);
            BindService(intent, this, Bind.AutoCreate);

            this._mainController.LoadOperators();
        }

        // Decodes an asset image at half resolution through bitmapOptions and sets it on the given
        // view.
        private void CreateBitmap(ImageView image, string imagePath)
        {
            var stream = this.Assets.Open(imagePath);
            var bitmap = Android.Graphics.BitmapFactory.DecodeStream(stream, null, this.bitmapOptions);
            image.SetImageBitmap(bitmap);
        }

        // CommitAllowingStateLoss lets the picker open even after the activity state is saved;
        // such a dialog may be lost if the activity is restored.
        private void OpenFileDialog(string tag)
        {
            DialogFragment fragment = new SelectFileFragment(tag);
            SupportFragmentManager.BeginTransaction()
              .Add(fragment, tag)
              .CommitAllowingStateLoss();
        }

        // rootCategory must already hold a new root; OnReloadWorkspace creates one before calling
        // this. The configuration id is passed down to PrintNodesRecursive.
        public void GetDataModelAndPrintTree(ConfigurationViewModel confVM)
        {
            var categories = confVM.GetType().GetProperty("Categories").GetValue(confVM, null);
            if (categories is IEnumerable<object>)
            {
                var json = categories as IEnumerable<object>;
                this.PrintNodesRecursive(this.rootCategory, json, confVM.Id);
            }
        }

        // The dialog appears only when the device is locked or the user cancelled a password
        // earlier. Otherwise nothing happens and the callback is not run here. The fragment holds
        // the callback; OnSetPasswordListener runs a callback only after a successful check.
        private void ShowPasswordDialogIfNeed(System.Action callback)
        {
            if (Workspace.IsDeviceLock || Workspace.DeviceLockPassCancel)
            {
                DialogFragment dialog = new ConfigPasswordFragment(callback);
                this.SupportFragmentManager.BeginTransaction()
                    .Add(dialog, ConfigPasswordFragment.TAG)
                    .CommitAllowingStateLoss();
            }
        }

        // Setting isDeviceProcessing blocks the menu, OnResume and OnPause work until
        // HideProgressBar clears it in OnEventWorkFinish.
        private void ShowProgressBar()
        {
            Workspace.isDeviceProcessing = true;
            this.progressBar.Visibility = ViewStates.Visible;
            this.progressBar.Progress = 0;
        }

        private void HideProgressBar()
        {
            Workspace.isDeviceProcessing = false;
            this.progressBar.Progress = 0;
            this.progressBar.Visibility = ViewStates.Gone;
        }

        // A Locked value of 0 is treated as locked, matching Workspace.IsDeviceLock elsewhere. A
        // device reporting AppVersion "0" keeps the current title text; with no device, the
        // configuration's name is shown.
        private void SetTitle(IDeviceInfo deviceInfo)
        {
            if (deviceInfo != null)
            {
                if (((DeviceInfo)deviceInfo).Locked == 0)
                {
                    this.ShowPasswordDialogIfNeed(null);
                }

                this.SetDeviceInfo(deviceInfo);
                if (deviceInfo.AppVersion != "0")
                {
                    this.toolbarTitle.Text = ConvertorHelper.ConnectedDeviceConverter(deviceInfo);
                    this.toolbarTitle.SetTextColor(ConvertorHelper.DeviceIdToColourConverter(deviceInfo.RealAppId));
                }
            }
            else if (Workspace.currentConfVM != null)
            {
                this.toolbarTitle.Text = Workspace.currentConfVM.DisplayName;
            }
        }
        #endregion


        // Leaves resultFind unchanged when no node matches, so callers can pass in a fallback.
        private void FindNodeByPath(string path, List<TreeNode> data, ref TreeNode resultFind)
        {
            this.RecursiveFindNode(path, data, ref resultFind);
        }

        // Checks every node at one level before going into children and does not stop at a hit, so
        // the last match wins. If a path matches both a top-level node and a deeper node, the
        // deeper one is returned.
        private void RecursiveFindNode(string path, List<TreeNode> data, ref TreeNode resultFind)
        {
            foreach (var item in data)
            {
                if (item.Path == path)
                {
                    resultFind = item;
                }
            }

            foreach (var item in data)
            {
                if (item.Children.Any())
                {
                    this.RecursiveFindNode(path, item.Children.ToList<TreeNode>(), ref resultFind);
                }
            }
        }

        #region RS2322 callbacks

        // Serial-adapter path. It stores the device info and lock state, runs the base RS232
        // connect handling, checks firmware when enabled and unlocked, and then picks a
        // configuration. isDeviceConnected is set later, inside LoadConfigOnConnect.
        private void OnGetDeviceTypeRs2322(object sender, GenericEventArgs<int> e)
        {
            var deviceInfo = (DeviceInfo)RS232DeviceMonitor.GetInstance(this).GetDeviceInfo();
            Workspace.DeviceInfo = deviceInfo;
            Workspace.IsDeviceLock = deviceInfo.Locked == 0;
            this.OnConnectedRs232(this, new GenericEventArgs<bool>(true));

            if ((Settings.GetInstance().CheckUpdateFirmware == true) && !Workspace.IsDeviceLock && this._deviceOperationService != null)
            {
                this._deviceOperationService.FunVersionCheck(deviceInfo);
            }

            this.LoadConfigOnConnect(deviceInfo);
        }
        #endregion

        // Needs an unlocked device and a bound service, and Workspace.DeviceInfo must be set. It
        // copies the id fields into a new DeviceInfo and passes it to FunVersionCheck. For boot it
        // keeps the real app version; for firmware it sets AppVersion to "0" and copies the boot
        // parameters.
        private void UpdateBootOrFirmware(bool isBoot)
        {
            if (!Workspace.IsDeviceLock && this._deviceOperationService != null)
            {
                var deviceInfo = new DeviceInfo
                {
                    AppDeviceId = Workspace.DeviceInfo.AppDeviceId,
                    AppConfigurator = Workspace.DeviceInfo.AppConfigurator,
                    RealAppId = Workspace.DeviceInfo.RealAppId,
                    RealBootId = Workspace.DeviceInfo.RealBootId,
                };

                if (isBoot)
                {
                    deviceInfo.AppVersion = Workspace.DeviceInfo.AppVersion;
                }
                else
                {
                    deviceInfo.AppVersion = "0";
                    deviceInfo.BootParameters = Workspace.DeviceInfo.BootParameters;
                }

                this._deviceOperationService.FunVersionCheck(deviceInfo);
            }
        }
        // Records the device type and updates the title. It returns before changing
        // isDeviceConnected when there is no controller or the loaded configuration already has
        // exactly this id.
        private void LoadConfigOnConnect(IDeviceInfo deviceInfo)
        {
            DeviceType connectedDevice = deviceInfo.AppDeviceId;
            Workspace.connectedDeviceType = connectedDevice;

            this.SetTitle(deviceInfo);

            if (this._mainController == null || Workspace.currentConfVM != null && Workspace.currentConfVM.Id == connectedDevice)
            {
                return;
            }

            Workspace.isDeviceConnected = true;
            // Several device types share one configuration file. For families, the file is
            // reopened only if the current configuration belongs to no member: with Lun11M3v2
            // loaded, connecting Lun11M3v4 keeps it. Pair cases reopen on any id difference: with
            // Lun25C loaded, connecting Lun25Cv2 reopens LUN_27C_XLF.
            switch (connectedDevice)
            {
                case DeviceType.Lun11M3:
                case DeviceType.Lun11M3v2:
                case DeviceType.Lun11M3v4:
                case DeviceType.Lun11M3v5:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != DeviceType.Lun11M3v2 &&
                        Workspace.currentConfVM.Id != DeviceType.Lun11M3 &&
                        Workspace.currentConfVM.Id != DeviceType.Lun11M3v5 &&
                        Workspace.currentConfVM.Id != DeviceType.Lun11M3v4)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_11M3_XLF, true);
                    }

                    break;
                case DeviceType.Lun11M5N:
                case DeviceType.Lun11M5Gsm:
                case DeviceType.Lun11M5Gps:
                case DeviceType.Lun11M5GsmGps:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != DeviceType.Lun11M5Gsm &&
                        Workspace.currentConfVM.Id != DeviceType.Lun11M5N &&
                        Workspace.currentConfVM.Id != DeviceType.Lun11M5GsmGps &&
                        Workspace.currentConfVM.Id != DeviceType.Lun11M5Gps)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_11M5_XLF, true);
                    }

                    break;
                case DeviceType.Lun11M8:
                case DeviceType.Lun11M8v2:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != DeviceType.Lun11M8v2 &&
                        Workspace.currentConfVM.Id != DeviceType.Lun11M8)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_11M8_XLF, true);
                    }

                    break;
                case DeviceType.Lun25C:
                case DeviceType.Lun25Cv2:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != connectedDevice)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_27C_XLF, true);
                    }

                    break;
                case DeviceType.Lun25Rs:
                case DeviceType.Lun25RsModB:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != connectedDevice)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_25_XLF, true);
                    }

                    break;
                case DeviceType.Lun25RsModM2:
                case DeviceType.Lun25RsModMData:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != connectedDevice)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_25M2_XLF, true);
                    }

                    break;
                case DeviceType.LunTk:
                case DeviceType.LunMiniTk:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != connectedDevice)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_TK_XLF, true);
                    }

                    break;
                case DeviceType.Lun29C:
                case DeviceType.Lun29Cv2:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != connectedDevice)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_29C_XLF, true);
                    }

                    break;
                case DeviceType.Lun29C4g:
                case DeviceType.Lun29C4gv2:
                    if (Workspace.currentConfVM == null ||
                        Workspace.currentConfVM.Id != connectedDevice)
                    {
                        this._mainController.OpenConfiguration(FileNameConst.LUN_29C4G_XLF, true);
                    }

                    break;
                default:
                    // Any unlisted type counts as not connected, and the type is reset to Unknown.
                    Workspace.isDeviceConnected = false;
                    Workspace.connectedDeviceType = DeviceType.Unknown;
                    break;
            }
        }

        private void OnEventDeviceMsg(object sender, GenericEventArgs<string> e)
        {
        }

        // Hiding the progress bar first clears isDeviceProcessing before reloading and showing
        // dialogs. On success the workspace is rebuilt from the updated model. The result text
        // depends on the service's CurrentOperation; other operations produce an empty message
        // list.
        private void OnEventWorkFinish(object sender, GenericEventArgs<bool> e)
        {
            this.HideProgressBar();
            this.UpdateMenu(true);

            if (e.Value)
            {
                ConfigurationViewModel confVM = Workspace.currentConfVM;
                this.OnReloadWorkspace(confVM);
            }

            var messageList = new List<string>();

            if (this._deviceOperationService != null && this.bound)
            {
                switch (this._deviceOperationService.CurrentOperation)
                {
                    case LocalOperation.Read:
                        messageList.Add(e.Value == true ? this.Resources.GetString(Resource.String.read_parameters_success) : this.Resources.GetString(Resource.String.read_parameters_error));
                        break;
                    case LocalOperation.Write:
                    case LocalOperation.PCN_Read:
                    case LocalOperation.PCN_Write:
                        // Write and both PCN operations share the price-write success and error
                        // strings.
                        messageList.Add(e.Value == true ? this.Resources.GetString(Resource.String.price_write_success) : this.Resources.GetString(Resource.String.price_write_error));
                        break;
                }

                try
                {
                    DialogFragment dialog = new MessageFragment(this, messageList);
                    dialog.Show(SupportFragmentManager, "Warning_Fragment");
                }
                catch (System.Exception)
                {
                    Toast.MakeText(Context, String.Join("\n ", messageList.ToArray()), ToastLength.Long).Show();
                    if (Workspace.currentConfVM != null)
                    {
                        this.OnReloadWorkspace(Workspace.currentConfVM);
                    }
                }

                // Replaces the earlier unconditional UpdateMenu(true) with the real connection
                // state. This runs only while the service is bound.
                this.UpdateMenu(Workspace.isDeviceConnected);
            }
        }

        private void OnEventChangeProgress(object sender, GenericEventArgs<int> e)
        {
            this.progressBar.Progress = e.Value;
        }

        // Toggle trace: if isSidebarHide is true, the sidebar becomes visible, the icon switches
        // using the old flag, and the flag becomes false; the next call hides it again.
        private void UpdateSidebarVisibility()
        {
            this.categories_view.Visibility = this.isSidebarHide ? ViewStates.Visible : ViewStates.Gone;
            this.UpdateSidebarIconRes();

            this.isSidebarHide = !this.isSidebarHide;
        }

        // Reads the flag before UpdateSidebarVisibility flips it: hidden-to-shown gets the
        // left-pointing icon, shown-to-hidden the right-pointing one.
        private void UpdateSidebarIconRes()
        {
            var drawableRes = this.isSidebarHide ? Resource.Drawable.backspace_left_dark : Resource.Drawable.backspace_right_dark;
            this.toolbarBackspace.SetBackgroundResource(drawableRes);
        }

        // Drops any old tree view and adds a new one over rootCategory. It publishes the root for
        // SelectFirstNode and forces the sidebar open by setting the flag to true before toggling.
        private void ReloadCategoryList()
        {
            if (this.categoriesList == null)
            {
                return;
            }

            if (this.categoryTreeView != null)
            {
                this.categoryTreeView = null;
                this.categoriesList.RemoveAllViewsInLayout();
            }

            this.categoryTreeView = new AndroidTreeView(this, this.rootCategory);
            this.categoriesList.AddView(this.categoryTreeView.View);
            this.categoriesList.Invalidate();
            Workspace.rootCategoryNode = this.rootCategory;

            this.SelectFirstNode();

            this.toolbarBackspace.Visibility = ViewStates.Visible;
            this.isSidebarHide = true;
            this.UpdateSidebarVisibility();

            this.configLayout.Visibility = ViewStates.Visible;
        }

        // Defaults to the first top-level node. A stored Workspace.selectedCategory path, searched
        // at every depth, replaces it when found. The node's header text receives a simulated
        // click to open it. Only its immediate parent is expanded, so a match two levels down may
        // stay inside a collapsed grandparent.
        private void SelectFirstNode()
        {
            if (Workspace.rootCategoryNode == null)
            {
                return;
            }

            if (Workspace.rootCategoryNode.Children.Any())
            {
                TreeNode firstNode = Workspace.rootCategoryNode.Children.First<TreeNode>();
                if (!string.IsNullOrEmpty(Workspace.selectedCategory))
                {
                    this.FindNodeByPath(Workspace.selectedCategory, Workspace.rootCategoryNode.Children.ToList<TreeNode>(), ref firstNode);
                }

                if (firstNode != null)
                {
                    TextView nodeTextview = firstNode.ViewHolder.View.FindViewById<TextView>(Resource.Id.node_header_text);
                    nodeTextview.CallOnClick();

                    if (firstNode.Parent != null && !firstNode.Parent.IsExpanded)
                    {
                        this.categoryTreeView.ToggleNode(firstNode.Parent);
                    }
                }
            }
        }

        #region UsbDeviceMonitor callbacks

        private void UsbDeviceCorrect(object sender, System.EventArgs ev)
        {
        }

        private void UsbDeviceWrong(object sender, System.EventArgs ev)
        {
        }

        // Sets the flags optimistically, then reads the device info on a pool thread and applies
        // the result on the UI thread. A null result, or a type with no known name, leaves the
        // device marked as not connected without other UI updates.
        private void UsbDeviceConnect(object sender, System.EventArgs ev)
        {
            Workspace.isDeviceConnected = true;
            Workspace.IsDeviceLock = false;

            System.Threading.Tasks.Task.Factory.StartNew(
                async () =>
                {
                    var deviceInfo = await USBDeviceMonitor.GetInstance(this).GetDeviceInfoAsync();
                    if (deviceInfo != null)
                    {
                        Workspace.DeviceInfo = deviceInfo;

                        this.RunOnUiThread(() =>
                        {
                            if (DeviceTypeName.GetDeviceNameByType(deviceInfo.AppDeviceId) == null)
                            {
                                Workspace.isDeviceConnected = false;
                            }
                            else
                            {
                            Workspace.isDeviceConnected = true;
                            Workspace.IsDeviceLock = ((DeviceInfo)deviceInfo).Locked == 0;

                            // State and menu are refreshed before LoadConfigOnConnect, which may
                            // open a configuration. The firmware check and PCN state come after
                            // that.
                            this.UpdateDeviceConnectState();
                            this.UpdateMenu(Workspace.isDeviceConnected);
                            this.LoadConfigOnConnect(deviceInfo);

                            if (Settings.GetInstance().CheckUpdateFirmware == true && !Workspace.IsDeviceLock && this._deviceOperationService != null)
                            {
                                this._deviceOperationService.FunVersionCheck(deviceInfo);
                            }

                            this.CheckDevicePcnLock((DeviceInfo)deviceInfo);
                        }
                        });
                    }
                    else
                    {
                        Workspace.isDeviceConnected = false;
                    }
                });
        }

        // Only the connection flag and its indicator change; the loaded configuration and
        // Workspace.DeviceInfo remain.
        private void UsbDeviceDisconnect(object sender, System.EventArgs ev)
        {
            Workspace.isDeviceConnected = false;
            this.UpdateDeviceConnectState();
        }
        #endregion UsbDeviceMonitor callbacks

        // Requires a bound service and a configuration compatible with the device. After an
        // earlier password cancel it prompts again and runs the operation only after a correct
        // password; otherwise it runs at once, whatever IsDeviceLock holds.
        private void ExecuteOperation()
        {
            if (this._deviceOperationService != null && this.bound)
            {
                if (this.CheckConnectedDeviceToOpenConfig())
                {
                    if (Workspace.DeviceLockPassCancel)
                    {
                        this.ShowPasswordDialogIfNeed(this.ReadWriteDataToDevice);
                    }
                    else
                    {
                        this.ReadWriteDataToDevice();
                    }
                }
            }
        }

        private void ReadWriteDataToDevice()
        {
            // Shown before the call so isDeviceProcessing is already true when the service starts;
            // OnEventWorkFinish clears it.
            this.ShowProgressBar();
            if (this._deviceOperationService != null)
            {
                this._deviceOperationService.ExecutedDevice(Workspace.localOperation);
            }
        }

        // The icon starts hidden. Three PcnLock codes show the locked icon, and one of them
        // selects the voice-off text. Two codes show the banned icon. Any other value keeps the
        // icon hidden with empty text, so clicks do nothing and no toast appears.
        private void CheckDevicePcnLock(DeviceInfo deviceInfo)
        {
            string resultText = string.Empty;

            this.deviceStateIcon.Visibility = ViewStates.Gone;
            switch (deviceInfo.PcnLock)
            {
                case 170:
                case 187:
                case 204:
                    this.deviceStateIcon.SetImageResource(Resource.Drawable.locked_pcn_dark);
                    this.deviceStateIcon.Visibility = ViewStates.Visible;
                    resultText = deviceInfo.PcnLock == 187 ? Language.PcnLockedVoiceOff : Language.PcnLocked;
                    break;
                case 85:
                case 119:
                    this.deviceStateIcon.SetImageResource(Resource.Drawable.banned_pcn_dark);
                    this.deviceStateIcon.Visibility = ViewStates.Visible;
                    resultText = Language.PcnBanned;
                    break;
                default:
                    resultText = string.Empty;
                    break;
            }

            // The handler captures this call's resultText. It reuses the shared dialog, recreating
            // the builder or dialog if null.
            this.deviceStateIcon.Click += (o, e) =>
            {
                if (string.IsNullOrEmpty(resultText))
                {
                    return;
                }
                if (this._alertDialogBuilder == null)
                {
                    this._alertDialogBuilder = new AlertDialog.Builder(this);
                }

                if (this._alertDialog == null)
                {
                    this._alertDialog = this._alertDialogBuilder.Create();
                }

                this._alertDialog.SetMessage(resultText);
                this._alertDialog.SetCanceledOnTouchOutside(true);
                this._alertDialog.SetButton("OK", (c, ev) =>
                {
                    this._alertDialog.Cancel();
                    this._alertDialog.Dismiss();
                });

                this._alertDialog.Show();
            };

            if (!string.IsNullOrEmpty(resultText))
            {
                Toast.MakeText(this, resultText, ToastLength.Long).Show();
            }
        }

        // Requests the missing permissions with code REQUEST_PERMISSION. init runs immediately only when
        // read-storage is already granted.
        private void CheckPermission()
        {
            try
            {
                var permissions = new string[]
                {
            Manifest.Permission.Camera,
            Manifest.Permission.WriteExternalStorage,
            Manifest.Permission.ReadExternalStorage,
            Manifest.Permission.Internet,
            Manifest.Permission.WakeLock
                };

                List<string> listPermissionsNeeded = new List<string>();

                for (int i = 0; i < permissions.Length; i++)
                {
                    if (CheckSelfPermission(permissions[i]) != Android.Content.PM.Permission.Granted)
                    {
                        listPermissionsNeeded.Add(permissions[i]);
                    }
                    else if (permissions[i] == Manifest.Permission.ReadExternalStorage)
                    {
                        this.init();
                    }
                }

                if (listPermissionsNeeded.Any())
                {
                    ActivityCompat.RequestPermissions(this, listPermissionsNeeded.ToArray(), MainConstants.REQUEST_PERMISSION);
                }
            }
            catch (Exception)
            {
            }
        }

        // init runs only when read-storage was among those requested and its own grant result
        // is granted.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == MainConstants.REQUEST_PERMISSION)
            {
                // IndexOf gives -1 when read-storage was not requested. The bounds check also
                // covers an empty grantResults array, which Android delivers when the request is
                // interrupted.
                int readIndex = Array.IndexOf(permissions, Manifest.Permission.ReadExternalStorage);
                if (readIndex >= 0 && readIndex < grantResults.Length && grantResults[readIndex] == Android.Content.PM.Permission.Granted)
                {
                    if (permissions.Contains(Manifest.Permission.ReadExternalStorage))
                    {
                        this.init();
                    }
                }
                else
                {
                    if (permissions.Contains(Manifest.Permission.ReadExternalStorage))
                    {
                        Toast.MakeText(Context, GetString(Resource.String.error_permission_read_storage), ToastLength.Long).Show();
                    }
                }
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        // Stores the service from its binder and subscribes to its finish and progress events;
        // from then on ExecuteOperation and the finish messages are active.
        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            this.bound = true;
            var serviceBinder = (DeviceOperationServiceBinder)service;
            this._deviceOperationService = serviceBinder.GetBackgroundService();

            this._deviceOperationService.EventWorkFinish += this.OnEventWorkFinish;
            this._deviceOperationService.EventChangeProgress += this.OnEventChangeProgress;
        }

        // Android calls this when the service's process is lost, not on UnbindService. Clearing
        // the reference makes every null-checked call skip the service.
        public void OnServiceDisconnected(ComponentName name)
        {
            this.bound = false;
            this._deviceOperationService = null;
        }


        // Returns true when the device ends up unlocked. USB types run an async check and block
        // this thread with Wait; the two RS232 types check synchronously. A result of 0 means
        // still locked. The starting value 2 is nonzero, so a type outside both lists counts as
        // unlocked.
        public bool OnSetPasswordListener(string password, System.Action callback)
        {
            char[] strPassword;
            uint resCheckPassword;
            try
            {
                strPassword = password.ToCharArray();
                resCheckPassword = 2;
                switch (Workspace.connectedDeviceType)
                {
                    case DeviceType.Lun11M3:
                    case DeviceType.Lun11M3v2:
                    case DeviceType.Lun11M3v4:
                    case DeviceType.Lun11M3v5:
                    case DeviceType.Lun11M5N:
                    case DeviceType.Lun11M5Gsm:
                    case DeviceType.Lun11M5Gps:
                    case DeviceType.Lun11M5GsmGps:
                    case DeviceType.Lun11M8:
                    case DeviceType.Lun11M8v2:
                    case DeviceType.LunTk:
                    case DeviceType.LunMiniTk:
                    case DeviceType.Lun25C:
                    case DeviceType.Lun25Cv2:
                    case DeviceType.Lun25RsModM2:
                    case DeviceType.Lun25RsModMData:
                    case DeviceType.Lun29C:
                    case DeviceType.Lun29Cv2:
                    case DeviceType.Lun29C4g:
                    case DeviceType.Lun29C4gv2:
                        Task.Run(async () => resCheckPassword = await USBDeviceMonitor.GetInstance(this).GetPasswordInfoAsync(strPassword, Workspace.connectedDeviceType)).Wait();
                        break;
                    case DeviceType.Lun25RsModB:
                    case DeviceType.Lun25Rs:
                        resCheckPassword = RS232DeviceMonitor.GetInstance(this).GetPasswordInfo(strPassword, Workspace.connectedDeviceType);
                        break;
                }

                Workspace.IsDeviceLock = resCheckPassword == 0;
                Workspace.DeviceLockPassCancel = false;
                this.UpdateDeviceConnectState();

                if (Workspace.IsDeviceLock)
                {
                    // Marking a cancel makes ExecuteOperation and WriteConfig prompt again next
                    // time; the callback is not run.
                    Workspace.DeviceLockPassCancel = true;
                    Toast.MakeText(this, Language.MasterPassIncorrect, ToastLength.Short).Show();
                    return false;
                }
                else if (callback != null)
                {
                    callback();
                }

                if (Settings.GetInstance().CheckUpdateFirmware == true && Workspace.DeviceInfo != null && this._deviceOperationService != null)
                {
                    this._deviceOperationService.FunVersionCheck(Workspace.DeviceInfo);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Wait wraps failures in an AggregateException, so the inner exception's message
                // is shown when there is one.
                Toast.MakeText(this, (ex.InnerException ?? ex).Message, ToastLength.Short).Show();
                return false;
            }
        }

        // Sets the cancel flag so the next read or write asks for the password again.
        public void OnCancelPasswordListener()
        {
            Workspace.DeviceLockPassCancel = true;
            this.UpdateDeviceConnectState();
        }

        // After the reset is confirmed, reopens the default file for the current configuration's
        // device type, replacing the loaded values.
        public void onConfirmDialog(object data)
        {
            if (Workspace.currentConfVM == null)
            {
                return;
            }

            string defaultConfigFile = DefaultFileConfigToName.GetFileNameByDeviceType(Workspace.currentConfVM.Id);
            this._mainController.OpenConfiguration(defaultConfigFile, true);
        }

        // Unlike ExecuteOperation, it checks neither the service binding nor device compatibility
        // before starting the write.
        public void WriteConfig()
        {
            Workspace.localOperation = LocalOperation.Write;
            if (Workspace.DeviceLockPassCancel)
            {
                this.ShowPasswordDialogIfNeed(this.ReadWriteDataToDevice);
            }
            else
            {
                this.ReadWriteDataToDevice();
            }
        }

        // Runs with whatever operation Workspace.localOperation currently holds, and only while a
        // device is connected.
        public void OnResultWriteConfigListener()
        {
            if (Workspace.isDeviceConnected)
            {
                this.ExecuteOperation();
            }
        }

        // The dialog tag decides whether the name is used to save to disk or to share; other tags
        // are ignored.
        public void OnSetNameListener(string tag, string name)
        {
            if (this._mainController == null)
            {
                return;
            }

            if (tag == SET_FILENAME_USER_CONFIG_DIALOG_TAG)
            {
                this._mainController.SaveConfiguration(name);
            }
            else if (tag == SET_FILENAME_FOR_SHARE_DIALOG_TAG)
            {
                this._mainController.ShareConfiguration(name);
            }
        }
    }
}
