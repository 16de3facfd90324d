// Stand-in for android.os: Bundle (a key/value map), Build.VERSION.SdkInt (a setting of the host),
// Handler and Looper on the host's UI thread, binders, the external storage folders (under the
// host's storage root) and Process.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Host;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The API level; set it through AndroidHost.SdkInt.</summary>
            public static BuildVersionCodes SdkInt => AndroidHost.SdkInt;
        }
    }

    public interface IParcelable
    {
    }

    /// <summary>A key/value map of extras, arguments and saved state.</summary>
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle() { }

        public bool ContainsKey(string key) => Values.ContainsKey(key);

        public void PutString(string key, string value) => Values[key] = value;

        public void PutInt(string key, int value) => Values[key] = value;

        public void PutBoolean(string key, bool value) => Values[key] = value;

        public void PutParcelable(string key, IParcelable value) => Values[key] = value;

        public string GetString(string key) => Values.TryGetValue(key, out var v) ? v as string : null;

        public string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public int GetInt(string key) => GetInt(key, 0);

        public int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public bool GetBoolean(string key) => GetBoolean(key, false);

        public bool GetBoolean(string key, bool defaultValue) => Values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;

        public IParcelable GetParcelable(string key) => Values.TryGetValue(key, out var v) ? v as IParcelable : null;
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public sealed class Looper : Java.Lang.Object
    {
        private Looper() { }

        public static Looper MainLooper { get; } = new Looper();

        public static Looper MyLooper() => AndroidHost.Ui.IsCurrent ? MainLooper : null;
    }

    /// <summary>Posts work to the host's UI thread.</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler() { }

        public Handler(Looper looper) { }

        public bool Post(Action action)
        {
            AndroidHost.Ui.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            AndroidHost.Ui.PostDelayed(action, delayMillis);
            return true;
        }
    }

    /// <summary>The shared storage, kept under AndroidHost.StorageRoot.</summary>
    public static class Environment
    {
        public static string DirectoryDocuments => "Documents";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(AndroidHost.StorageRoot);

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(AndroidHost.StorageRoot, type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Ends the app: the host drops its activities and services (the test process lives on).</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid()) AndroidHost.KillProcess();
        }
    }
}
