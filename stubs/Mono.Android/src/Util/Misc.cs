// Stand-in for small Android namespaces: android.net.Uri, android.database.Cursor,
// android.provider.OpenableColumns, android.util (Log, SparseArray, units), android.Manifest
// permissions and the framework's own resource ids (Android.Resource).
using System.Collections.Generic;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly System.Uri uri;

        private Uri(System.Uri uri) { this.uri = uri; }

        /// <summary>
        /// System.Uri throws on a string it cannot parse as an absolute URI, unlike Android's
        /// Uri.parse, which accepts any non-null string.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString));

        public string Scheme => uri.Scheme;

        public string Path => System.Uri.UnescapeDataString(uri.AbsolutePath);

        public string LastPathSegment => System.Uri.UnescapeDataString(uri.Segments[^1]);

        public override string ToString() => uri.OriginalString;
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        int GetColumnIndex(string columnName);

        bool MoveToFirst();

        string GetString(int columnIndex);
    }

    /// <summary>A cursor over one row of strings.</summary>
    internal sealed class RowCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly string[] row;

        public RowCursor(string[] columns, string[] row)
        {
            this.columns = columns;
            this.row = row;
        }

        public int GetColumnIndex(string columnName) => System.Array.IndexOf(columns, columnName);

        public bool MoveToFirst() => true;

        public string GetString(int columnIndex) => row[columnIndex];
    }
}

namespace Android.Provider
{
    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public enum LogPriority
    {
        Debug = 3,
        Info = 4,
        Error = 6,
    }

    /// <summary>The log goes to the debug output.</summary>
    public static class Log
    {
        public static int Info(string tag, string msg) => WriteLine(LogPriority.Info, tag, msg);

        public static int Error(string tag, string msg) => WriteLine(LogPriority.Error, tag, msg);

        public static int WriteLine(LogPriority priority, string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine(priority + "/" + tag + ": " + msg);
            // Always returns 0 in this stub, unlike Android, where the log calls return the number
            // of bytes written.
            return 0;
        }
    }

    /// <summary>Objects by int key, in key order.</summary>
    public class SparseArray : Java.Lang.Object
    {
        private readonly SortedList<int, Java.Lang.Object> items = new SortedList<int, Java.Lang.Object>();

        public void Put(int key, Java.Lang.Object value) => items[key] = value;

        public int Size() => items.Count;

        public Java.Lang.Object ValueAt(int index) => items.Values[index];
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string Internet = "android.permission.INTERNET";
            public const string WakeLock = "android.permission.WAKE_LOCK";
        }
    }

    /// <summary>Ids of the framework's own resources (android.R).</summary>
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 0x0106000d;
        }

        public static class Drawable
        {
            public const int StatSysWarning = 0x01080027;
        }

        public static class Id
        {
            public const int Content = 0x01020002;
        }
    }
}
