/*
 * Watches USB for a HID device with a fixed vendor id and one of three product ids, and routes
 * configuration reads, writes and commands to it. A timer polls the system UsbManager, and
 * EstablishConnectionAsync opens a new HID connection when a matching device appears.
 * UpdateChangeState raises OnConnected or OnDisconnected only on a change of state, and also
 * starts or stops a two-minute timer that reads the IMEI. Public async operations first call
 * CheckIsDeviceCorrectAsync, which compares the device's reported type and configurator value with
 * the requested type. They then delegate to the protocol object from GetConcreteHidDevice, which
 * moves raw data through ReadDataFromHid and SendDataToHidAsync.
 */
#region

using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Hardware.Usb;
using Configurator.AndroidMobile.Dictionary;
using Configurator.AndroidMobile.Interfaces;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Exceptions;
using NorbeRex.SharedResources.Interfaces;
using NorbeRex.SharedResources.Model;
using PerpetualEngine;

#endregion

namespace Configurator.AndroidMobile.USBDevice
{
    public class USBDeviceMonitor : IUSBMonitor, IDisposable
    {
        private const byte ReportFromDeviceSmall = 0x02;
        /// <summary>
        /// Product ids the shared instance polls for; GetConcreteHidDevice has a protocol object
        /// only for Lun11ProductID.
        /// </summary>
        private const int  Lun11ProductID        = 0x5750;
        private const int  Lun19ProductID        = 0x5751;
        private const int  Lun21ProductID        = 0x5752;
        /// <summary>
        /// Replaced with a new AndroidHidDevice each time the poll finds a matching device while
        /// lastState is false.
        /// </summary>
        private AndroidHidDevice connectedDev;
        /// <summary>
        /// Connection state seen by the last poll; IsDeviceConnected returns it, and
        /// SendDataToHidAsync requires it before writing.
        /// </summary>
        private bool lastState;
        private          DroidSimpleTimer timer;
        private          Action           timerTickAction;
        private          DroidSimpleTimer timer2C;
        private          Action           timer2CTickAction;
        private LunHidDeviceBase lun11Device;
        private LunHidDeviceBase lun19Device;
        private LunHidDeviceBase lun21Device;
        private static Context _context;
        private int interval;
        private UsbManager _usbManager;
        private readonly string notConnected = Languages.Language.NoConnectionToDevice;

        public USBDeviceMonitor(int vendorId, int[] productId, int checkTime, bool startImmediately, string currentUserCulture)
        {
            VendorId    = vendorId;
            ProductId   = productId;
            // The as cast leaves _usbManager null if the service is not a UsbManager, and
            // EstablishConnectionAsync then returns false on every call.
            _usbManager = MainActivity.Context.GetSystemService(Context.UsbService) as UsbManager;
            CreateTimer(checkTime, startImmediately);
            Create2CTimer();
        }

        /// <summary>
        /// Polls every 1000 ms but does not start until Start is called.
        /// </summary>
        public USBDeviceMonitor(int vendorId, int[] productId, string currentUserCulture) : this(
            vendorId, productId, 1000, false, currentUserCulture) { }

       /// <summary>
       /// Returns null for any product id other than Lun11ProductID, including the other two polled
       /// ids, and GetDeviceInfoAsync then returns null. Initialize runs once, on first creation,
       /// and binds the delegates and the connectedDev current at that moment.
       /// </summary>
       private LunHidDeviceBase GetConcreteHidDevice()
        {
            LunHidDeviceBase hidDevice = null;
            if (Lun11ProductID == connectedDev.ProductId)
            {
                if (lun11Device == null)
                {
                    lun11Device = new Lun11HidDevice();
                    lun11Device.Initialize(ReadDataFromHid, SendDataToHidAsync, connectedDev);
                }

                hidDevice = lun11Device;
            }

            return hidDevice;
        }

        private void CreateTimer(int interval, bool startImmediately)
        {
            this.interval = interval;
            timer = new DroidSimpleTimer();
            timerTickAction = async () =>
                              {
                                  await EstablishConnectionAsync();
                              };
            // With startImmediately the constructor begins polling; otherwise polling waits for
            // Start.
            if (startImmediately)
                timer.Repeat(TimeSpan.FromMilliseconds(interval), timerTickAction, false);
        }


        private void StopTimer() => timer.Clear();
        private void StartTimer() => timer.Repeat(TimeSpan.FromMilliseconds(interval), timerTickAction, false);

        private void Create2CTimer()
        {
            timer2C = new DroidSimpleTimer();
            // Exceptions from the IMEI read are discarded, so a failing background read does not
            // surface through the timer.
            timer2CTickAction = async () =>
                                {
                                    try
                                    {
                                        await ReadIMEIAsync();
                                    }
                                    catch (Exception)
                                    {
                                    }
                                };
        }

        private void Start2CTimer() => timer2C.Repeat(TimeSpan.FromMilliseconds(120000), timer2CTickAction, false);

        private void Stop2CTimer() => timer2C.Clear();
        private void GenerateChangeStateEvent(EventHandler e) => e?.Invoke(this, new EventArgs());

        /// <summary>
        /// Acts only on a change: repeated polls that find the device do not raise OnConnected
        /// again or restart the IMEI timer.
        /// </summary>
        private void UpdateChangeState(bool isConnected)
        {
            if (lastState == isConnected)
                return;
            lastState = isConnected;
            NotifyAboutChangeState(lastState);
            if (lastState)
                Start2CTimer();
            else
                Stop2CTimer();
        }

        private void NotifyAboutChangeState(bool isConnected) =>
            GenerateChangeStateEvent(isConnected ? OnConnected : OnDisconnected);

        /// <summary>
        /// Initializes lazily and writes only when the last poll saw the device and the device
        /// itself reports a connection. Any exception is ignored, so the caller cannot tell a
        /// failed send from a successful one.
        /// </summary>
        private async Task SendDataToHidAsync(byte[] data)
        {
            try
            {
                if (!connectedDev.IsInitialized)
                    await connectedDev.InitializeAsync();
                if (lastState && await connectedDev.GetIsConnectedAsync())
                {
                    await connectedDev.WriteAsync(data);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Returns an empty array instead of throwing when the device is not connected or any step
        /// fails.
        /// </summary>
        private async Task<byte[]> ReadDataFromHid()
        {
            var resp = new byte[0];
            try
            {
                if (!connectedDev.IsInitialized)
                    await connectedDev.InitializeAsync();
                if (await connectedDev.GetIsConnectedAsync())
                {
                    resp = await connectedDev.ReadAsync();
                    return resp;
                }
                else
                {
                    return new byte[0];
                }
            }
            catch (Exception e)
            {
                return new byte[0];
            }
        }

        #region Properties

        public event EventHandler OnConnected;

        public event EventHandler OnDisconnected;

        public int   VendorId  { get; set; }
        public int[] ProductId { get; set; }

        /// <summary>
        /// Reflects the last poll, not a live query of the device.
        /// </summary>
        public bool IsDeviceConnected
        {
            get { return lastState; }
        }

        #endregion

        #region IMonitoringDevice

        public event EventHandler OnCorrectDevice;

        public event EventHandler OnWrongDevice;


        public event EventHandler OnWrongCapatibility;

        /// <summary>
        ///     Get the single USBMonitor object.
        /// </summary>
        public static USBDeviceMonitor GetInstance(Context context)
        {
            // The stored context is replaced on each call; the instance itself is created once, at
            // type initialization.
            _context = context;

            return instance;
        }

        /// <summary>
        /// Pauses the IMEI timer so its reads do not interleave with the transfer, and returns null
        /// when the device check fails. An exception from the check or the read propagates before
        /// Start2CTimer.
        /// </summary>
        public async Task<byte[]> ReadAsync(int addrFrom, int configurationLength, Action<int> progress,
                                            DeviceType      ID, TypeConfigEnum typeConfig)
        {
            Stop2CTimer();
            byte[] result = null;
            if (await CheckIsDeviceCorrectAsync(ID))
                result = await GetConcreteHidDevice().Read(addrFrom, configurationLength, progress, ID, typeConfig);
            Start2CTimer();
            return result;
        }

        public async Task SendResetCommandAsync(DeviceType ID)
        {
            if (!await CheckIsDeviceCorrectAsync(ID))
                return;
            await GetConcreteHidDevice().SendResetCommandAsync(ID);
        }

        /// <summary>
        /// Returns false when the device check fails; otherwise returns the result of the clear
        /// journal command.
        /// </summary>
        public async Task<bool> SendEraseJournalCommandAsync(DeviceType ID)
        {
            var isCorrect = await CheckIsDeviceCorrectAsync(ID);
            if (isCorrect)
                isCorrect = await GetConcreteHidDevice().SendClearJournalCommandAsync();
            return isCorrect;
        }

        /// <summary>
        /// Unlike ReadAsync, the IMEI timer is stopped only after the device check passes.
        /// </summary>
        public async Task WriteAsync(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize,
                                     DeviceType      ID, TypeConfigEnum               typeConfig)
        {
            if (!await CheckIsDeviceCorrectAsync(ID))
                return;
            Stop2CTimer();
            await GetConcreteHidDevice().WriteAsync(addrFrom, configuration, progress, flashPageSize, ID, typeConfig);
            Start2CTimer();
        }

        /// <summary>
        /// The synchronous interface members throw NotSupportedException; the async members do the
        /// work.
        /// </summary>
        public byte[] Read(int addrFrom, int configurationLength, Action<int> progress, DeviceType ID) => throw new NotSupportedException();

        public void Write(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize,
                          DeviceType ID) => throw new NotSupportedException();

        public async Task<IDeviceInfo> GetDeviceInfoAsync() => GetConcreteHidDevice() is LunHidDeviceBase hidDevice ? await hidDevice.GetDeviceInfoAsync() : null;

        public async Task<uint> ReadKeyAsync() => await GetConcreteHidDevice().ReadKeyAsync();

        public InfoData ReadZone() => throw new NotSupportedException();

        public void GetZone() => throw new NotSupportedException();

        public async Task<string> ReadIMEIAsync() => await GetConcreteHidDevice().GetIMEIAsync();

        public void Start() => timer.Repeat(TimeSpan.FromMilliseconds(interval), timerTickAction, false);
        public void Stop() => timer.Clear();

        /// <summary>
        /// StopTimer at the start and StartTimer at the end bracket each check, but a null
        /// _usbManager returns before StartTimer, so polling is not rescheduled. The first listed
        /// device matching both ids is used. A new connection is made only after a disconnected
        /// state, and an existing one is kept otherwise.
        /// </summary>
        private async Task<bool> EstablishConnectionAsync()
        {
            StopTimer();

            if (_usbManager == null)
                return false;
            var currentUSBDevice = _usbManager.DeviceList.Values.FirstOrDefault(d => ProductId.Contains(d.ProductId) && d.VendorId == VendorId);

            if (currentUSBDevice != null)
            {
                if (!lastState)
                {
                    connectedDev = new AndroidHidDevice(64, currentUSBDevice.VendorId, currentUSBDevice.ProductId);
                    await connectedDev.CheckForDeviceAsync();
                }

                UpdateChangeState(true);
            }
            else
            {
                UpdateChangeState(false);
            }

            StartTimer();
            return lastState;
        }


        public async Task<uint> GetPasswordInfoAsync(char[] password, DeviceType ID)
        {
            if (!await CheckIsDeviceCorrectAsync(ID))
                return 0;
            return await GetConcreteHidDevice().GetPasswordInfoAsync(password, ID);
        }

        /// <summary>
        /// Accepts some pairs of differing types and checks the configurator value only when the
        /// types agree or the requested type is Undefined. A listed mismatch raises OnWrongDevice
        /// and throws, while a failed configurator check raises events and returns false.
        /// </summary>
        private async Task<bool> CheckIsDeviceCorrectAsync(DeviceType ID)
        {
            bool isWrong;
            IDeviceInfo connectedDevice = await GetDeviceInfoAsync();

            isWrong = false;
            if (ID != DeviceType.Undefined && connectedDevice.AppDeviceId != ID)
            {
                switch (connectedDevice.AppDeviceId)
                {
                    // Each listed pair is accepted both ways: selecting 80 with 79 connected sets
                    // isWrong to 80 != 80, which is false, and the method returns true. A
                    // connected 120 is always rejected, and any connected type not listed is
                    // accepted.
                    case (DeviceType)79:
                        isWrong = ID != (DeviceType)80;
                        break;
                    case (DeviceType)80:
                        isWrong = ID != (DeviceType)79;
                        break;
                    case (DeviceType)107:
                        isWrong = ID != (DeviceType)108;
                        break;
                    case (DeviceType)108:
                        isWrong = ID != (DeviceType)107;
                        break;
                    case (DeviceType)133:
                        isWrong = ID != (DeviceType)134;
                        break;
                    case (DeviceType)134:
                        isWrong = ID != (DeviceType)133;
                        break;
                    case (DeviceType)136:
                        isWrong = ID != (DeviceType)137;
                        break;
                    case (DeviceType)137:
                        isWrong = ID != (DeviceType)136;
                        break;
                    case (DeviceType)148:
                        isWrong = ID != (DeviceType)149;
                        break;
                    case (DeviceType)149:
                        isWrong = ID != (DeviceType)148;
                        break;
                    case (DeviceType)150:
                        isWrong = ID != (DeviceType)151;
                        break;
                    case (DeviceType)151:
                        isWrong = ID != (DeviceType)150;
                        break;
                    case (DeviceType)178:
                        isWrong = ID != (DeviceType)179;
                        break;
                    case (DeviceType)179:
                        isWrong = ID != (DeviceType)178;
                        break;
                    case (DeviceType)120:
                        isWrong = true;
                        break;
                }

                if (isWrong)
                {
                    OnWrongDevice(this, null);
                    // The caller gets an exception here, not a false result.
                    throw new DeviceNotConnectedException(
                                                          "Operation canceled. Type of connected device does not match the selected in configuration");
                }
            }
            else
            {
                // When no capability entry exists for the connected type, the device is accepted.
                var dict = new ConfigCapatibility();
                if (!dict.GetCapatibility(connectedDevice.AppDeviceId, out int capatibility))
                    OnCorrectDevice(this, null);
                else
                {
                    // The listed types are accepted whatever their configurator value. For any
                    // other type, a configurator value above the capability is rejected: for
                    // example 5 against a capability of 4 raises OnWrongDevice and
                    // OnWrongCapatibility and returns false without throwing.
                    if (
                        !(connectedDevice.AppDeviceId == (DeviceType)79 || connectedDevice.AppDeviceId == (DeviceType)107 ||
                               connectedDevice.AppDeviceId == (DeviceType)133 || connectedDevice.AppDeviceId == (DeviceType)136 ||
                               connectedDevice.AppDeviceId == (DeviceType)148 || connectedDevice.AppDeviceId == (DeviceType)150 ||
                               connectedDevice.AppDeviceId == (DeviceType)178 || connectedDevice.AppDeviceId == (DeviceType)140 ||
                               connectedDevice.AppDeviceId == (DeviceType)167 || connectedDevice.AppDeviceId == (DeviceType)165 ||
                               connectedDevice.AppDeviceId == (DeviceType)159 || connectedDevice.AppDeviceId == (DeviceType)170 ||
                               connectedDevice.AppDeviceId == (DeviceType)182))
                        if (connectedDevice.AppConfigurator > capatibility)
                        {
                            isWrong = true;
                            OnWrongDevice(this, null);
                            OnWrongCapatibility(this, null);
                        }
                        else
                        {
                            OnCorrectDevice(this, null);
                            return (true);
                        }
                    else
                    {
                        OnCorrectDevice(this, null);
                    }
                }
            }

            return (!isWrong);
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnDispose()
        {
            // Clears only the polling timer; the IMEI timer is left as it is.
            timer.Clear();
        }

        public Task<byte[]> ReadAsync(int addrFrom, int configurationLength, Action<int> progress, DeviceType ID) => throw new NotSupportedException();

        public Task<uint> ReadKey() => throw new NotSupportedException();

        Task<uint> IUSBMonitor.ReadZone() => throw new NotSupportedException();

        public Task<string> ReadIMEI() => throw new NotSupportedException();

        #endregion

        #region Constructors

        /// <summary>
        /// Created at type initialization with a 200 ms poll that starts at once, so polling begins
        /// the first time the class is used.
        /// </summary>
        private static readonly USBDeviceMonitor instance = new USBDeviceMonitor(0x483, new [] { Lun11ProductID, Lun19ProductID, Lun21ProductID }, 200, true, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);

        #endregion

        #region Synchronization

        private readonly static object _syncObject=new object();


        #endregion
    }
}
