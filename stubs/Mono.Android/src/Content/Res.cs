// Stand-in for android.content.res (Resources, AssetManager) and android.content.pm
// (PackageManager, permissions, screen orientation, launch mode): Resources answers from the app's
// values files, Assets reads the app's Assets folder under the host's app root.
using System;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Host;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();

        public string GetString(int id) => AppResources.GetString(id);

        public string[] GetStringArray(int id) => AppResources.GetStringArray(id);

        public Color GetColor(int id) => new Color(AppResources.ResolveColor(AppResources.GetValueText(id)));

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    /// <summary>The files under the app root's Assets folder.</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager App = new AssetManager();

        private static string Root => Path.Combine(AndroidHost.AppRoot, "Assets");

        /// <summary>The names (files and folders) in an assets folder; empty when there is none.</summary>
        public string[] List(string path)
        {
            var dir = Path.Combine(Root, path ?? "");
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        public Stream Open(string fileName)
        {
            var path = Path.Combine(Root, fileName);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureUsbHost = "android.hardware.usb.host";

        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>
        /// Every feature but USB host is reported missing, whatever the name; Android answers from
        /// the features the device declares.
        /// </summary>
        public bool HasSystemFeature(string name) => name == FeatureUsbHost ? AndroidHost.UsbHostSupported : false;

        internal static System.Xml.Linq.XElement Manifest
        {
            get
            {
                var path = Path.Combine(AndroidHost.AppRoot, "AndroidManifest.xml");
                return File.Exists(path) ? System.Xml.Linq.XDocument.Load(path).Root : null;
            }
        }

        /// <summary>The installed app's version, from its manifest.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var m = Manifest;
            // Only the app's own package is found, and the flags are ignored; Android can answer
            // for any installed package.
            if (m == null || (string)m.Attribute("package") != packageName) throw new NameNotFoundException(packageName);
            var ns = AppResources.AndroidNs;
            return new PackageInfo(packageName, (string)m.Attribute(ns + "versionName"), (int?)m.Attribute(ns + "versionCode") ?? 0);
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo(string packageName, string versionName, int versionCode)
        {
            PackageName = packageName;
            VersionName = versionName;
            VersionCode = versionCode;
        }

        public string PackageName { get; }

        public string VersionName { get; }

        public int VersionCode { get; }
    }
}
