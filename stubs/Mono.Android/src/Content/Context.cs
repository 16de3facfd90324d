// Stand-in for android.content.Context: resources, assets, system services, and starting
// activities and services, binding to services, and broadcasts, all handed to the host (which
// runs them on its UI thread in Android's order).
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Hardware.Usb;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string UsbService = "usb";
        public const string NotificationService = "notification";
        public const string ClipboardService = "clipboard";

        private LayoutInflater inflater;

        public virtual Resources Resources => Resources.App;

        public AssetManager Assets => AssetManager.App;

        public ContentResolver ContentResolver => ContentResolver.Instance;

        public PackageManager PackageManager => PackageManager.Instance;

        public Context ApplicationContext => Application.Context;

        /// <summary>The package attribute of the app's AndroidManifest.xml.</summary>
        public string PackageName => PackageManager.Manifest?.Attribute("package")?.Value;

        public virtual LayoutInflater LayoutInflater => inflater ??= new LayoutInflater(this);

        public string GetString(int resId) => Resources.GetString(resId);

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case UsbService: return UsbManager.Instance;
                case NotificationService: return NotificationManager.Instance;
                // Any other name, ClipboardService included, gives null in this stub, unlike
                // Android, which returns the matching system service.
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => AndroidHost.Ui.Post(() => AndroidHost.Launch(this, intent, -1, this as Activity));

        /// <summary>
        /// A permission counts as granted unless the host lists it as denied, whether or not the
        /// manifest declares it; on Android it must be declared, and a dangerous one must also be
        /// granted at run time.
        /// </summary>
        public Permission CheckSelfPermission(string permission) =>
            AndroidHost.DeniedPermissions.Contains(permission) ? Permission.Denied : Permission.Granted;

        // ---- services ----

        /// <summary>Creates the service if needed, then calls OnStartCommand (on the UI thread).</summary>
        public ComponentName StartService(Intent service)
        {
            AndroidHost.Ui.Post(() =>
            {
                var s = AndroidHost.EnsureService(service.ComponentType);
                s.Started = true;
                s.OnStartCommand(service, 0, ++s.StartId);
            });
            return new ComponentName(this, service.ComponentType);
        }

        public bool StopService(Intent service)
        {
            if (!AndroidHost.Services.TryGetValue(service.ComponentType, out var s)) return false;
            s.Started = false;
            if (!AndroidHost.Bindings.Any(b => b.Service == s)) DestroyService(s);
            return true;
        }

        /// <summary>Binds: the connection's OnServiceConnected gets the service's binder (posted).</summary>
        public bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            AndroidHost.Ui.Post(() =>
            {
                if (!AndroidHost.Services.ContainsKey(service.ComponentType) && !flags.HasFlag(Bind.AutoCreate)) return;
                var s = AndroidHost.EnsureService(service.ComponentType);
                s.BindIntent = service;
                var binder = s.OnBind(service);
                AndroidHost.Bindings.Add((conn, s));
                conn.OnServiceConnected(new ComponentName(this, service.ComponentType), binder);
            });
            return true;
        }

        public void UnbindService(IServiceConnection conn)
        {
            var binding = AndroidHost.Bindings.FirstOrDefault(b => b.Connection == conn);
            if (binding.Service == null) throw new Java.Lang.IllegalArgumentException("Service not registered: " + conn);
            AndroidHost.Bindings.Remove(binding);
            var s = binding.Service;
            if (AndroidHost.Bindings.Any(b => b.Service == s)) return;
            s.OnUnbind(s.BindIntent);
            if (!s.Started) DestroyService(s);
        }

        private static void DestroyService(Service s)
        {
            AndroidHost.Services.Remove(s.GetType());
            s.OnDestroy();
        }

        // ---- broadcasts ----

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            AndroidHost.Receivers.Add((receiver, filter, this));
            // Always returns null; Android returns the current sticky broadcast that matches the
            // filter, if there is one.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            if (AndroidHost.Receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }

        // ---- members the app calls on the Context that MainActivity.Context returns ----

        /// <summary>The activity's fragment manager (the app reaches it through its static Context).</summary>
        public Support.V4.App.FragmentManager SupportFragmentManager => ((Support.V4.App.FragmentActivity)this).FragmentManagerOfActivity;

        /// <summary>Runs now on the UI thread, else posts (an activity's; the app calls it through its static Context).</summary>
        public void RunOnUiThread(Action action)
        {
            if (AndroidHost.Ui.IsCurrent) action();
            else AndroidHost.Ui.Post(action);
        }

        /// <summary>Finds a view in the activity's window (the app calls it through its static Context).</summary>
        public T FindViewById<T>(int id) where T : View => (T)((Activity)this).FindViewById(id);
    }

    public class ContextWrapper : Context
    {
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type)
        {
            // The context is ignored here; Android's ComponentName also takes the package name
            // from it.
            ClassName = type?.FullName;
        }

        public string ClassName { get; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }

    [Flags]
    public enum Bind
    {
        None = 0,
        AutoCreate = 1,
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        NewTask = 268435456,
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly System.Collections.Generic.List<string> actions = new System.Collections.Generic.List<string>();

        public IntentFilter(string action) { actions.Add(action); }

        internal bool Matches(Intent intent) => actions.Contains(intent.Action);
    }
}
