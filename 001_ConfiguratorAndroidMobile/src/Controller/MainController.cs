/*
 * Loads, saves and shares device configurations and the operator list. The constructor loads one
 * prototype view model per supported device into Devices. The open methods try each prototype's
 * XML serializer on a file until one deserializes, build a fresh view model of that prototype's
 * type, attach the operators and hand it to the listener through ReloadCurrentWorkspace. Save and
 * share serialize Workspace.currentConfVM, while the operator methods keep m_Operators and
 * Workspace.Operators in step with Operators.xml. Because every reload goes through _listener, the
 * listener constructor must be used before any open call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Dictionary;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.SharedResources.Enums;
using File = System.IO.File;

namespace Configurator.AndroidMobile.Controller
{
    internal class MainController
    {
        /// <summary>
        /// Receives every workspace reload; it stays null when only the parameterless constructor
        /// is used.
        /// </summary>
        private IMainControllerListener _listener;
        /// <summary>
        /// Device names from DeviceTypeName, refreshed on each CheckLfu call that runs its check.
        /// </summary>
        private List<string> modelFilesLfu;
        private Dictionary<string, string> _filesMd5 = new Dictionary<string, string>()
        {
            ["Lun11Default.xlf"] = "cad7612741c26ad9c59da3ef40187f39",
            ["Lun11M3Default.xlf"] = "8edc2e6cdcca659f65f2b572993d82d7",
            ["Lun11M5Default.xlf"] = "c68134c1339f01bddb477fa322748ef9",
            ["Lun11M8Default.xlf"] = "3932692c237247cfcc0596a4fb4fcd2f",
            ["Lun11M9Default.xlf"] = "8e93567781d6f4ca6fb450f6e16ea3cc",
            ["Lun11MDefault.xlf"] = "c0afcf3dfadcad65ebdd1ca92c123a19",
            ["Lun19Default.xlf"] = "b8bb243b48c2e35ea8b23358422c1a82",
            ["Lun21Default.xlf"] = "9ec1195483958cbb6d256c86fc915166",
            ["Lun23Default.xlf"] = "1cb7250792b960f002a1d7b2a9d427a4",
            ["Lun25Default.xlf"] = "a6d6e8b7e2cc9dba95cd1ac925c5e64f",
            ["Lun25M2-4GDefault.xlf"] = "ff53e602d1c8d0c291819a192c98afc4",
            ["Lun25M2Default.xlf"] = "04f1e34e1a22cb54210ba505d6ecfbb3",
            ["Lun27CDefault.xlf"] = "60d2f90cf66d336a38af6346b3b987df",
            ["Lun29CDefault.xlf"] = "6d7434765400a898ab44268bfd975213",
            ["Lun29C-4GDefault.xlf"] = "60a3887e457d309740f1721cff6d2a85",
            ["LunTKDefault.xlf"] = "b6eee87465aabeb82481eb245125bbe1"
        };
        private WorkspaceViewModel _workspace;
        /// <summary>
        /// Filled once in the constructor. Each entry serves as a prototype that picks the
        /// serializer types and the view model class to instantiate.
        /// </summary>
        readonly ReadOnlyCollection<ConfigurationViewModel> _devices;
        public ReadOnlyCollection<ConfigurationViewModel> Devices => _devices;

        /// <summary>
        /// Passed to every view model that the open methods create.
        /// </summary>
        private readonly NorbeRex.SharedResources.Interfaces.IConnectedDevice _connectedDevice;
        readonly DevicesSystem devicesSystem;

        /// <summary>
        /// Last successfully loaded operators: null until LoadOperators first succeeds, and left
        /// unchanged when a later load fails.
        /// </summary>
        private OperatorViewModel[] m_Operators = null;

        /// <summary>
        /// Refreshes the devices folder before DevicesSystem scans it, so LoadDevices sees the
        /// current files; ToList fixes the device set for the controller's lifetime.
        /// </summary>
        public MainController()
        {
            _connectedDevice = new LocalConnectedDevice(null);

            FileUtils.UpdateDevicesFolder();
            devicesSystem = new DevicesSystem();
            _devices = new ReadOnlyCollection<ConfigurationViewModel>(devicesSystem.LoadDevices(FileUtils.DevicesDirectoryPath).ToList());
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so devices are loaded before the listener
        /// is stored.
        /// </summary>
        public MainController(IMainControllerListener listener) : this()
        {
            _listener = listener;
        }

        public void OpenConfiguration(string fileName, bool isDefaultConfig)
        {
            object conf = null;
            // For a default configuration, only devices whose Id appears in this list are tried;
            // for a user file, every device is tried in order.
            List<DeviceType> defDevices = DefaultFileConfigToName.GetDeviceTypeByFileName(fileName);
            foreach (ConfigurationViewModel configVM in _devices)
            {
                if (!isDefaultConfig || defDevices.Contains(configVM.Id))
                {
                    XmlSerializer serializer = null;
                    // These six device types carry extra configuration parts, so their serializer
                    // gets the proxy, additional and group-password types as extra known types;
                    // other devices use the configuration type alone.
                    if (configVM.Id == DeviceType.Lun25M2 || configVM.Id == DeviceType.Lun25M2_4G ||
                        configVM.Id == DeviceType.Lun27C || configVM.Id == DeviceType.Lun29C ||
                        configVM.Id == DeviceType.Lun29C_4G || configVM.Id == DeviceType.LunTK)
                    {
                        serializer = new XmlSerializer(configVM.Configuration.GetType(), new Type[]
                        {
                            configVM.ConfigurationProxy.GetType(),
                            configVM.ConfigurationAdditional.GetType(),
                            configVM.ConfigurationGroupPasswords.GetType()
                        });
                    }
                    else
                    {
                        serializer = new XmlSerializer(configVM.Configuration.GetType());
                    }

                    try
                    {
                        string tempFileName = FileUtils.GetAssetFileName(fileName);
                        // Default configurations are read from the asset folder under the name
                        // GetAssetFileName returns; user files are read from the user config
                        // directory under their given name.
                        using (Stream file = isDefaultConfig
                            ? Application.Context.Assets.Open(MainConstants.DEVICE_DEFAULT_CONFIG_FOLDER + "/" + tempFileName)
                            : File.Open(FileUtils.UserConfigsDirectoryPath + "/" + fileName, FileMode.Open))
                        {
                            // Only names containing .xlf are parsed. Any other name just closes
                            // the stream and moves on to the next device, so such a file ends with
                            // no listener call at all.
                            if (fileName.Contains(".xlf"))
                            {
                                conf = serializer.Deserialize(file);
                                // Creates a new instance of the prototype's own view model type
                                // from the deserialized object; that type needs a public
                                // constructor taking the configuration and the connected device,
                                // or CreateInstance throws and the catch reports null.
                                WorkspaceViewModel newConfVM = Activator.CreateInstance(configVM.GetType(), conf, _connectedDevice) as WorkspaceViewModel;
                                newConfVM.DisplayName = Path.GetFileName(fileName);
                                // The return value is ignored and m_Operators is passed on, so
                                // after a failed load the last good list, or null, is attached.
                                LoadOperators();
                                newConfVM.CreateOperatorViewModelList(m_Operators);
                                ReloadCurrentWorkspace(newConfVM as ConfigurationViewModel);
                                // Returns on the first success, so later devices are not tried.
                                return;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure, such as XML that does not match this device's type, reloads
                        // with null and then the loop tries the next device. A file that only the
                        // third device can read therefore gives the listener null, null and then
                        // the view model.
                        ReloadCurrentWorkspace(null);
                    }
                }
            }
        }

        /// <summary>
        /// Same matching loop as OpenConfiguration, but every device is tried and the stream comes
        /// from the intent's content URI through ContentResolver.
        /// </summary>
        public void OpenUserConfiguration(Intent intent)
        {
            if (intent.Data == null) return;

            Android.Net.Uri theUri = intent.Data;

            object conf = null;

            foreach (ConfigurationViewModel configVM in Devices)
            {
                XmlSerializer serializer = null;
                if (configVM.Id == DeviceType.Lun25M2 || configVM.Id == DeviceType.Lun25M2_4G ||
                    configVM.Id == DeviceType.Lun27C || configVM.Id == DeviceType.Lun29C ||
                    configVM.Id == DeviceType.Lun29C_4G || configVM.Id == DeviceType.LunTK)
                {
                    serializer = new XmlSerializer(configVM.Configuration.GetType(), new Type[]
                    {
                        configVM.ConfigurationProxy.GetType(),
                        configVM.ConfigurationAdditional.GetType(),
                        configVM.ConfigurationGroupPasswords.GetType()
                    });
                }
                else
                {
                    serializer = new XmlSerializer(configVM.Configuration.GetType());
                }

                try
                {
                    string fileName = FileUtils.GetFileNameFromUri(intent);

                    // An empty name leaves the whole method rather than just this iteration,
                    // before any stream is opened or any reload happens.
                    if (fileName.Equals(""))
                    {
                        return;
                    }

                    using (Stream file = MainActivity.Context.ContentResolver.OpenInputStream(theUri))
                    {
                        if (fileName.Contains(".xlf"))
                        {
                            conf = serializer.Deserialize(file);
                            WorkspaceViewModel newConfVM = Activator.CreateInstance(configVM.GetType(), conf, _connectedDevice) as WorkspaceViewModel;
                            newConfVM.DisplayName = Path.GetFileName(fileName);
                            LoadOperators();
                            newConfVM.CreateOperatorViewModelList(m_Operators);
                            ReloadCurrentWorkspace(newConfVM as ConfigurationViewModel);
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    ReloadCurrentWorkspace(null);
                }
            }
        }

        public void SaveConfiguration(string filename)
        {
            // Nothing happens when no configuration is current.
            ConfigurationViewModel curConf = Workspace.currentConfVM;
            if (curConf != null)
            {
                // Unlike the open methods, this always lists the three extra part types, whatever
                // the device.
                XmlSerializer serializer = new XmlSerializer(curConf.Configuration.GetType(), new Type[]
                        {curConf.ConfigurationProxy.GetType(), curConf.ConfigurationAdditional.GetType(), curConf.ConfigurationGroupPasswords.GetType()});

                // The .xlf extension is appended here, so filename is passed without it;
                // FileMode.Create overwrites any existing file of that name.
                string filePath = FileUtils.UserConfigsDirectoryPath + "/" + filename + ".xlf";
                using (Stream fStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    serializer.Serialize(fStream, curConf.Configuration);
                }

                // The notification only appears if the file exists after writing; a write error
                // throws out of the method before this point.
                if (File.Exists(filePath))
                {
                    MainActivity.createNotification(MainActivity.Context.Resources.GetString(Resource.String.notify_save_config_file) + " " + filePath);
                }
            }
        }

        public void ShareConfiguration(string filename)
        {
            ConfigurationViewModel curConf = Workspace.currentConfVM;
            if (curConf != null)
            {
                XmlSerializer serializer = new XmlSerializer(curConf.Configuration.GetType(), new Type[]
                        {curConf.ConfigurationProxy.GetType(), curConf.ConfigurationAdditional.GetType(), curConf.ConfigurationGroupPasswords.GetType()});
                // The file goes to the data directory. GetUriForFile only maps paths covered by
                // the paths configured for the given provider authority, and throws otherwise.
                string filePath = FileUtils.DataDirectoryPath + "/" + filename + ".xlf";
                using (Stream fStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    serializer.Serialize(fStream, curConf.Configuration);
                }

                var uri = FileProvider.GetUriForFile(MainActivity.Context, "com.norberex.fileprovider", new Java.IO.File(filePath));
                if (uri != null)
                {
                    Intent intent = new Intent(Intent.ActionSend);
                    intent.PutExtra(Intent.ExtraStream, uri);
                    intent.SetDataAndType(uri, Application.Context.ContentResolver.GetType(uri));
                    // SetFlags replaces all flags, so it must run before AddFlags; in the reverse
                    // order NewTask would be lost.
                    intent.SetFlags(ActivityFlags.GrantReadUriPermission);
                    intent.AddFlags(ActivityFlags.NewTask);
                    ((Activity)MainActivity.Context).StartActivityForResult(intent, 1005);
                }
            }
        }

        /// <summary>
        /// Copies an ".xml" file from the intent's URI over Operators.xml where LoadOperators reads
        /// it, then reloads the operators.
        /// </summary>
        public void ImportUserConfiguration(Intent intent)
        {
            if (intent.Data == null) return;

            Android.Net.Uri theUri = intent.Data;

            string fileName = FileUtils.GetFileNameFromUri(intent);

            if (fileName.Equals(""))
            {
                return;
            }

            // API levels above 29 use DataDirectoryPath and lower ones use USER_DATA_DIR;
            // LoadOperators and SaveOperators apply the same rule, so all three agree on where
            // Operators.xml lives.
            string fileoPath = ((int)Build.VERSION.SdkInt > 29 ? FileUtils.DataDirectoryPath : FileUtils.USER_DATA_DIR.AbsolutePath) + "/" + "Operators.xml";

            using (Stream stream = MainActivity.Context.ContentResolver.OpenInputStream(theUri))
            {
                // Only names containing .xml are copied; otherwise nothing is written, but the
                // operators are still reloaded below.
                if (fileName.Contains(".xml"))
                {
                    bool fileExists = File.Exists(fileoPath);
                    // FileMode.Truncate throws when the file is missing, so an existing file is
                    // truncated and a missing one is created.
                    using (Stream fStream = new FileStream(fileoPath, fileExists ? FileMode.Truncate : FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                         stream.CopyTo(fStream);
                    }
                }
            }
            LoadOperators();
        }

        /// <summary>
        /// Reads the bundled Operators.xml asset until FileUtils reports a user copy, and then
        /// reads that copy from the data directory. On success both m_Operators and
        /// Workspace.Operators are set to the result; on any exception an empty array is returned
        /// and both keep their previous values.
        /// </summary>
        public OperatorViewModel[] LoadOperators()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(OperatorViewModel[]));
                string dataDirPath = (int)Build.VERSION.SdkInt > 29 ? FileUtils.DataDirectoryPath : FileUtils.USER_DATA_DIR.AbsolutePath;
                string operatorsFile = dataDirPath.ToString() + "/Operators.xml";

                using (Stream file = !FileUtils.IsUserOperatorsExists ? Application.Context.Assets.Open("Operators.xml") : File.Open(operatorsFile, FileMode.Open))
                {
                    m_Operators = (OperatorViewModel[])serializer.Deserialize(file);
                }
                Workspace.Operators = m_Operators;
                return m_Operators;
            }
            catch (Exception)
            {
                return new OperatorViewModel[0] { };
            }
        }

        /// <summary>
        /// Writes Workspace.Operators to Operators.xml in the same directory LoadOperators reads,
        /// then reloads so m_Operators matches what was written.
        /// </summary>
        public void SaveOperators()
        {
            XmlSerializer serializer = null;
            serializer = new XmlSerializer(Workspace.Operators.GetType());
            string dataDirPath = (int)Build.VERSION.SdkInt > 29 ? FileUtils.DataDirectoryPath : FileUtils.USER_DATA_DIR.AbsolutePath;
            bool fileExists = File.Exists(dataDirPath + "/" + "Operators.xml");
            using (Stream fStream = new FileStream(dataDirPath + "/" + "Operators.xml",
                fileExists ? FileMode.Truncate : FileMode.Create, FileAccess.Write, FileShare.None))
            {
                 serializer.Serialize(fStream, Workspace.Operators);
            }
            LoadOperators();
        }

        /// <summary>
        /// Returns an empty string when the CheckUpdateFirmware setting is off or when every known
        /// device has a firmware asset. Otherwise it returns a localized message listing the
        /// devices without one, or the exception message if listing the assets fails.
        /// </summary>
        public string CheckLfu()
        {
            if (Settings.GetInstance().CheckUpdateFirmware)
            {
                List<string> lstFiles = new List<string>();

                modelFilesLfu = DeviceTypeName.GetDevicetNameList();

                try
                {
                    String[] lfus = Application.Context.Assets.List(MainConstants.LFU_FOLDER);
                    foreach (string file in lfus)
                    {
                        // The part before the first underscore names the device: Lun25_1_2.lfu
                        // yields Lun25, which is counted if the device name list contains it.
                        string[] str = file.Split('_');
                        string ext = Path.GetExtension(file);
                        if (modelFilesLfu.Contains(str[0]) && ext == ".lfu")
                        {
                            lstFiles.Add(str[0]);
                        }
                        else if (ext == ".bin")
                        {
                            // For .bin files every occurrence of Update is removed from that part,
                            // so Lun25Update_x.bin also yields Lun25. An .lfu file with an unknown
                            // prefix is skipped, and the extension comparisons are case-sensitive.
                            var file_temp = str[0].Replace("Update", "");
                            if (modelFilesLfu.Contains(file_temp))
                            {
                                lstFiles.Add(file_temp);
                            }
                        }
                    }

                    // The devices left over have neither kind of file; each one is placed on its
                    // own indented line of the message.
                    var devices = modelFilesLfu.Where(a => !lstFiles.Contains(a)).ToList();
                    if (devices.Count > 0)
                    {
                        var dev_str = "";
                        foreach (var dev in devices)
                        {
                            dev_str += "\n      " + dev;
                        }
                        return Language.NoFirmwareFiles + "\n" + dev_str + "\n\n" + Language.NeedUpdateConfigurator;
                    }
                    return String.Empty;
                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }
            else
            {
                return String.Empty;
            }
        }

        private object GetCurrentWorkspace()
        {
            return _workspace;
        }

        /// <summary>
        /// Clears the selected category before the listener rebuilds from confVM, which is null
        /// after a failed open.
        /// </summary>
        void ReloadCurrentWorkspace(ConfigurationViewModel confVM)
        {
            Workspace.selectedCategory = null;
            _listener.OnReloadWorkspace(confVM);
        }
    }
}
