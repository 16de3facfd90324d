/*
 * Runs read, write, firmware download and upload operations for the connected device on a
 * BackgroundWorker, and offers firmware updates from the bundled LFU assets. FunVersionCheck loads
 * the best matching boot or application image into _firmware and shows a confirm dialog;
 * confirming it sets _isUpdateFirmware and calls WriteConfig. ExecutedDevice takes the workspace
 * configuration, or a FirmwareViewModel over _firmware while that flag is set.
 * PrepareValuesForOperation then picks the blocks and their total length, and MakeOperation starts
 * the worker. The worker checks images, sends each block over the serial or USB HID monitor and
 * resets the device; its completion clears the firmware state and raises EventWorkFinish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Dictionary;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.LfuLibrary;
using Configurator.AndroidMobile.Model;
using Configurator.AndroidMobile.RS232Monitor;
using Configurator.AndroidMobile.USBDevice;
using Configurator.AndroidMobile.ViewModel;
using Configurator.CommonViewModel;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;
using Languages;

namespace Configurator.AndroidMobile.Services
{
    /// <summary>
    /// Exported Android service. OnBind hands out a DeviceOperationServiceBinder built around this
    /// instance, and the state of an operation lives in the fields below between calls.
    /// </summary>
    [Service(Exported = true)]
    class DeviceOperationService : Service, IConfirmMessageListener
    {
        readonly string TAG = typeof(DeviceOperations).Name;

        IBinder binder;
        /// <summary>
        /// Captured from MainActivity.Context in OnCreate and passed to the RS232 and USB monitor
        /// singletons on every transfer.
        /// </summary>
        Context _context;

        /// <summary>
        /// For each listed device type, a minimum boot version (vBoot) and a minimum value for the
        /// image's DeviceId (vApp). It is consulted only for DirectConfig writes on the USB HID
        /// path, where a value below the minimum cancels the write with a message.
        /// </summary>
        Dictionary<DeviceType, NotUpdateLfu> _notUpdateLfu;
        /// <summary>
        /// Set only by onConfirmDialog and cleared in OnUsBworkerCompleted. While it is true and
        /// _firmware is loaded, ExecutedDevice writes the firmware image instead of the workspace
        /// configuration.
        /// </summary>
        bool _isUpdateFirmware = false;
        /// <summary>
        /// Image loaded by FunVersionCheck. It is read by ExecutedDevice and by the worker's
        /// DirectConfig compatibility checks, and set back to null when any worker run completes.
        /// </summary>
        FirmwareProxy _firmware;

        /// <summary>
        /// The Lun panels, split by transport as MainActivity.OnSetPasswordListener splits them:
        /// USB HID and the serial link.
        /// </summary>
        static readonly DeviceType[] _lunHidTypes = { DeviceType.Lun11M3, DeviceType.Lun11M3v2, DeviceType.Lun11M3v4, DeviceType.Lun11M3v5, DeviceType.Lun11M5N, DeviceType.Lun11M5Gsm, DeviceType.Lun11M5Gps, DeviceType.Lun11M5GsmGps, DeviceType.Lun11M8, DeviceType.Lun11M8v2, DeviceType.LunTk, DeviceType.LunMiniTk, DeviceType.Lun25C, DeviceType.Lun25Cv2, DeviceType.Lun25RsModM2, DeviceType.Lun25RsModMData };
        static readonly DeviceType[] _lunSerialTypes = { DeviceType.Lun25Rs, DeviceType.Lun25RsModB };

        /// <summary>
        /// True from the moment MakeOperation starts the worker until OnUsBworkerCompleted runs;
        /// ExecutedDevice and FunVersionCheck return at once while it is set.
        /// </summary>
        public bool OperationInProgress { get; set; }
        /// <summary>
        /// The configuration the next operation takes its blocks from; ExecutedDevice refreshes it
        /// from Workspace on each call.
        /// </summary>
        public ConfigurationViewModel _currentConf;
        /// <summary>
        /// Raised with true when a run finished and the view model was reloaded, and with false
        /// when the run was cancelled, threw, or the reload failed. It is not raised after a
        /// ReadJournal run.
        /// </summary>
        public EventHandler<GenericEventArgs<bool>> EventWorkFinish;
        /// <summary>
        /// Carries the whole-operation percentage computed in OnUSBDeviceStep and relayed by the
        /// worker's ProgressChanged handler.
        /// </summary>
        public EventHandler<GenericEventArgs<int>> EventChangeProgress;
       
        BackgroundWorker _USBworker;
        /// <summary>
        /// Blocks the worker transfers, in order, as chosen by PrepareValuesForOperation. After a
        /// read, the worker fills each block's Buffer and the completion handler loads the blocks
        /// into the view model.
        /// </summary>
        IList<IConfigurationDto> _configurations;
        /// <summary>
        /// Length already counted before the current block; it is added to each step value when the
        /// progress percentage is computed.
        /// </summary>
        double _currentLength;
        LocalOperation _currentOperation;
        /// <summary>
        /// Total length of all blocks for the current operation, or a journal size for Format. It
        /// is the divisor of the progress percentage.
        /// </summary>
        double _overall;
        public LocalOperation CurrentOperation => _currentOperation;
        public BackgroundWorker USBWorker => _USBworker;

        /// <summary>
        /// A new binder is made on each bind call, and every one of them wraps this same service
        /// instance.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            binder = new DeviceOperationServiceBinder(this);
            return binder;
        }
        public override void OnCreate()
        {
            // The service uses the activity's context rather than its own, so MainActivity.Context
            // must already be set when the service is created.
            _context = MainActivity.Context;

            _notUpdateLfu = new Dictionary<DeviceType, NotUpdateLfu>()
            {
                { DeviceType.SSerii, new NotUpdateLfu{vBoot = 4, vApp = 6}}, 
                { DeviceType.NanoTag, new NotUpdateLfu{vBoot = 11, vApp = 20}}, 
                { DeviceType.Ala84, new NotUpdateLfu{vBoot = 2, vApp = 4}},
            };

            // A single worker serves every operation; MakeOperation calls RunWorkerAsync only
            // while it is idle.
            _USBworker = new BackgroundWorker();
            _USBworker.DoWork += USBDoWorkAsync;
            _USBworker.RunWorkerCompleted += OnUsBworkerCompleted;
            _USBworker.ProgressChanged += OnUsBworkerProgressChanged;
            _USBworker.WorkerReportsProgress = true;
            // Cancellation is enabled, but the DoWork handler reads CancellationPending only once,
            // at its start.
            _USBworker.WorkerSupportsCancellation = true;
          
        }
        public override void OnDestroy()
        {
            _USBworker.Dispose();
        }
   
        /// <summary>
        /// Entry point for a user operation; its outcome arrives later through EventWorkFinish.
        /// Calls made while a run is in progress, or when the workspace has no configuration, are
        /// ignored.
        /// </summary>
        public void ExecutedDevice(LocalOperation operation)
        {
            if (OperationInProgress)
                return;

            if (Workspace.currentConfVM == null)
                return;
            _currentConf = Workspace.currentConfVM;

            // A confirmed pending update replaces the configuration with a FirmwareViewModel over
            // the loaded image at its BaseAddress, so the blocks that get written are the
            // firmware's.
            if (_firmware != null & _isUpdateFirmware)
            {
                _currentConf = new FirmwareViewModel(_firmware, _firmware.BaseAddress);
            }

            // The CRC flag is true only for a named configuration that is not an .lfu file. For
            // example, a name such as Panel1 gives true and any name containing .lfu gives false.
            var crc = !_currentConf.DisplayName.Contains(".lfu") && !string.IsNullOrEmpty(_currentConf.DisplayName);

            // Blocks and total length are prepared even when no device is connected; only starting
            // the worker depends on isDeviceConnected.
            PrepareValuesForOperation(operation, Workspace.connectedDeviceType, crc);
            if (Workspace.isDeviceConnected)
                MakeOperation(operation);
        }
        /// <summary>
        /// Compares the connected device with the images in the LFU asset folder. When a newer or
        /// required image exists, it loads that image into _firmware and shows a confirm dialog. It
        /// reports its outcome only through UI messages, never through a return value or an event.
        /// </summary>
        public void FunVersionCheck(IDeviceInfo deviceInfo)
        {
            if (OperationInProgress)
                return;
            ushort appVersionInt = 0;

            // The search key is the device type name, or the RealAppId text with underscores
            // turned into hyphens when RealAppId is positive. Asset names are matched against this
            // key by substring.
            string id = deviceInfo.AppDeviceId.ToString();
            if (deviceInfo.RealAppId > 0)
                id = deviceInfo.RealAppId.ToString().Replace('_', '-'); ;

            // MasterX versions are text with a major and a minor part. On a little-endian device,
            // the bytes {minor, major} read as a UInt16 give major*256+minor, so "2.5" becomes
            // 0x0205 = 517.
            if (deviceInfo.AppDeviceId == DeviceType.MasterX)
            {
                string[] parts = deviceInfo.AppVersion.Split('.');
                byte[] versionByte = { byte.Parse(parts[1]), byte.Parse(parts[0]) };
                appVersionInt = BitConverter.ToUInt16(versionByte, 0);
            }
            else
            {
                // Other devices report a plain decimal version. This parse and the MasterX one sit
                // outside the try below, so a version that does not parse throws to the caller.
                appVersionInt = ushort.Parse(deviceInfo.AppVersion);

                // A CleanBoot device is searched under its base name with version 0, so any
                // bundled application image counts as newer.
                if (id.Contains("CleanBoot"))
                { id = id.Replace("CleanBoot", ""); appVersionInt = 0; }//load clean firmware

                // An id that is not a known device name ends the check here; MasterX skips this
                // name test.
                if (!DeviceTypeName.GetDevicetNameList().Contains(id)) return;
            }
            //get all fw paths and choose the max version one.
            var dir = MainConstants.LFU_FOLDER;//direktorij od UDEV_LFU

            // From here on, any failure, such as listing assets or loading an image, ends the
            // check without a message.
            try
            {
                var assets = Android.App.Application.Context.Assets.List(MainConstants.LFU_FOLDER);
                ushort maxAppVer = 0;
                uint verCheck = 0;
                string fileMaxVersion = string.Empty;
                // Boot images are checked first. GetFileMaxVer returns the boot_ .lfu file with
                // the largest AppVersion attribute, or an empty file name when no such file
                // exists.
                var bootMaxVer = GetFileMaxVer(dir, id, "boot_");

                if (bootMaxVer.file != string.Empty)
                {
                    var deviceVer = deviceInfo.BootParameters.BootVersion;
                    // An outdated bootloader takes priority: the boot image is offered, and the
                    // method returns without looking at application images. MasterX never takes
                    // this branch.
                    if (deviceVer < bootMaxVer.ver && deviceInfo.AppDeviceId != DeviceType.MasterX)
                    {
                        string[] oFile = new string[0];
                        try
                        {
                            oFile = Path.GetFileName(bootMaxVer.file).Split('_');
                            if (oFile[0] == "Lun11M3boot" || oFile[0] == "Lun11M4boot" || oFile[0] == "Lun11M5boot" || oFile[0] == "Lun11M6boot")
                                oFile[0] = "Lun11M3boot";
                        }
                        catch (Exception ex)
                        { }

                        _firmware = new FirmwareProxy();
                        // LoadFromFile receives the asset name returned by the scan; when it
                        // returns false, the user gets only a broken-file toast.
                        bool vFile = _firmware.LoadFromFile(bootMaxVer.file);

                        if (vFile)
                        {
                            ((Activity)MainActivity.Context).RunOnUiThread(() => {
                                // Both the dialog and the toasts are created inside RunOnUiThread,
                                // so they are shown on the UI thread whatever thread calls this
                                // method.
                                ConfirmMsgFragment confirmMsg = new ConfirmMsgFragment(this, new List<string> { $"{Language.NewVersionAvailable} {Path.GetFileName(bootMaxVer.file)}\n{Language.UpdateDeviceConnected}" });
                                confirmMsg.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, ConfirmMsgFragment.TAG);
                            });
                        }
                        else
                        {
                            ((Activity)MainActivity.Context).RunOnUiThread(()=> { 
                                Toast.MakeText(MainActivity.Context, Language.UpdateError + " " + Language.LfuFileBroken, ToastLength.Long).Show();
                            });
                        }
                        return;
                    }
                }
                // The trailing underscore stops a key such as Ala1 from matching names that start
                // with Ala10, and it keeps boot files, named with boot_, out of this scan.
                id = id + "_";
                foreach (string file in assets)
                {
                    // Two kinds of image compete: .lfu files ranked by a 32-bit key and .bin files
                    // by a 16-bit key. Each kind keeps its own running maximum, but both write
                    // fileMaxVersion, so the file kept is the last one, in asset order, that beat
                    // the maximum of its own kind.
                    var extension = Path.GetExtension(file);
                    if (file.Contains(id) && extension == ".lfu")
                    {
                        XmlDocument offlineLFU = new XmlDocument();
                        offlineLFU.XmlResolver = null;
                        try
                        {
                            using (Stream s = Android.App.Application.Context.Assets.Open($"{MainConstants.LFU_FOLDER}/{file}"))
                            {
                                offlineLFU.Load(s);
                            }

                            //app version je u decimali!!!
                            UInt16 appversion = UInt16.Parse(offlineLFU.DocumentElement.GetAttribute("AppVersion"));

                            // The rank key puts the AppVersion attribute in the high 16 bits. The
                            // low 16 bits hold the number after the first 'a' in the second
                            // underscore-separated part of the name. For example, attribute 12 and
                            // number 3 give 12*65536+3 = 786435, so the attribute decides first
                            // and the name breaks ties. A name without that number throws, and the
                            // file is skipped.
                            var fileName = Path.GetFileName(file);
                            var splitName = fileName.Split('_');
                            var splitVersion = splitName[1].Split('a');

                            // Only the low two bytes of each value are copied, so both halves are
                            // 16-bit.
                            var verRec = new byte[4];
                            var verApp = BitConverter.GetBytes(UInt16.Parse(splitVersion[1]));
                            var verBoot = BitConverter.GetBytes(appversion);

                            verRec[0] = verApp[0];
                            verRec[1] = verApp[1];
                            verRec[2] = verBoot[0];
                            verRec[3] = verBoot[1];

                            uint version = BitConverter.ToUInt32(verRec, 0);

                            if (version > verCheck)
                            {
                                verCheck = version;
                                fileMaxVersion = file; //najveca verzija, viskoinski fajl
                            }
                        }
                        catch (Exception)
                        { }

                        continue;
                    }

                    // A .bin image carries a text header. The first 0xFC of the first 256 bytes
                    // are decoded, NUL characters removed, and the text split into CRLF lines of
                    // key=value.
                    if (file.Contains(id) && extension == ".bin")
                    {
                        try
                        {
                            // This opens the asset through the AssetManager. Any failure is
                            // swallowed by the empty catch and the file is skipped.
                            string parameters;
                            using (Stream fsBin = Android.App.Application.Context.Assets.Open($"{MainConstants.LFU_FOLDER}/{file}"))
                            using (BinaryReader reader = new BinaryReader(fsBin))
                                parameters = Encoding.Default.GetString(reader.ReadBytes(0x100), 0, 0xFC).Replace("\0", string.Empty); //svi paramteri
                                                                                                                                         //get device type and app version from bin parameters

                            string[] separating = { "\r\n" };
                            string[] temp = parameters.Split(separating, StringSplitOptions.RemoveEmptyEntries);

                            var appVerHex = temp[0].Split('=');
                            var appIdHex = temp[1].Split('=');

                            // The value of the first header line becomes the high byte and that of
                            // the second line the low byte. For example, values 3 and 7 give bytes
                            // {7, 3}, read as 0x0307 = 775. Both values must parse as decimal
                            // bytes, otherwise the file is skipped.
                            var appVer = new byte[2] { byte.Parse(appIdHex[1]), byte.Parse(appVerHex[1]) };

                            var ver = BitConverter.ToUInt16(appVer, 0);

                            if (ver > maxAppVer)
                            {
                                maxAppVer = ver;
                                fileMaxVersion = file;
                            }
                        }
                        catch (Exception ex)
                        { }
                    }
                }

                // dir now holds the chosen asset name, or an empty string when nothing matched,
                // which ends the check silently.
                dir = fileMaxVersion;

                if (dir == string.Empty)
                    return;

                _firmware = new FirmwareProxy();
                bool retVal = _firmware.LoadFromFile(dir);

                // The image's ParAppBoot must match the device's before the version comparison is
                // made.
                int fileBootType = _firmware.BootParameters.ParAppBoot;
                int deviceBootType = deviceInfo.BootParameters.ParAppBoot;

                // On a mismatch the method always returns. A broken file gets a toast, while an
                // incompatible boot type leads to a search for a matching boot image instead.
                if (!retVal || fileBootType != deviceBootType)
                {
                    string strErr = Languages.Language.BootNotCompatibleFirmware;
                    if (!retVal)
                    {
                        strErr = Languages.Language.LfuFileBroken;
                        
                        ((Activity)MainActivity.Context).RunOnUiThread(() => {
                            Toast.MakeText(MainActivity.Context, Language.UpdateError + " " + strErr, ToastLength.Long).Show();
                        });
                    }
                    else
                    {
                        //nadi path i iytraj info iz boot znaci moze se koristiti lfu promjna boot
                        string fileName = dir.Split('_')[0];
                        // The boot image is found by the chosen file's text before its first
                        // underscore followed by "boot". If no such asset exists, nothing is shown
                        // to the user.
                        var bootPath = assets.FirstOrDefault(f => f.Contains(fileName + "boot"));
                        if (bootPath != null)
                        {
                            // The boot image replaces the application image in _firmware, so
                            // _firmware holds the boot image when the dialog is confirmed.
                            retVal = _firmware.LoadFromFile(bootPath);
                            if (!retVal)
                            {
                                ((Activity)MainActivity.Context).RunOnUiThread(() => {
                                    Toast.MakeText(MainActivity.Context, Language.UpdateError + " " + Language.LfuFileBroken, ToastLength.Long).Show();
                                });
                                return;
                            }

                            ((Activity)MainActivity.Context).RunOnUiThread(() => {
                                ConfirmMsgFragment confirmMsg = new ConfirmMsgFragment(this, new List<string> { $"{strErr}\n{Language.UpdateDeviceConnected}" });
                                confirmMsg.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, ConfirmMsgFragment.TAG);
                            });
                        }
                    }

                    return;
                }

                // When the image states an AppVersion, it is decoded the same way as the device's
                // version and compared with it; equal versions show nothing.
                if (_firmware.AppVersion != null)
                {
                    ushort instVer = 0;
                    if (deviceInfo.AppDeviceId == DeviceType.MasterX)
                    {
                        string[] parts = _firmware.AppVersion.Split('.');
                        byte[] versionByte = { byte.Parse(parts[1]), byte.Parse(parts[0]) };
                        instVer = BitConverter.ToUInt16(versionByte, 0);
                    }
                    else
                    {
                        instVer = ushort.Parse(_firmware.AppVersion);
                    }

                    if (instVer > appVersionInt)
                    {
                        ((Activity)MainActivity.Context).RunOnUiThread(() => {
                            ConfirmMsgFragment confirmMsg = new ConfirmMsgFragment(this, new List<string> { $"{Language.NewVersionAvailable} {fileMaxVersion}\n{Language.UpdateDeviceConnected}" });
                            confirmMsg.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, ConfirmMsgFragment.TAG);
                        });
                    }
                    else if (instVer < appVersionInt)
                    {
                        ((Activity)MainActivity.Context).RunOnUiThread(() => {
                            // An image older than the device's application means the bundled
                            // images are behind the device, so the user is told to update the
                            // configurator instead of the device.
                            Toast.MakeText(MainActivity.Context, Language.UpdateError + " " + Language.UpdateConfiguratorToWork, ToastLength.Long).Show();
                        });
                    }
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Result of GetFileMaxVer: the chosen asset name and its version, left empty and 0 when no
        /// file matched.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct StFileVer
        {
            public string file;
            public uint ver;
        }
        /// <summary>
        /// Scans the LFU assets for .lfu files whose names contain id+sign and keeps the one with
        /// the largest AppVersion attribute. With sign "_", the attribute is combined with the
        /// file-name number into the same 32-bit key FunVersionCheck uses, and ver is the
        /// attribute's low 16 bits taken back from the high half. With any other sign, ver is the
        /// attribute itself. Files that fail to load or parse are skipped.
        /// </summary>
        StFileVer GetFileMaxVer(string dir, string id, string sign)
        {
            ushort maxVer = 0;
            uint verCheck = 0;
            string fileMaxVersion = string.Empty;
            StFileVer retVal = new StFileVer();

            var assets = Android.App.Application.Context.Assets.List(MainConstants.LFU_FOLDER);

            foreach (string file in assets)
            {
                var extension = Path.GetExtension(file);
                if (file.Contains(id + sign) && extension == ".lfu")
                {
                    XmlDocument offlineLFU = new XmlDocument();
                    offlineLFU.XmlResolver = null;

                    try
                    {
                        using (Stream s = Android.App.Application.Context.Assets.Open($"{MainConstants.LFU_FOLDER}/{file}"))
                        {
                            offlineLFU.Load(s);
                        }

                        //app version je u decimali!!!
                        UInt32 appversion = UInt32.Parse(offlineLFU.DocumentElement.GetAttribute("AppVersion"));

                        if (sign == "_") //boot
                        {
                            var fileName = Path.GetFileName(file);
                            var splitName = fileName.Split('_');
                            var splitVersion = splitName[1].Split('a');

                            var verRec = new byte[4];
                            var verApp = BitConverter.GetBytes(UInt16.Parse(splitVersion[1]));
                            var verBoot = BitConverter.GetBytes(appversion);

                            verRec[0] = verApp[0];
                            verRec[1] = verApp[1];
                            verRec[2] = verBoot[0];
                            verRec[3] = verBoot[1];

                            appversion = BitConverter.ToUInt32(verRec, 0);
                        }

                        // Strictly greater keeps the first file among equal keys, and a file whose
                        // key is 0 is never chosen.
                        if (appversion > verCheck)
                        {
                            verCheck = appversion;
                            fileMaxVersion = file; //najveca verzija, viskoinski fajl
                            retVal.ver = sign == "_" ? appversion >> 16 : appversion;
                        }
                    }
                    catch (Exception)
                    { }
                }
            }

            retVal.file = fileMaxVersion;
            return retVal;
        }

        /// <summary>
        /// Device types whose written blocks get a length field and a CRC32 from AddCrcToBuff.
        /// </summary>
        private bool AllowedId(DeviceType id)
        {
            return id == DeviceType.Ala1 || id == DeviceType.SSerii || id == DeviceType.Ric || id == DeviceType.WT45;
        }

        /// <summary>
        /// Fills _configurations with the blocks the worker will transfer and _overall with their
        /// total length, depending on the operation. CRC stamping happens here, before the worker
        /// starts, and only when crc is true and the type passes AllowedId.
        /// </summary>
        private void PrepareValuesForOperation(LocalOperation operation, DeviceType id, bool crc)
        {
            switch (operation)
            {
                case LocalOperation.Read:
                case LocalOperation.Write:
                case LocalOperation.ReadAll:
                    // Read, Write and ReadAll take every block of _currentConf; only Write stamps
                    // CRCs, and only on the first two blocks.
                    _configurations = _currentConf.Configurations().ToList();

                    if (crc && operation == LocalOperation.Write && AllowedId(id))
                    {
                        // AddCrcToBuff reads blocks by index from Workspace.currentConfVM, not
                        // from _configurations, so the indexes of the two must line up.
                        _configurations[0].Buffer = AddCrcToBuff(0);
                        if (_configurations.Count > 1)
                            _configurations[1].Buffer = AddCrcToBuff(1);
                    }

                    switch (id)
                    {
                        case DeviceType.Ala11M3:
                        case DeviceType.Ala11M5:
                        case DeviceType.Ala25M3:

                            //ukloniti drugi blok konfiguracije jer application firmware nec primiti previse podatak 
                            if (_currentConf.Configurations().First().TypeConfig != TypeConfigEnum.DirectConfig && (ushort.Parse(Workspace.DeviceInfo.AppVersion)) < 85)
                            {
                                // For these three types, a non-direct configuration sent to an
                                // application older than version 85 is rebuilt from the workspace
                                // view model and loses its third block; four blocks A, B, C, D
                                // become A, B, D.
                                _configurations = Workspace.currentConfVM.Configurations().ToList();
                                if (_configurations.Count > 2)
                                    _configurations.RemoveAt(2);
                            }
                            break;

                    }

                    // For example, blocks of 1024 and 512 bytes give an _overall of 1536.
                    _overall = _configurations.Sum(c => c.Length);
                    break;
                case LocalOperation.DownloadApp:
                    // DownloadApp sends only the first block, and its CRC is stamped from block 0
                    // of the workspace configuration.
                    _configurations = new List<IConfigurationDto> { _currentConf.Configurations().First() };

                    if (crc && AllowedId(id))
                        _configurations[0].Buffer = AddCrcToBuff(0);

                    _overall = _configurations.Sum(c => c.Length);
                    break;
                case LocalOperation.Upload:
                    // Upload sends only the last block, and its CRC stamp is made by
                    // AddCrcToBuff(1), that is, from block 1 of the workspace configuration.
                    _configurations = new List<IConfigurationDto> {_currentConf.Configurations().Last()};

                    if (crc && AllowedId(id))
                        _configurations[0].Buffer = AddCrcToBuff(1);

                    //dept bez drugog bloka app failed on CRC check
                    switch (id)
                    {
                        case DeviceType.Ala11M3:
                        case DeviceType.Ala11M5:
                        case DeviceType.Ala25M3:

                            if (_currentConf.Configurations().First().TypeConfig != TypeConfigEnum.DirectConfig)
                            {
                                // Non-direct configurations on these types are rebuilt with all
                                // workspace blocks. Application versions above 84 drop the first
                                // block; older ones drop the first and then the new second. A, B,
                                // C, D becomes B, C, D or B, D, and with fewer than three blocks
                                // the second RemoveAt throws.
                                _configurations = Workspace.currentConfVM.Configurations().ToList();
                                if (ushort.Parse(Workspace.DeviceInfo.AppVersion) > 84)
                                    _configurations.RemoveAt(0);
                                else
                                {
                                    _configurations.RemoveAt(0);
                                    _configurations.RemoveAt(1);
                                }
                            }
                            break;
                    }

                    _overall = _configurations.Sum(c => c.Length);
                    break;
                case LocalOperation.Format:
                    // Format transfers no blocks. _overall is a journal size chosen by type: the
                    // Lun11M3 size for the five listed types, the general size otherwise.
                    _configurations = new List<IConfigurationDto>();
                    switch (id)
                    {
                        case DeviceType.Ala25M5:
                        case DeviceType.Ala11M6:
                        case DeviceType.Ala11M3:
                        case DeviceType.Ala11M5:
                        case DeviceType.Ala25M3:
                            _overall = ResourceConst.Lun11M3JournalSize;
                            break;
                        default:
                            _overall = ResourceConst.JournalSize;
                            break;
                    }
                    break;
                default:
                    // Any other operation, ReadJournal included, throws here before the worker
                    // starts.
                    throw new ArgumentOutOfRangeException(nameof(operation));
            }
        }
        /// <summary>
        /// Records the operation and starts the worker when it is idle. OperationInProgress ends up
        /// true only if RunWorkerAsync was called; a busy worker leaves it false, and the request
        /// is dropped.
        /// </summary>
        private void MakeOperation(LocalOperation operation)
        {
            _currentOperation = operation;

            OperationInProgress = false;
            if (!_USBworker.IsBusy)
            {
                OperationInProgress = true;
                _USBworker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Stamps a length field and a CRC32 into block n &amp; 1 of the workspace configuration
        /// and returns the same array. The length goes as four bytes in machine order at 4426–4429
        /// of block 0 and 108–111 of block 1 for SSerii, and at 4–7 otherwise. A 5000-byte block
        /// gets 0x88, 0x13, 0, 0 on a little-endian device. Buffers too short for these offsets
        /// throw IndexOutOfRangeException.
        /// </summary>
        private byte[] AddCrcToBuff(byte n)
        {
            var configurationDisplay = Workspace.currentConfVM;
            byte[] buffer = configurationDisplay.Configurations().ToArray()[n & 1].Buffer;
            var count = BitConverter.GetBytes(buffer.Count());
            if (configurationDisplay.Id == DeviceType.SSerii)
            {
                if (n == 0)
                {
                    buffer[4426] = count[0];
                    buffer[4427] = count[1];
                    buffer[4428] = count[2];
                    buffer[4429] = count[3];
                }
                else
                {
                    buffer[108] = count[0];
                    buffer[109] = count[1];
                    buffer[110] = count[2];
                    buffer[111] = count[3];
                }
            }
            else
            {
                buffer[4] = count[0];
                buffer[5] = count[1];
                buffer[6] = count[2];
                buffer[7] = count[3];
            }

            var crc32 = new Crc32();
            // The checksum call is given offset 4 and the length minus 4, leaving out the first
            // four bytes that its result then fills. The length field written above is therefore
            // covered by the checksum.
            var crc = crc32.fast_crc32(buffer, 4, buffer.Count() - 4);

            Array.Copy(BitConverter.GetBytes(crc), 0, buffer, 0, 4);
            return buffer;
        }

        /// <summary>
        /// Runs on the worker thread and transfers _configurations in order. BlueTag, BlueTag_1L,
        /// NanoTag, NanoTag_1 and the serial Lun types go through RS232DeviceMonitor. The types
        /// listed at the USB branch go through USBDeviceMonitor, and any other type transfers
        /// nothing. Any exception cancels the run, which the completion handler reports as a
        /// failure.
        /// </summary>
        void USBDoWorkAsync(object sender, DoWorkEventArgs e)
        {
            // This is the only cancellation check, and it does not return: a pending cancel marks
            // the result cancelled, but the blocks are still transferred.
            if (_USBworker.CancellationPending)
                e.Cancel = true;

            _currentLength = 0;
            // typeConfig keeps the type of the last block handled; the serial reset after the loop
            // depends on it.
            TypeConfigEnum typeConfig = TypeConfigEnum.SpecialConfig;
            try
            {
                foreach (IConfigurationDto configuration in _configurations)
                {
                    typeConfig = configuration.TypeConfig;
                    if (Workspace.connectedDeviceType == DeviceType.BlueTag ||
                        Workspace.connectedDeviceType == DeviceType.BlueTag_1L ||
                        Workspace.connectedDeviceType == DeviceType.NanoTag ||
                        Workspace.connectedDeviceType == DeviceType.NanoTag_1 ||
                        _lunSerialTypes.Contains(Workspace.connectedDeviceType)
                        )
                    {
                        if (_currentOperation == LocalOperation.Read ||
                            _currentOperation == LocalOperation.ReadAll)
                        {
                            // Read results replace each block's Buffer; the completion handler
                            // then loads these blocks into the view model.
                            configuration.Buffer = RS232DeviceMonitor.GetInstance(_context).Read(
                                configuration.BaseAddress, configuration.Length, OnUSBDeviceStep,
                                Workspace.connectedDeviceType, configuration.TypeConfig);
                        }
                        else //Write or DownloadApp or Upload
                        {
                            // DirectConfig blocks are checked against the device before they are
                            // written. The checks dereference _firmware, so a DirectConfig write
                            // without a loaded image throws, and the run is cancelled.
                            if (typeConfig == TypeConfigEnum.DirectConfig)
                            {
                                byte errCode = 0;
                                bool checkBootAppundle = false;

                                // Images for these types skip the checks below entirely: the
                                // device switch breaks out with errCode still 0.
                                switch (_firmware.AppDeviceId)
                                {
                                    case DeviceType.Ala10:
                                    case DeviceType.Ala20:
                                    case DeviceType.Ala11:
                                    case DeviceType.Ala25M2:
                                    case DeviceType.Ala27Virtual:
                                    case DeviceType.Lun29C:
                                    case DeviceType.Caliper:
                                    case DeviceType.BlueTag_1L:
                                    case DeviceType.NanoTag_1:
                                    case DeviceType.Prometheus:
                                    case DeviceType.Tanaros:
                                    case DeviceType.Raptor:
                                    case DeviceType.Max84WithOutBoot:
                                    case DeviceType.Hercules:
                                        checkBootAppundle = true;
                                        break;
                                }

                                // The device identity is read fresh over the serial link, not
                                // taken from Workspace.
                                var device = RS232DeviceMonitor.GetInstance(_context).GetDeviceInfo();
                                switch (device.AppDeviceId)
                                {
                                    case DeviceType.Ala10:
                                    case DeviceType.Ala10Mod3:
                                    case DeviceType.Ala20:
                                    case DeviceType.Ala20M3:
                                    case DeviceType.Ala11:
                                    case DeviceType.Ala25:
                                    case DeviceType.Ala25M2:
                                    case DeviceType.Izmiri:
                                    case DeviceType.Ala27Virtual:
                                    case DeviceType.Ala27Caliper:
                                    case DeviceType.Lun29C:
                                    case DeviceType.Lun29C_4G:
                                    case DeviceType.Caliper:
                                    case DeviceType.Ala10Mod4:
                                    case DeviceType.BlueTag_1L:
                                    case DeviceType.BlueTag:
                                    case DeviceType.NanoTag_1:
                                    case DeviceType.NanoTag:
                                    case DeviceType.Prometheus:
                                    case DeviceType.Prometheus_OLD:
                                    case DeviceType.Tanaros:
                                    case DeviceType.Ala10Mod5:
                                    case DeviceType.Raptor:
                                    case DeviceType.ADXL_6Axis:
                                    case DeviceType.Max84WithOutBoot:
                                    case DeviceType.BlueTag_2L:
                                    case DeviceType.Hercules:
                                    case DeviceType.MasterX1_2:
                                        {
                                            var fDevice = _firmware.BootParameters.ParAppBoot;
                                            var cDevice = device.BootParameters.ParAppBoot;

                                            if (checkBootAppundle)
                                                break;

                                            // For the same type, a higher ParAppBoot in the image
                                            // gives error 1 and a lower one error 3, unless the
                                            // type name contains CleanBoot. For different types,
                                            // the names are compared with CleanBoot removed: a
                                            // different base or an unparsable name gives error 2,
                                            // and the same base with a different ParAppBoot gives
                                            // error 3.
                                            if (_firmware.AppDeviceId == device.AppDeviceId)
                                            {
                                                if (!device.AppDeviceId.ToString().Contains("CleanBoot"))
                                                {
                                                    if (fDevice > cDevice)
                                                        errCode = 1;
                                                    else if (fDevice < cDevice)
                                                        errCode = 3;
                                                }
                                            }
                                            else
                                            {
                                                bool sameDevice;
                                                try
                                                {
                                                    var fId = (DeviceType)Enum.Parse(typeof(DeviceType), _firmware.AppDeviceId.ToString().Replace("CleanBoot", ""));
                                                    var cId = (DeviceType)Enum.Parse(typeof(DeviceType), device.AppDeviceId.ToString().Replace("CleanBoot", ""));
                                                    sameDevice = fId == cId;
                                                }
                                                catch (Exception)
                                                {
                                                    sameDevice = false;
                                                }

                                                if (!sameDevice)
                                                    errCode = 2;
                                                else if (fDevice != cDevice)
                                                    errCode = 3;
                                            }
                                            break;
                                        }

                                    // Device types not listed above always get error 3, so their
                                    // DirectConfig writes are refused.
                                    default:
                                        errCode = 3;
                                        break;
                                }

                                // A refusal shows a toast with the message for its code and
                                // cancels the run before any byte of this block is written.
                                if (errCode > 0)
                                {
                                    var errTxt = "";
                                    switch (errCode)
                                    {
                                        case 1:
                                            errTxt = Language.DeviceErrorCompatibile;
                                            break;
                                        case 2:
                                            errTxt = Language.DeviceErrorId;
                                            break;
                                        case 3:
                                            errTxt = Language.DeviceErrorCompatibileBoot;
                                            break;
                                        default:
                                            errTxt = Language.DeviceErrorSupport;
                                            break;
                                    }

                                    ((Activity)MainActivity.Context).RunOnUiThread(() => {
                                        Toast.MakeText(MainActivity.Context, errTxt, ToastLength.Long).Show();
                                    });
                                    e.Cancel = true;
                                    return;
                                }
                            }
                            
                            RS232DeviceMonitor.GetInstance(_context).Write(configuration.BaseAddress,
                                configuration.Buffer, OnUSBDeviceStep, 2048, Workspace.connectedDeviceType,
                                configuration.TypeConfig);
                            _currentLength = configuration.Length;
                        }
                        _currentLength = configuration.Length;
                    }


                    // Types served over USB HID. None of them appears in the serial list above, so
                    // each block goes through at most one path.
                    if (Workspace.connectedDeviceType == DeviceType.Turkiz1 ||
                        Workspace.connectedDeviceType == DeviceType.Turkiz1_0 ||
                        Workspace.connectedDeviceType == DeviceType.Ala25M5 ||
                        Workspace.connectedDeviceType == DeviceType.Ala25M5_2 ||
                        Workspace.connectedDeviceType == DeviceType.Ala11M6 ||
                        Workspace.connectedDeviceType == DeviceType.Ala11M7 ||
                        Workspace.connectedDeviceType == DeviceType.Ala11M3 ||
                        Workspace.connectedDeviceType == DeviceType.Ala11M3_2 ||
                        Workspace.connectedDeviceType == DeviceType.Ala11M5 ||
                        Workspace.connectedDeviceType == DeviceType.Ala11M5_2 ||
                        Workspace.connectedDeviceType == DeviceType.Ala25M3 ||
                        Workspace.connectedDeviceType == DeviceType.Ala25M3_2 ||
                        Workspace.connectedDeviceType == DeviceType.MasterX ||
                        Workspace.connectedDeviceType == DeviceType.Ala84 ||
                        Workspace.connectedDeviceType == DeviceType.Ala2 ||
                        Workspace.connectedDeviceType == DeviceType.Ala1 ||
                        Workspace.connectedDeviceType == DeviceType.Ala2WirelessReceiver ||
                        Workspace.connectedDeviceType == DeviceType.SSerii ||
                        Workspace.connectedDeviceType == DeviceType.SZine ||
                        Workspace.connectedDeviceType == DeviceType.Ric ||
                        Workspace.connectedDeviceType == DeviceType.Ric_2 ||
                        Workspace.connectedDeviceType == DeviceType.WT45 ||
                        Workspace.connectedDeviceType == DeviceType.WT45_2 ||
                        Workspace.connectedDeviceType == DeviceType.ADXL ||
                        Workspace.connectedDeviceType == DeviceType.ADXL_3D ||
                        _lunHidTypes.Contains(Workspace.connectedDeviceType))
                    {
                        if (_currentOperation == LocalOperation.Read ||
                            _currentOperation == LocalOperation.ReadAll)
                        {
                            // The async monitor calls are waited on synchronously, so the worker
                            // thread blocks until each transfer ends and the blocks stay in order.
                            var readTask = USBDeviceMonitor.GetInstance(_context).ReadAsync(configuration.BaseAddress,
                                configuration.Length, OnUSBDeviceStep, Workspace.connectedDeviceType,
                                configuration.TypeConfig);

                            readTask.Wait();
                            configuration.Buffer = readTask.IsFaulted ? new byte[] { } : readTask.Result;
                        }
                        else //Write or DownloadApp or Upload
                        {
                            if (typeConfig == TypeConfigEnum.DirectConfig)
                            {
                                //check device name u lfu vs. aktivan device
                                var fwBootId = (DeviceType)_firmware.BootParameters.BootId;
                                var fwDevId = (DeviceType)_firmware.BootParameters.DeviceId;
                                bool checkDevice = false;

                                // When BootId equals DeviceId, the lookup key becomes the boot
                                // id's name with CleanBoot removed, and the boot version is
                                // checked. The exception is a workspace configuration of Ala84,
                                // which gets the DeviceId check instead, as does any image whose
                                // two ids differ.
                                if (fwBootId == fwDevId)
                                {
                                    if(Workspace.currentConfVM.Id != DeviceType.Ala84) 
                                    {
                                        checkDevice = true;
                                    }
 
                                    var t = fwBootId.ToString();
                                    fwDevId = (DeviceType)Enum.Parse(typeof(DeviceType), t.Replace("CleanBoot", ""));
                                }
                                
                                // Only types in _notUpdateLfu are checked. For SSerii (vBoot 4,
                                // vApp 6), a boot check with BootVersion 3 gives message 1, and a
                                // DeviceId check with a value below 6 gives message 2; either one
                                // cancels the run.
                                if (_notUpdateLfu.ContainsKey(fwDevId))
                                {
                                    _notUpdateLfu.TryGetValue(fwDevId, out NotUpdateLfu item);
                                    string[] strMsg = { string.Empty, Language.OutdatedBootloader, Language.OutdatedFirmware };
                                    var msgType = 0;
                                    if (checkDevice)
                                    {                               
                                        if (_firmware.BootParameters.BootVersion < item.vBoot)
                                            msgType = 1;
                                    }
                                    else
                                    {
                                        if (_firmware.BootParameters.DeviceId < item.vApp)
                                            msgType = 2;
                                    }

                                    if (msgType > 0)
                                    {
                                        ConfirmMsgFragment confirmMsg = new ConfirmMsgFragment(this, new List<string> { $"{strMsg[msgType]}" });
                                        confirmMsg.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, ConfirmMsgFragment.TAG);
                                        e.Cancel = true;
                                        return;
                                    }
                                }
                            }

                            var writeTask = USBDeviceMonitor.GetInstance(_context).WriteAsync(configuration.BaseAddress,
                                configuration.Buffer,
                                OnUSBDeviceStep, 2048, Workspace.connectedDeviceType, configuration.TypeConfig);
                            writeTask.Wait();
                        }

                        // For these three types, non-direct blocks add their length to
                        // _currentLength and skip the assignment below, so progress accumulates
                        // across blocks: after blocks of 1000 and 500 it stands at 1500.
                        if (Workspace.connectedDeviceType == DeviceType.Ala11M3 || Workspace.connectedDeviceType == DeviceType.Ala11M5 || Workspace.connectedDeviceType == DeviceType.Ala25M3)
                        {
                            if (typeConfig != TypeConfigEnum.DirectConfig)
                            {
                                _currentLength += configuration.Length;
                                continue;
                            }
                        }

                        _currentLength = configuration.Length;
                    }
                }

                // After all blocks, write-type operations reset the device. The USB reset list is
                // the USB branch's list without Turkiz1, Turkiz1_0, ADXL and ADXL_3D. The serial
                // reset covers BlueTag, NanoTag and the serial Lun types, but not BlueTag_1L or
                // NanoTag_1.
                var type = Workspace.connectedDeviceType;
                if (type == DeviceType.MasterX ||
                    type == DeviceType.Ala25M5 ||
                    type == DeviceType.Ala25M5_2 ||
                    type == DeviceType.Ala11M6 ||
                    type == DeviceType.Ala11M7 ||
                    type == DeviceType.Ala11M3 ||
                    type == DeviceType.Ala11M3_2 ||
                    type == DeviceType.Ala11M5 ||
                    type == DeviceType.Ala11M5_2 ||
                    type == DeviceType.Ala25M3 ||
                    type == DeviceType.Ala25M3_2 ||
                    type == DeviceType.Ala84 ||
                    type == DeviceType.Ala2 ||
                    type == DeviceType.Ala1 ||
                    type == DeviceType.Ala2WirelessReceiver ||
                    type == DeviceType.SSerii ||
                    type == DeviceType.SZine ||
                    type == DeviceType.Ric ||
                    type == DeviceType.Ric_2||
                    type == DeviceType.WT45||
                    type == DeviceType.WT45_2 ||
                    _lunHidTypes.Contains(type))
                {
                    if (_currentOperation == LocalOperation.Write ||
                        _currentOperation == LocalOperation.DownloadApp ||
                        _currentOperation == LocalOperation.Upload)
                    {
                        var sendReset = USBDeviceMonitor.GetInstance(_context).SendResetCommandAsync(type);
                        sendReset.Wait();
                        }
                }
                else if (type == DeviceType.BlueTag || type == DeviceType.NanoTag || _lunSerialTypes.Contains(type))
                {
                    // Only the last block's type decides whether the serial reset is skipped.
                    if (_currentOperation == LocalOperation.Write ||
                        _currentOperation == LocalOperation.DownloadApp ||
                        _currentOperation == LocalOperation.Upload)
                    {
                        if (typeConfig != TypeConfigEnum.DirectConfig)//reset nece fukcionisati ako promjena boot jer je bootloader na novoj adresi
                            RS232DeviceMonitor.GetInstance(_context).SendResetCommand(type);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from a transfer, a check or a reset marks the run cancelled, so
                // the completion handler raises EventWorkFinish with false.
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Relays the worker's percentage to EventChangeProgress subscribers.
        /// </summary>
        void OnUsBworkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            EventChangeProgress?.Invoke(this, new GenericEventArgs<int>(e.ProgressPercentage));
        }
        /// <summary>
        /// Turns a step value from a monitor into a whole-operation percentage, computed as (step +
        /// _currentLength) / _overall * 100 and truncated. With _overall 3000 and _currentLength
        /// 1000, a step of 500 reports 50.
        /// </summary>
        void OnUSBDeviceStep(int percent)
        {
            _USBworker.ReportProgress((int)((percent + _currentLength) / _overall * 100));
        }
        /// <summary>
        /// Ends every run. It clears the in-progress flag and the pending firmware update whether
        /// or not the run succeeded, so a later operation uses the workspace configuration again.
        /// </summary>
        void OnUsBworkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            OperationInProgress = false;
            //nakon operacije
            _firmware = null;
            _isUpdateFirmware = false;
            if (e.Cancelled || e.Error != null)
            {
                EventWorkFinish?.Invoke(this, new GenericEventArgs<bool>(false));
                return;
            }

            // A ReadJournal run skips the reload and raises no EventWorkFinish.
            if (_currentOperation != LocalOperation.ReadJournal)
            {

                // After a write-type operation, the view model is reloaded from its own blocks,
                // because _configurations may hold a FirmwareViewModel's blocks or a reduced list.
                // After a read, the blocks just read are loaded.
                if (_currentOperation == LocalOperation.Write ||
                    _currentOperation == LocalOperation.DownloadApp ||
                    _currentOperation == LocalOperation.Upload)
                    _configurations = Workspace.currentConfVM.Configurations().ToList();
                try
                {
                    Workspace.currentConfVM.LoadFromConfigurationDto(_configurations);
                    Workspace.currentConfVM.Update();

                    EventWorkFinish?.Invoke(this, new GenericEventArgs<bool>(true));
                }
                catch (Exception)
                {
                    worker?.CancelAsync();
                    EventWorkFinish?.Invoke(this, new GenericEventArgs<bool>(false));
                }
            }

            worker?.CancelAsync();
        }

        /// <summary>
        /// Confirmation callback for the ConfirmMsgFragment dialogs this service creates. It marks
        /// the loaded image as the next thing to write and asks MainActivity to write, which
        /// happens only while Workspace.MainActivity is set.
        /// </summary>
        public void onConfirmDialog(object data)
        {
            _isUpdateFirmware = true;
            if(Workspace.MainActivity != null)
                Workspace.MainActivity.WriteConfig();
        }
    }
}
