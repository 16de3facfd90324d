/*
 * Holds application-wide state as static members: the current configuration view model, the
 * connected device's type and info, connection, processing and lock flags, the selected category
 * in the tree, and the main activity. Any code in the assembly reads and writes these directly,
 * and values stay until something assigns them again.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Interfaces;
using Configurator.CommonViewModel;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;
using System;

namespace Configurator.AndroidMobile.Helpers
{
    class Workspace
    {
        public static ConfigurationViewModel currentConfVM;
        public static DeviceType connectedDeviceType;
        public static bool isDeviceConnected;
        public static bool isUSBConnected;
        public static bool isDeviceProcessing;
        public static Com.Unnamed.B.Atv.Model.TreeNode rootCategoryNode;
        public static String selectedCategory;
        public static int currCategoryHash;
        public static String currCategoryName;
        public static String currClassName;
        public static IDeviceInfo DeviceInfo;
        public static bool IsDeviceLock;
        public static bool DeviceLockPassCancel;
        public static LocalOperation localOperation;        
        public static MainActivity MainActivity;

        /// <summary>
        /// Reading the IMEI or key is allowed only while a device is connected, no operation is in
        /// progress and the lock password prompt was not cancelled.
        /// </summary>
        public static bool IsCanReadImeiOrKey
        {
            get { return isDeviceConnected && !isDeviceProcessing && !DeviceLockPassCancel; }
        }

        public static string DesktopVersion { get { return "1.0.2.665"; } }

        public static OperatorViewModel[] Operators { get; internal set; }

        /// <summary>
        /// Queried from the package manager on each read and prefixed with "v", so version name
        /// "2.3" yields "v2.3".
        /// </summary>
        public static string AppVersion
        {
            get
            {
                PackageInfo pInfo = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0);
                var retVersion = string.Format("v{0}", pInfo.VersionName);
                return retVersion;
            }
        }
    }
}
