/*
 * Runs configuration transfers between the current configuration view model and a connected device
 * on one background worker, and reports progress and completion through two public events. A
 * caller gets the shared instance with GetInstance, which also stores the Android context used for
 * toasts and RS232 monitor lookups, and then calls ExecutedDevice. ExecutedDevice has
 * PrepareValuesForOperation pick the configuration blocks and the total size for progress, and
 * MakeOperation start the worker. USBDoWork reads into or writes from each block's Buffer, and
 * OnUSBDeviceStep turns transfer callbacks into percentages. OnUsBworkerCompleted loads the
 * results back into the view model and raises EventWorkFinish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.RS232Monitor;
using Configurator.AndroidMobile.USBDevice;
using Configurator.CommonViewModel;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Exceptions;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.Services
{
    public class DeviceOperations
    {
        #region Members

        /// <summary>
        /// Single shared instance, created when the type is first used; the constructor is private,
        /// so GetInstance is the only way to reach it.
        /// </summary>
        private static readonly DeviceOperations instance=new DeviceOperations();

        /// <summary>
        /// Raised with true once results are loaded into the view model. Raised with false when the
        /// worker was cancelled, threw, or loading failed. Not raised after a successful
        /// ERASE_STATISTICS.
        /// </summary>
        public System.EventHandler<GenericEventArgs<bool>> EventWorkFinish;
        public System.EventHandler<GenericEventArgs<int>> EventChangeProgress;
        private readonly BackgroundWorker _USBworker;
        /// <summary>
        /// Blocks chosen by PrepareValuesForOperation; USBDoWork fills or sends their Buffer, and
        /// the completion handler may replace this list before loading it into the view model.
        /// </summary>
        private IList<IConfigurationDto> _configurations;
        /// <summary>
        /// Amount already transferred, which OnUSBDeviceStep adds to each step value; reset to 0 at
        /// the start of every run.
        /// </summary>
        private double _currentLength;
        private LocalOperation _currentOperation;
        /// <summary>
        /// Divisor of the progress percentage: the sum of the selected block lengths, a journal
        /// size constant for ERASE_JOURNAL, or 0 for ERASE_STATISTICS.
        /// </summary>
        private double _overall;

        private static readonly string TAG=typeof(DeviceOperations).Name;


        #endregion

        #region Properties

        /// <summary>
        /// Set true only when the worker is actually started and cleared by the completion handler;
        /// ExecutedDevice ignores calls while it is true.
        /// </summary>
        public bool             OperationInProgress { get; set; }
        public LocalOperation CurrentOperation
        {
            get { return _currentOperation; }
        }
        
        #endregion

        #region Constructors

        private DeviceOperations()
        {
            _USBworker = new BackgroundWorker();
            _USBworker.DoWork += USBDoWork;
            _USBworker.RunWorkerCompleted += OnUsBworkerCompleted;
            _USBworker.ProgressChanged += OnUsBworkerProgressChanged;
            // Progress reporting must be enabled, or the ReportProgress call in OnUSBDeviceStep
            // throws InvalidOperationException.
            _USBworker.WorkerReportsProgress = true;
            _USBworker.WorkerSupportsCancellation = true;
            
        }

        private static Context _context;

        /// <summary>
        /// Each call replaces the static context, so the latest caller's context is used for later
        /// toasts and monitor lookups.
        /// </summary>
        public static DeviceOperations GetInstance(Context context)
        {
            _context = context;
            return instance;
        }


        #endregion

        #region Methods

        /// <summary>
        /// Returns silently while an operation runs or when there is no current configuration view
        /// model. Values are prepared before the connection check, so an unknown operation throws
        /// even with no device attached, and with no device nothing else happens and no event is
        /// raised.
        /// </summary>
        public void ExecutedDevice(LocalOperation operation)
        {
            if (OperationInProgress)
                return;
            if (Workspace.currentConfVM == null)
                return;
            
            PrepareValuesForOperation(operation, Workspace.connectedDeviceType);
            if (Workspace.isDeviceConnected)
            {
                MakeOperation(operation);
            }
        }

        /// <summary>
        /// Chip read, chip send and info read take every block; core settings take only the first
        /// and journal only the last, and First or Last throw InvalidOperationException on an empty
        /// list. The erase cases set only _overall. Example: blocks of 1024 and 2048 give _overall
        /// 3072.
        /// </summary>
        private void PrepareValuesForOperation(LocalOperation operation, DeviceType id)
        {
            switch (operation)
            {
                case LocalOperation.ON_CHIP_READ:
                case LocalOperation.ON_CHIP_SEND:
                case LocalOperation.READ_INFO_FROM_DEVICE:
                    _configurations = Workspace.currentConfVM.Configurations().ToList();
                    _overall = _configurations.Sum(c => c.Length);
                    break;
                case LocalOperation.READ_CORE_SETTINGS_FROM_DEVICE:
                    _configurations = new[] { Workspace.currentConfVM.Configurations().First() };
                    _overall = _configurations.Sum(c => c.Length);
                    break;
                case LocalOperation.READ_JOURNAL_FROM_DEVICE:
                    _configurations = new[] { Workspace.currentConfVM.Configurations().Last() };
                    _overall = _configurations.Sum(c => c.Length);
                    break;
                case LocalOperation.ERASE_JOURNAL:
                    // The five listed device types use Lun11M3JournalSize as the total; every
                    // other type uses JournalSize.
                    switch (id)
                    {
                        case (DeviceType)134:
                        case (DeviceType)137:
                        case (DeviceType)149:
                        case (DeviceType)151:
                        case (DeviceType)179:
                            _overall = ResourceConst.Lun11M3JournalSize;
                            break;
                        default:
                            _overall = ResourceConst.JournalSize;
                            break;
                    }
                    break;
                case LocalOperation.ERASE_STATISTICS:
                    _overall = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("operation");
            }
        }

        private void MakeOperation(LocalOperation operation)
        {
            _currentOperation = operation;
            // The flag is cleared first and set again only when the worker starts, so a call while
            // the worker is busy starts nothing and leaves the flag false.
            OperationInProgress = false;
            if (!_USBworker.IsBusy)
            {
                OperationInProgress = true;
                _USBworker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on the worker thread. A block is transferred when its TypeConfig is core, or
        /// whatever its type when the connected device is one of the four listed types; other
        /// blocks are skipped. ON_CHIP_READ and READ_INFO_FROM_DEVICE read each block into Buffer,
        /// and every other operation writes Buffer with a page size of 2048.
        /// </summary>
        private void USBDoWork(object sender, DoWorkEventArgs e)
        {
            _currentLength = 0;
            // Starts as context rather than core, so when no block is processed the reset check
            // below treats the last type as non-core.
            TypeConfigEnum typeConfig = TypeConfigEnum.context;
            try
            {
                foreach (var configuration in _configurations)
                {
                    typeConfig = configuration.TypeConfig;
                    if (typeConfig == TypeConfigEnum.core || Workspace.connectedDeviceType == (DeviceType)132 || Workspace.connectedDeviceType == (DeviceType)131 || Workspace.connectedDeviceType == (DeviceType)141 || Workspace.connectedDeviceType == (DeviceType)140)
                    {
                        if (_currentOperation == LocalOperation.ON_CHIP_READ || _currentOperation == LocalOperation.READ_INFO_FROM_DEVICE)
                        {
                            try
                            {
                                configuration.Buffer =
                                    RS232Monitor.RS232DeviceMonitor.GetInstance(_context)
                                               .Read(configuration.BaseAddress, configuration.Length, OnUSBDeviceStep, Workspace.connectedDeviceType,
                                                     configuration.TypeConfig);
                            }
                            catch (Exception ex)
                            {
                                // The toast is posted to the main looper because this runs on the
                                // worker thread. The rethrow lets the completion handler see the
                                // error, or reaches the cancel below for
                                // DeviceNotConnectedException.
                                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => Android.Widget.Toast.MakeText(_context, "Load error " + ex.Message, Android.Widget.ToastLength.Long).Show());
                                throw;
                            }
                        }
                        else
                        {
                            RS232DeviceMonitor.GetInstance(_context).Write(configuration.BaseAddress, configuration.Buffer, OnUSBDeviceStep,
                                2048, Workspace.connectedDeviceType, configuration.TypeConfig);
                            // After each write the progress offset becomes that block's length.
                            // Example: two 1024 blocks with _overall 2048; a step value of 512
                            // during the second write gives (512 + 1024) / 2048 * 100 = 75.
                            _currentLength = configuration.Length;
                        }
                    }
                }
                // For two listed device types, after a send or a single-block read, a reset
                // command follows unless the last processed block was core.
                if (Workspace.connectedDeviceType == (DeviceType)132 || Workspace.connectedDeviceType == (DeviceType)141)
                {
                    if (_currentOperation == LocalOperation.ON_CHIP_SEND || _currentOperation == LocalOperation.READ_CORE_SETTINGS_FROM_DEVICE || _currentOperation == LocalOperation.READ_JOURNAL_FROM_DEVICE)
                    {
                        if (typeConfig != TypeConfigEnum.core)
                        {
                            RS232DeviceMonitor.GetInstance(_context).SendResetCommand(Workspace.connectedDeviceType);
                        }
                    }
                }
            }
            catch (DeviceNotConnectedException dex)
            {
                // Marks the run cancelled, so the completion handler reports false; any other
                // exception reaches it through e.Error instead.
                e.Cancel = true;
            }
        }

        private void OnUsBworkerProgressChanged(object sender, ProgressChangedEventArgs   e)
        {
            EventChangeProgress?.Invoke(this, new GenericEventArgs<int>(e.ProgressPercentage));
        }

        private void OnUSBDeviceStep(int percent)
        {
            _USBworker.ReportProgress((int) ((percent + _currentLength) / _overall * 100));
        }

        /// <summary>
        /// On failure it reports false and returns before CancelAsync. For a send or a single-block
        /// read, the full block list is fetched again from the view model before loading, so the
        /// whole configuration is reloaded. ERASE_STATISTICS skips loading and raises no event.
        /// </summary>
        void OnUsBworkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var bw = sender as BackgroundWorker;

            OperationInProgress = false;
            
            if (e.Cancelled || e.Error != null) {
                    EventWorkFinish?.Invoke(this, new GenericEventArgs<bool>(false));
                    return;
            }
            else if (_currentOperation != LocalOperation.ERASE_STATISTICS) {
                    if (_currentOperation == LocalOperation.ON_CHIP_SEND || _currentOperation == LocalOperation.READ_CORE_SETTINGS_FROM_DEVICE || _currentOperation == LocalOperation.READ_JOURNAL_FROM_DEVICE)
                    {
                        _configurations = Workspace.currentConfVM.Configurations().ToList();
                    }
                    try
                    {
                        Workspace.currentConfVM.LoadFromConfigurationDto(_configurations);
                        Workspace.currentConfVM.Update();
                        EventWorkFinish?.Invoke(this, new GenericEventArgs<bool>(true));
                    }
                    catch (Exception ex)
                    {
                        // Load failures show a toast and report false instead of propagating out
                        // of the handler.
                        Android.Widget.Toast.MakeText(_context, "Load error " + ex.Message, Android.Widget.ToastLength.Long).Show();
                        EventWorkFinish?.Invoke(this, new GenericEventArgs<bool>(false));
                    }
            }
            if (bw != null) bw.CancelAsync();
        }
        #endregion
    }
}
