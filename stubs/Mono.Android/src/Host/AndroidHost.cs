// Stand-in for the phone that runs the app: the host's settings (app root folder, API level,
// storage), its UI thread, the activity stack, services and receivers, and the surface that the
// tests and the console launcher use (start an activity, tap, type, read toasts, notifications and
// dialogs, attach USB devices, answer the file picker and the barcode camera, the clipboard).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using Android.OS;
using Android.Views;
using Android.Widget;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Stubs.AndroidLibraries")]

namespace Android.Host
{
    /// <summary>A toast, notification, dialog or other event the host shows the user.</summary>
    public sealed class HostRecord
    {
        public HostRecord(string kind, string text) { Kind = kind; Text = text; }

        public string Kind { get; }

        public string Text { get; }

        public override string ToString() => Kind + ": " + Text;
    }

    public static class AndroidHost
    {
        private static readonly object sync = new object();
        private static string appRoot;
        private static string storageRoot;
        private static UiLoop ui;

        internal static readonly List<Activity> Stack = new List<Activity>();
        internal static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        internal static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        internal static readonly List<(IServiceConnection Connection, Service Service)> Bindings = new List<(IServiceConnection, Service)>();
        internal static readonly List<Dialog> OpenDialogList = new List<Dialog>();
        internal static readonly List<UsbDevice> UsbDeviceList = new List<UsbDevice>();
        internal static readonly Queue<string> BarcodeQueue = new Queue<string>();

        /// <summary>Folder holding the installed app: AndroidManifest.xml, Resources/ and Assets/.</summary>
        public static string AppRoot
        {
            get => appRoot ?? AppContext.BaseDirectory;
            set { appRoot = value; AppResources.Reset(); }
        }

        /// <summary>Folder that stands for the external storage (Documents and the like).</summary>
        public static string StorageRoot
        {
            get => storageRoot ?? Path.Combine(AppRoot, "storage");
            set => storageRoot = value;
        }

        private static string filesRoot;

        /// <summary>
        /// Folder that stands for the app's private files, which the app finds as
        /// Environment.SpecialFolder.ApplicationData (.NET reads that from XDG_CONFIG_HOME here; Start sets it).
        /// </summary>
        public static string FilesRoot
        {
            get => filesRoot ?? Path.Combine(AppRoot, "files");
            set => filesRoot = value;
        }

        /// <summary>The API level that Build.VERSION.SdkInt answers (default 30, Android 11).</summary>
        public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.R;

        /// <summary>Whether the phone has USB host support (PackageManager.FeatureUsbHost).</summary>
        public static bool UsbHostSupported { get; set; } = true;

        /// <summary>Permissions the user refuses; every other one is granted.</summary>
        public static HashSet<string> DeniedPermissions { get; } = new HashSet<string>();

        private static Assembly appAssembly;

        /// <summary>The app's assembly (the one that holds the Resource class); found by itself when unset.</summary>
        public static Assembly AppAssembly
        {
            get => appAssembly;
            set { appAssembly = value; AppResources.Reset(); }
        }

        /// <summary>The host's clipboard.</summary>
        public static string Clipboard { get; set; }

        /// <summary>Toasts, notifications, dialogs, started outside intents, in order.</summary>
        public static List<HostRecord> Records { get; } = new List<HostRecord>();

        /// <summary>Raised (on the thread that made it) for each new record; the console prints it.</summary>
        public static event Action<HostRecord> Recorded;

        /// <summary>Exceptions that escaped work on the UI thread (a crash on a phone).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Set when the app killed its process (Process.KillProcess).</summary>
        public static bool ProcessKilled { get; internal set; }

        /// <summary>The notifications posted, by id (a later one with the same id replaces it).</summary>
        public static Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();

        /// <summary>The submenu open on the screen, if any (a hidden item's submenu is closed).</summary>
        public static ISubMenu OpenSubMenu
        {
            get => Ui.Invoke(() => openSubMenu != null && openSubMenu.Item.IsVisible && CurrentActivity?.OptionsMenu?.FindItem(openSubMenu.Item.ItemId) == openSubMenu.Item ? openSubMenu : null);
        }

        private static ISubMenu openSubMenu;

        /// <summary>The document picker request waiting for an answer, if any.</summary>
        public static Intent PendingPicker { get; private set; }

        private static (Activity Activity, int RequestCode) pickerCaller;

        public static UiLoop Ui
        {
            get
            {
                lock (sync) return ui ??= new UiLoop();
            }
        }

        public static IReadOnlyList<string> Toasts
        {
            get
            {
                lock (Records) return Records.Where(r => r.Kind == "Toast").Select(r => r.Text).ToList();
            }
        }

        public static Activity CurrentActivity => Ui.Invoke(() => Stack.LastOrDefault(a => !a.IsFinishing));

        public static IReadOnlyList<Activity> Activities => Ui.Invoke(() => Stack.ToList());

        /// <summary>Dialogs now shown, the top one last.</summary>
        public static IReadOnlyList<Dialog> OpenDialogs => Ui.Invoke(() => OpenDialogList.ToList());

        public static IReadOnlyList<UsbDevice> UsbDevices
        {
            get
            {
                lock (UsbDeviceList) return UsbDeviceList.ToList();
            }
        }

        // ---- running work on the UI thread ----

        /// <summary>Runs on the UI thread, then waits until its queue is idle.</summary>
        public static void Run(Action action) => Run(() => { action(); return 0; });

        public static T Run<T>(Func<T> func)
        {
            var result = Ui.Invoke(func);
            WaitIdle();
            return result;
        }

        public static bool WaitIdle(TimeSpan? timeout = null) => Ui.WaitIdle(timeout ?? TimeSpan.FromSeconds(30));

        /// <summary>Waits until the condition (checked on the UI thread) holds; false on timeout.</summary>
        public static bool WaitFor(Func<bool> condition, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            while (true)
            {
                WaitIdle(end - DateTime.UtcNow > TimeSpan.Zero ? end - DateTime.UtcNow : TimeSpan.Zero);
                if (Ui.Invoke(condition)) return true;
                if (DateTime.UtcNow >= end) return false;
                System.Threading.Thread.Sleep(20);
            }
        }

        internal static void ReportError(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Record("Error", e.GetType().Name + ": " + e.Message);
        }

        internal static void Record(string kind, string text)
        {
            var record = new HostRecord(kind, text);
            lock (Records) Records.Add(record);
            Recorded?.Invoke(record);
        }

        // ---- starting the app ----

        /// <summary>Starts an activity as the launcher would, with Android's lifecycle; returns it.</summary>
        public static Activity Start(Type activityType, Intent intent = null)
        {
            AppAssembly ??= activityType.Assembly;
            System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(FilesRoot).FullName);
            Run(() =>
            {
                var i = intent ?? new Intent();
                i.SetComponentType(activityType);
                Launch(Application.Context, i, -1, null);
            });
            return CurrentActivity;
        }

        public static T Start<T>() where T : Activity => (T)Start(typeof(T));

        /// <summary>Starts the activity marked MainLauncher in the app assembly.</summary>
        public static Activity StartLauncher(Assembly app)
        {
            AppAssembly = app;
            var type = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return Start(type);
        }

        /// <summary>Finishes every activity, stops services and forgets records, devices and answers.</summary>
        public static void Reset()
        {
            Run(() =>
            {
                foreach (var a in Stack.ToList()) FinishNow(a);
                foreach (var s in Services.Values.ToList()) s.OnDestroy();
                Services.Clear();
                Bindings.Clear();
                Receivers.Clear();
                foreach (var d in OpenDialogList.ToList()) d.Dismiss();
                lock (UsbDeviceList) UsbDeviceList.Clear();
                BarcodeQueue.Clear();
                Notifications.Clear();
                Preferences.PreferenceManager.Clear();
                PendingPicker = null;
                openSubMenu = null;
                ProcessKilled = false;
            });
            lock (Records) Records.Clear();
            lock (Errors) Errors.Clear();
        }

        // ---- a user's actions ----

        /// <summary>Taps a view: its touch listeners first, then the click (as a finger would).</summary>
        public static void Tap(View view) => Run(() => TapNow(view));

        internal static void TapNow(View view)
        {
            if (!view.IsShown) throw new InvalidOperationException("The view is not shown: " + view);
            if (!view.Enabled) return;
            if (view.DispatchTouch(MotionEventActions.Down) | view.DispatchTouch(MotionEventActions.Up)) return;
            view.PerformClick();
        }

        /// <summary>Replaces the field's text as one edit of the user (filters apply).</summary>
        public static void Type(TextView field, string text) => Run(() =>
        {
            if (!field.IsShown) throw new InvalidOperationException("The field is not shown: " + field);
            if (field.Enabled) field.UserEdit(0, field.Text.Length, text);
        });

        /// <summary>Sets a check box, switch or radio button as a user's tap would.</summary>
        public static void Check(CompoundButton button, bool isChecked) => Run(() =>
        {
            if (button.Checked != isChecked) TapNow(button);
        });

        /// <summary>Chooses an item in a spinner, or taps a row of a list.</summary>
        public static void Select(AdapterView view, int position) => Run(() =>
        {
            if (!view.IsShown) throw new InvalidOperationException("The view is not shown: " + view);
            if (view.Enabled) view.UserSelect(position);
        });

        /// <summary>
        /// Taps an item of the open submenu, else of the current activity's options menu; an item
        /// with an action view is its toolbar button. As on Android, the activity hears of an item
        /// with a submenu too, and the submenu opens; any other tap closes it.
        /// </summary>
        public static void TapMenu(int itemId) => Run(() =>
        {
            var activity = Stack.Last(a => !a.IsFinishing);
            var shown = (IMenu)OpenSubMenu ?? activity.OptionsMenu;
            var item = activity.OptionsMenu?.FindItem(itemId) ?? throw new InvalidOperationException("No menu item " + itemId);
            if (!item.IsVisible || !Enumerable.Range(0, shown.Size()).Select(shown.GetItem).Contains(item))
                throw new InvalidOperationException("The menu item is not shown: " + item);
            openSubMenu = null;
            if (item.ActionView != null) item.ActionView.PerformClick();
            else activity.OnMenuItemSelected(0, item);
            if (item.HasSubMenu && item.ActionView == null) openSubMenu = item.SubMenu;
        });

        /// <summary>The back key: closes the top dialog, else goes to the activity.</summary>
        public static void Back() => Run(() =>
        {
            if (OpenSubMenu != null) { openSubMenu = null; return; }
            var dialog = OpenDialogList.LastOrDefault();
            if (dialog != null) { if (dialog.IsCancelable) dialog.Cancel(); return; }
            Stack.LastOrDefault(a => !a.IsFinishing)?.OnBackPressed();
        });

        /// <summary>The roots of what is on the screen: the activity's window, then the dialogs.</summary>
        public static IReadOnlyList<View> Windows => Ui.Invoke(() =>
        {
            var list = new List<View>();
            var top = Stack.LastOrDefault(a => !a.IsFinishing);
            if (top != null) list.Add(top.Window.DecorView);
            list.AddRange(OpenDialogList.Select(d => d.Window.DecorView));
            return list;
        });

        /// <summary>The views on the screen that are shown and pass the test, top window first.</summary>
        public static List<T> FindAll<T>(Func<T, bool> test = null) where T : View => Ui.Invoke(() =>
        {
            var found = new List<T>();
            foreach (var root in Windows.Reverse()) Collect(root, test, found);
            return found;
        });

        public static T Find<T>(Func<T, bool> test = null) where T : View => FindAll(test).FirstOrDefault();

        /// <summary>The shown view whose text is exactly this (buttons, labels, fields).</summary>
        public static TextView FindByText(string text) => Find<TextView>(v => v.Text == text);

        private static void Collect<T>(View view, Func<T, bool> test, List<T> found) where T : View
        {
            if (view.Visibility != ViewStates.Visible) return;
            if (view is T t && (test == null || test(t))) found.Add(t);
            if (view is ViewGroup g) foreach (var c in g.Children) Collect(c, test, found);
        }

        /// <summary>The app's resource id of a name, e.g. ResourceId("id", "my_toolbar").</summary>
        public static int ResourceId(string type, string name) => AppResources.GetId(type, name);

        // ---- USB ----

        /// <summary>Plugs a device in: UsbManager lists it and the attach broadcast goes out.</summary>
        public static void AttachUsb(UsbDevice device) => Run(() =>
        {
            lock (UsbDeviceList) UsbDeviceList.Add(device);
            var intent = new Intent(UsbManager.ActionUsbDeviceAttached);
            intent.PutExtra(UsbManager.ExtraDevice, device);
            SendBroadcast(intent);
            Record("Usb", "attached " + device.DeviceName);
        });

        public static void DetachUsb(UsbDevice device) => Run(() =>
        {
            lock (UsbDeviceList) if (!UsbDeviceList.Remove(device)) return;
            device.Detached = true;
            var intent = new Intent(UsbManager.ActionUsbDeviceDetached);
            intent.PutExtra(UsbManager.ExtraDevice, device);
            SendBroadcast(intent);
            Record("Usb", "detached " + device.DeviceName);
        });

        // ---- the document picker and the camera ----

        /// <summary>Answers the waiting document picker with this file.</summary>
        public static void AnswerPicker(string filePath) => Run(() =>
        {
            if (PendingPicker == null) throw new InvalidOperationException("No document picker is open.");
            var (caller, code) = pickerCaller;
            PendingPicker = null;
            var data = new Intent();
            data.SetData(ContentResolver.UriForFile(Path.GetFullPath(filePath)));
            caller?.DeliverResult(code, Result.Ok, data);
        });

        /// <summary>The user leaves the document picker without a file.</summary>
        public static void CancelPicker() => Run(() =>
        {
            if (PendingPicker == null) return;
            var (caller, code) = pickerCaller;
            PendingPicker = null;
            caller?.DeliverResult(code, Result.Canceled, null);
        });

        /// <summary>Holds a barcode before the camera: a running camera source detects it.</summary>
        public static void ShowBarcode(string value) => Run(() =>
        {
            BarcodeQueue.Enqueue(value);
            BarcodeShown?.Invoke();
        });

        /// <summary>Raised on the UI thread when a barcode is held before the camera.</summary>
        internal static event Action BarcodeShown;

        /// <summary>The next barcode held before the camera, or null (the camera stand-in takes it).</summary>
        internal static string TakeBarcode() => BarcodeQueue.Count > 0 ? BarcodeQueue.Dequeue() : null;

        // ---- the activity stack (used by the stand-in classes) ----

        internal static void Launch(Context from, Intent intent, int requestCode, Activity caller)
        {
            var type = intent.ComponentType;
            if (type == null)
            {
                StartOutside(intent, requestCode, caller);
                return;
            }

            var previous = Stack.LastOrDefault(a => !a.IsFinishing);
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            activity.ResultTo = requestCode >= 0 ? caller : null;
            activity.RequestCodeFromCaller = requestCode;
            previous?.PerformPause();
            Stack.Add(activity);
            activity.PerformCreate();
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
            previous?.PerformStop();
        }

        private static void StartOutside(Intent intent, int requestCode, Activity caller)
        {
            if (intent.Action == Intent.ActionOpenDocument || intent.Action == Intent.ActionGetContent)
            {
                PendingPicker = intent;
                pickerCaller = (caller, requestCode);
                caller?.Cover();
                Record("Picker", "choose a file (" + intent.Type + ")");
                return;
            }

            // Another app (a share target and the like): recorded; the user comes back at once.
            Record("Intent", intent.Action + (intent.Data != null ? " " + intent.Data : ""));
            if (requestCode >= 0 && caller != null) caller.DeliverResult(requestCode, Result.Canceled, null);
        }

        internal static void Finish(Activity activity)
        {
            Ui.Post(() => FinishNow(activity));
        }

        private static void FinishNow(Activity activity)
        {
            if (!Stack.Contains(activity)) return;
            bool wasTop = Stack.LastOrDefault() == activity;
            activity.PerformPause();
            Stack.Remove(activity);
            var next = wasTop ? Stack.LastOrDefault(a => !a.IsFinishing) : null;
            if (next != null && !next.IsStarted) next.PerformRestart();
            if (activity.ResultTo != null && Stack.Contains(activity.ResultTo))
                activity.ResultTo.OnActivityResultInternal(activity.RequestCodeFromCaller, activity.ResultCode, activity.ResultData);
            if (next != null && !next.IsResumedState) next.PerformResume();
            activity.PerformStop();
            activity.PerformDestroy();
        }

        internal static void KillProcess()
        {
            ProcessKilled = true;
            Stack.Clear();
            Services.Clear();
            Bindings.Clear();
            Receivers.Clear();
            OpenDialogList.Clear();
            Record("Process", "killed");
        }

        // ---- services and broadcasts ----

        internal static Service EnsureService(Type type)
        {
            if (!Services.TryGetValue(type, out var service))
            {
                service = (Service)Activator.CreateInstance(type, true);
                Services[type] = service;
                service.OnCreate();
            }
            return service;
        }

        internal static void SendBroadcast(Intent intent)
        {
            foreach (var (receiver, filter, context) in Receivers.ToList())
                if (filter.Matches(intent))
                    Ui.Post(() => { if (Receivers.Any(r => r.Receiver == receiver)) receiver.OnReceive(context, intent); });
        }

        internal static void Toast(string text) => Record("Toast", text);
    }
}
