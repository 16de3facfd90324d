// Stand-in for android.content.Intent, ContentResolver, SharedPreferences and DialogInterface:
// intents name a class (or an action for the host to answer), carry extras, data and type;
// content URIs stand for files of the host; preferences are kept in the app's folder, as Android
// keeps them in the app's data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Database;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraStream = "android.intent.extra.STREAM";

        private readonly Bundle extras = new Bundle();

        public Intent() { }

        public Intent(string action) { Action = action; }

        /// <summary>
        /// The context is ignored here, and the component is only the type; Android also takes the
        /// package name from the context.
        /// </summary>
        public Intent(Context packageContext, System.Type type) { ComponentType = type; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        private readonly List<string> categories = new List<string>();

        /// <summary>The class this intent starts (host side of the component name).</summary>
        public System.Type ComponentType { get; private set; }

        internal void SetComponentType(System.Type type) => ComponentType = type;

        public Intent AddCategory(string category) { categories.Add(category); return this; }

        /// <summary>
        /// Unlike Android, setting the type here keeps any data set before, and SetData keeps the
        /// type, so both survive in either order.
        /// </summary>
        public Intent SetType(string type) { Type = type; return this; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value) { extras.Values[name] = value; return this; }

        public Intent PutExtra(string name, int value) { extras.Values[name] = value; return this; }

        public Intent PutExtra(string name, IParcelable value) { extras.Values[name] = value; return this; }

        public string GetStringExtra(string name) => extras.GetString(name);

        public int GetIntExtra(string name, int defaultValue) => extras.GetInt(name, defaultValue);

        public Java.Lang.Object GetParcelableExtra(string name) => extras.GetParcelable(name) as Java.Lang.Object;
    }

    /// <summary>Content URIs of the host: each stands for a file on this machine.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
        private static readonly Dictionary<string, string> files = new Dictionary<string, string>();

        internal static Android.Net.Uri UriForFile(string path, string authority = "host.documents")
        {
            var uri = Android.Net.Uri.Parse("content://" + authority + "/document/" + Uri.EscapeDataString(Path.GetFileName(path)) + "?" + files.Count);
            lock (files) files[uri.ToString()] = path;
            return uri;
        }

        private static string PathOf(Android.Net.Uri uri)
        {
            if (uri.Scheme == "file") return uri.Path;
            lock (files)
                return files.TryGetValue(uri.ToString(), out var p) ? p : throw new Java.IO.FileNotFoundException("No content provider: " + uri);
        }

        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(PathOf(uri));

        /// <summary>
        /// The type comes from the file's extension and never from a provider, so an unknown
        /// extension gives application/octet-stream, where Android answers null.
        /// </summary>
        public string GetType(Android.Net.Uri uri)
        {
            switch (Path.GetExtension(PathOf(uri)).ToLowerInvariant())
            {
                case ".xml": return "text/xml";
                case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }

        /// <summary>Answers the display name and size columns of a file's URI.</summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var path = PathOf(uri);
            return new RowCursor(new[] { Provider.OpenableColumns.DisplayName, Provider.OpenableColumns.Size },
                new[] { Path.GetFileName(path), new FileInfo(path).Length.ToString() });
        }
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);

        int GetInt(string key, int defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutInt(string key, int value);

        void Apply();
    }

    /// <summary>
    /// The app's preferences in shared_prefs/preferences.xml of the installed app's folder
    /// (AndroidHost.AppRoot): read at their first use after a start, written by each Apply.
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly object sync = new object();
        private string path;
        private Dictionary<string, object> values;

        public bool GetBoolean(string key, bool defValue) { lock (sync) return Values().TryGetValue(key, out var v) ? (bool)v : defValue; }

        public int GetInt(string key, int defValue) { lock (sync) return Values().TryGetValue(key, out var v) ? (int)v : defValue; }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        /// <summary>Forgets what was read: the next start reads the file again.</summary>
        internal void Clear()
        {
            lock (sync) values = null;
        }

        private Dictionary<string, object> Values()
        {
            var file = Path.Combine(AndroidHost.AppRoot, "shared_prefs", "preferences.xml");
            if (values == null || path != file)
            {
                path = file;
                values = !File.Exists(file) ? new Dictionary<string, object>() : XDocument.Load(file).Root.Elements().ToDictionary(
                    e => (string)e.Attribute("name"), e => e.Name.LocalName == "boolean" ? (object)(bool)e.Attribute("value") : (int)e.Attribute("value"));
            }
            return values;
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences prefs;
            private readonly Dictionary<string, object> pending = new Dictionary<string, object>();

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) { pending[key] = value; return this; }

            public ISharedPreferencesEditor PutInt(string key, int value) { pending[key] = value; return this; }

            /// <summary>
            /// The file is written before Apply returns; Android's apply changes the values in
            /// memory at once but writes to disk in the background.
            /// </summary>
            public void Apply()
            {
                lock (prefs.sync)
                {
                    var values = prefs.Values();
                    foreach (var kv in pending) values[kv.Key] = kv.Value;
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.path));
                    new XElement("map", values.Select(kv => new XElement(kv.Value is bool ? "boolean" : "int", new XAttribute("name", kv.Key), new XAttribute("value", kv.Value)))).Save(prefs.path);
                }
            }
        }
    }

    public interface IDialogInterface
    {
        void Cancel();

        void Dismiss();
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }
}

namespace Android.Preferences
{
    using Android.Content;

    public static class PreferenceManager
    {
        private static readonly SharedPreferences defaults = new SharedPreferences();

        /// <summary>
        /// The context is ignored, and every caller gets the same instance, whose file is
        /// preferences.xml under the app root.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => defaults;

        internal static void Clear() => defaults.Clear();
    }
}
