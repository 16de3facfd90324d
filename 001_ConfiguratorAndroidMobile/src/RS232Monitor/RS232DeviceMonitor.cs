/*
 * Owns one USB serial link for the whole app through a singleton and polls it on a 250 ms timer.
 * Each tick sends 0x2C, and a double 0x2C echo means a device is present, after which its type
 * byte is read into _id. That id picks a cached per-family handler, whose calls come back into
 * ReadData and WtiteData through delegates. Every exchange and tick holds SyncObject, and each
 * command clears the poll timer first and re-arms it after, so polling and commands do not
 * interleave on the wire. GetInstance must store a context before ConnectDevice uses it.
 */
using Android.Content;
using Android.Hardware.Usb;
using Configurator.AndroidMobile.Dictionary;
using Configurator.AndroidMobile.RS232Monitor.Union;
using Hoho.Android.UsbSerial.Driver;
using Hoho.Android.UsbSerial.Extensions;
using Languages;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Exceptions;
using NorbeRex.SharedResources.Interfaces;
using NorbeRex.SharedResources.Model;
using PerpetualEngine;
using System;
using System.Linq;
using System.Text;
using System.Threading;

namespace Configurator.AndroidMobile.RS232Monitor
{
  public class RS232DeviceMonitor
  {
    /// <summary>
    /// Raised, and followed by an exception, when CheckIsDeviceCorrect rejects the connected
    /// device.
    /// </summary>
    public event EventHandler EventWrongDevice;
    public EventHandler<GenericEventArgs<bool>> EventDeviceConnect;
    public EventHandler<GenericEventArgs<string>> EventDeviceMsg;
    public EventHandler<GenericEventArgs<int>> EventGetDeviceType;

    /// <summary>
    /// Single shared instance; GetInstance only replaces the static context and hands this back.
    /// </summary>
    private static readonly RS232DeviceMonitor instance = new RS232DeviceMonitor();
    private static readonly string TAG = typeof(RS232DeviceMonitor).Name;
    private static readonly object SyncObject = new object();
    private static Context _context;
    private static bool _isOpen;
    private UsbSerialPort port;
    /// <summary>
    /// Poll timer; StartTimer schedules OnTimer on it with TIMER_INTERVAL through its Repeat call.
    /// </summary>
    private DroidSimpleTimer timeOut2C;
    private UsbManager _usbManager;
    /// <summary>
    /// Device type byte read during the poll; it stays 0 until a device answers, and
    /// GetConcreteDevice returns null for 0.
    /// </summary>
    private DeviceType _id = 0;
    private int TIMER_INTERVAL = 250;
    private int BOUD_RATE = 9600;
    private SerialInputOutputManager serialIoManager;
    /// <summary>
    /// Handlers are created on first need by GetConcreteDevice and then reused.
    /// </summary>
    private LunRs232DeviceBase _lfuWriteDevice;
    private LunRs232DeviceBase _lun23Device;
    private LunRs232DeviceBase _lun25Device;
    private LunRs232DeviceBase _lun9cM2Device;
    /// <summary>
    /// Result of the latest poll: true when both reply bytes were 0x2C.
    /// </summary>
    private bool _isNewAnswer2C;
    /// <summary>
    /// Last connection state reported through EventDeviceConnect; a poll raises the event only when
    /// the new result differs from it.
    /// </summary>
    private bool _isOldAnswer2C;
    private byte[] outBuf = new byte[16];
    private Action tickAction;
    private UsbSerialProber _usbSerialProber;

    public UsbSerialProber GetUsbSerialProber => _usbSerialProber;

    public static RS232DeviceMonitor GetInstance(Context context)
    {
      _context = context;
      return instance;
    }

    public RS232DeviceMonitor()
    {
      var table = UsbSerialProber.DefaultProbeTable;
      // Add a new driver matching a specific device
      table.AddProduct(0x5019, 0x53D8, typeof(Cp21xxSerialDriver));

      _usbSerialProber = new UsbSerialProber(table);

      // outBuf[0] is the 0x2C probe byte that WtiteData sends every 32 addresses to check the
      // link.
      outBuf[0x00] = 0x2C;
      outBuf[0x0A] = 0x01;
      outBuf[0x0B] = 0x12;
      outBuf[0x0C] = 0x00;
      outBuf[0x0E] = 0x06;

      timeOut2C = new DroidSimpleTimer();
      tickAction = () => OnTimer();
    }

    /// <summary>
    /// Reports a disconnect first, then resets both poll flags so the next connection starts from
    /// the disconnected state; any exception is swallowed.
    /// </summary>
    public void Close()
    {
      try
      {
        if (EventDeviceConnect != null)
        {
          EventDeviceConnect(this, new GenericEventArgs<bool>(false));
        }
        timeOut2C.Clear();
        _isNewAnswer2C = false;
        _isOldAnswer2C = false;
        _isOpen = false;
        if (serialIoManager != null)
        {
          serialIoManager.Close();
          serialIoManager = null;
          port = null;
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Reads _context, so GetInstance must have been called with a context first. Opens the port at
    /// 9600 baud 8N1, resets both poll flags so the first successful poll reports a connection, and
    /// starts polling; failures are swallowed.
    /// </summary>
    public void ConnectDevice(UsbSerialPort port)
    {
      this.port = port;
      try
      {
        _usbManager = _context.GetSystemService(Context.UsbService) as UsbManager;

        CreateIOManager(BOUD_RATE);
        _isNewAnswer2C = false;
        _isOldAnswer2C = false;
        timeOut2C.Clear();
        StartTimer();
        _isOpen = true;
      }
      catch (Exception)
      {
      }
    }

    

    /// <summary>
    /// Asks the current handler for its info. If no handler matches _id or the call throws, an
    /// all-zero info is returned, which CheckIsDeviceCorrect then sees as device id 0.
    /// </summary>
    public IDeviceInfo GetDeviceInfo()
    {
      try
      {
        var dev = GetConcreteDevice();
        if (dev != null)
        {
          return dev.GetDeviceInfo();
        }
      }
      catch (Exception)
      {
      }
      var devHeader = new DeviceInfo { AppConfigurator = 0, AppDeviceId = 0, AppVersion = "0", BootParameters = new DeviceHeader { BootId = 0, BootVersion = 0, ParAppBoot = 0, DeviceId = 0 } };
      return devHeader;
    }

    /// <summary>
    /// Returns null when the identity check fails or no handler matches _id; the check runs first
    /// and can also throw.
    /// </summary>
    public byte[] Read(int addrFrom, int configurationLength, Action<int> progress, DeviceType ID,
      TypeConfigEnum typeConfig)
    {
      lock (SyncObject)
      {
        var dev = GetConcreteDevice();
        return CheckIsDeviceCorrect(ID) && dev != null
          ? dev.Read(addrFrom, configurationLength, progress, ID, typeConfig)
          : null;
      }
    }

    /// <summary>
    /// The identity check runs only when a handler exists; without one the call does nothing.
    /// </summary>
    public void Write(int addrFrom, byte[] configuration, Action<int> progress,
      int flashPageSize, DeviceType ID, TypeConfigEnum typeConfig)
    {
      lock (SyncObject)
      {
        var dev = GetConcreteDevice();
        if (dev != null)
        {
          var isCorrect = CheckIsDeviceCorrect(ID);

          if (!isCorrect)
          {
            return;
          }

          dev.Write(addrFrom, configuration, progress, flashPageSize, ID, typeConfig);
        }
      }
    }

    public uint GetPasswordInfo(char[] password, DeviceType ID)
    {
      lock (SyncObject)
      {
        var dev = GetConcreteDevice();
        // 0 is returned when no handler matches _id.
        return dev != null ? dev.GetPasswordInfo(password, ID) : 0;
      }
    }

    public uint ReadKey()
    {
      lock (SyncObject)
      {
        // Requires that _id maps to a handler, because GetConcreteDevice returns null otherwise.
        return GetConcreteDevice().ReadKey();
      }
    }

    public void SendResetCommand(DeviceType id)
    {
      lock (SyncObject)
      {
        var isCorrect = CheckIsDeviceCorrect(id);
        if (!isCorrect)
        {
          return;
        }

        GetConcreteDevice().SendResetCommand(id);
      }
    }

    public InfoData ReadZone()
    {
      // Always answers with zero data and name.
      InfoData info = new InfoData { Data = 0, Name = 0 };
      return info;
    }

    public void GetZone()
    {
    }

    public string ReadIMEI()
    {
      return GetConcreteDevice().GetIMEI();
    }

    #region SerialManager
    /// <summary>
    /// Opens the link at the given rate with 8 data bits, one stop bit and no parity; exceptions
    /// are swallowed.
    /// </summary>
    private void CreateIOManager(int boundRate)
    {
      try
      {
        serialIoManager = new SerialInputOutputManager(port)
        {
          BaudRate = boundRate,
          DataBits = 8,
          StopBits = StopBits.One,
          Parity = Parity.None
        };
        serialIoManager.ErrorReceived += (sender, e) => { };
        serialIoManager.Open(_usbManager);
        _isOpen = true;
      }
      catch (Exception ex)
      {

      }
    }
    #endregion SerialManager

    /// <summary>
    /// Drops stale bytes in both directions so the next read sees only the reply to the command
    /// about to be sent.
    /// </summary>
    private void ClearBuffers()
    {
      port.PurgeHwBuffers(flushRX: true, flushTX: false);
      port.PurgeHwBuffers(flushRX: false, flushTX: true);
    }

    /// <summary>
    /// One poll step, run under SyncObject so it cannot overlap a command exchange.
    /// </summary>
    private void OnTimer()
    {
      lock (SyncObject)
      {
        try
        {
          // While no device is reported, each poll first holds a 200 ms break on the line before
          // probing; once connected, the break is skipped.
          if (!_isOldAnswer2C)
          {
            port.SetBreakState(true);
            Thread.Sleep(200);
            port.SetBreakState(false);
            Thread.Sleep(10);
          }

          ClearBuffers();
          WriteToPort((byte)0x2C);

          var recBuf = new byte[2];
          int len = 0;
          
          // Up to three 10 ms rounds for the two-byte echo; len counts what arrived.
          ReadFromPort(3, ref len, ref recBuf);
          int res = 0;
          if (len >= 0)
          {
            if (len > 1)
            {
              // Example: a reply of 0x2C 0x2C gives res 2 and marks the device present. 0x2C
              // followed by anything else gives res 1, and one byte or none leaves res 0; both of
              // these mark it absent.
              if (recBuf[0] == recBuf[1] && recBuf[0] == 0x2C)
              {
                res = 2;
                _isNewAnswer2C = true;
              }
              else
              {
                res = 1;
                _isNewAnswer2C = false;
              }
            }
            else
            {
              _isNewAnswer2C = false;
            }
          }

          // Here the poll found no valid echo, so an event is raised only on the change from
          // connected to disconnected.
          if (res < 2)
          {
            if (_isOldAnswer2C != _isNewAnswer2C)
            {
              _isOldAnswer2C = _isNewAnswer2C;
              if (EventDeviceConnect != null)
              {
                EventDeviceConnect(this, new GenericEventArgs<bool>(_isOldAnswer2C));
              }
            }
          }
          else
          {
            // On the first echo after a disconnected state, the device type is requested with the
            // bytes 0x01, 0x12, 0x00. Byte 3 of the four-byte reply becomes _id before the connect
            // and type events fire; later echoes change nothing.
            if (_isOldAnswer2C != _isNewAnswer2C)
            {
              _isOldAnswer2C = _isNewAnswer2C;

              port.Write(new byte[] { 0x01 }, 0);
              Thread.Sleep(2);
              port.Write(new byte[] { 0x12 }, 0);
              Thread.Sleep(2);
              port.Write(new byte[1], 0);
              Thread.Sleep(15);

              var buff = new byte[4];
              ReadFromPort(ref buff);

              _id = (DeviceType)buff[3];

              if (EventDeviceConnect != null)
              {
                EventDeviceConnect(this, new GenericEventArgs<bool>(_isOldAnswer2C));
              }

              if (EventGetDeviceType != null)
              {
                EventGetDeviceType(this, new GenericEventArgs<int>(buff[3]));
              }
            }
          }
        }
        catch (Exception ex)
        {
          // A port failure is reported as a disconnect, but the poll flags stay as they were.
          if (EventDeviceConnect != null)
          {
            EventDeviceConnect(this, new GenericEventArgs<bool>(false));  // устроиство не подключено
          }
        }
      }
    }

    /// <summary>
    /// Lowercase hex, two digits per byte: {0x0A, 0xFF} gives "0aff".
    /// </summary>
    private static string ByteArrayToString(byte[] ba)
    {
      StringBuilder hex = new StringBuilder(ba.Length * 2);
      foreach (byte b in ba)
        hex.AppendFormat("{0:x2}", b);
      return hex.ToString();
    }

    /// <summary>
    /// Maps _id to a device handler by number groups. The groups do not overlap, so at most one
    /// branch assigns dev, and any other id, including 0 before detection, yields null. A handler
    /// keeps the id it was initialized with, since it is built only once.
    /// </summary>
    private LunRs232DeviceBase GetConcreteDevice()
    {
      LunRs232DeviceBase dev = null;
      if ((DeviceType)111 == this._id || (DeviceType)109 == this._id || (DeviceType)118 == this._id || (DeviceType)117 == this._id 
        || 155 == (int) _id || 154 == (int)_id || 158 == (int)_id || 157 == (int)_id || 153 == (int)_id || 152 == (int)_id
        || (int)_id == 145 || (int)_id == 142 
        || (DeviceType)103 == this._id || (DeviceType)102 == this._id || (DeviceType)123 == this._id || (DeviceType)122 == this._id
        || (DeviceType)115 == this._id || (DeviceType)114 == this._id || (DeviceType)113 == this._id || (DeviceType)112 == this._id
        || (DeviceType)101 == this._id || (DeviceType)100 == this._id)
      {

        if (_lfuWriteDevice == null)
        {
          _lfuWriteDevice = new LfuWriteDevice();
          // The handler reaches the port only through these two methods, so its traffic also runs
          // under SyncObject.
          _lfuWriteDevice.Initialize(ReadData, WtiteData, _id);
        }

        dev = _lfuWriteDevice;
      }

      if (130 == (int)this._id || 129 == (int)this._id)
      {
        if (_lun9cM2Device == null)
        {
          _lun9cM2Device = new Lun9cM2RsDevice();
          _lun9cM2Device.Initialize(ReadData, WtiteData, _id);
        }

        dev = _lun9cM2Device;
      }

      if ((DeviceType)132 == this._id || 131 == (int)this._id)
      {
        if (_lun23Device == null)
        {
          _lun23Device = new Lun23RsDevice();
          _lun23Device.Initialize(ReadData, WtiteData, _id);
        }

        dev = _lun23Device;
      }

      if ((DeviceType)141 == this._id || 140 == (int)this._id)
      {
        if (_lun25Device == null)
        {
          _lun25Device = new Lun25RsDevice();
          _lun25Device.Initialize(ReadData, WtiteData, _id);
        }

        dev = _lun25Device;
      }

      return dev;
    }

    /// <summary>
    /// Performs one read request chosen by param and returns its payload; short replies are not
    /// detected, so missing bytes stay zero. Example for request 1: the command 0x0F and two
    /// address bytes go out, 19 bytes are awaited, and bytes 3 to 18 are returned. Codes other than
    /// 0 to 4 send nothing and return null.
    /// </summary>
    private byte[] ReadData(int param, uint currentAddr)
    {
       lock (SyncObject)
      {
        byte[] buff = new byte[8];
        // Clearing the poll timer keeps OnTimer from probing between command and reply; each
        // return below re-arms it with StartTimer.
        timeOut2C.Clear();
        ClearBuffers();

        switch (param)
        {
          case 0x00:
            // Request 0 sends one command byte and gets a 129-byte reply whose first byte is
            // dropped; the remaining 128 bytes are also published as hex through EventDeviceMsg.
            buff[0] = 0x06;
            WriteToPort(buff[0]);
            Byte[] buffSri = new Byte[128];
            try
            {
              Byte[] buffSriCmd = new byte[129];
              ReadFromPort(ref buffSriCmd);
              Array.Copy(buffSriCmd, 1, buffSri, 0, 128);

              if (EventDeviceMsg != null)
              {
                EventDeviceMsg(this, new GenericEventArgs<string>(ByteArrayToString(buffSri)));
              }
            }
            catch (Exception ex)
            {
              // ignored
            }
            StartTimer();
            return buffSri;
          case 0x01:
            UnionDWB un1 = new UnionDWB();
            // Only b0 and b1 of the address union are sent.
            un1.dw = currentAddr;
            buff[0] = 0x0F;
            buff[1] = un1.b0;
            buff[2] = un1.b1;

            Byte[] dataBuff = new byte[16];
            try
            {
              WriteToPort(buff[0]);
              WriteToPort(buff[1]);
              WriteToPort(buff[2]);
              Byte[] dataBuff1 = new byte[19];
              ReadFromPort(ref dataBuff1);
              Array.Copy(dataBuff1, 3, dataBuff, 0, 16);
            }
            catch (Exception ex)
            {
              // A port error restarts the poll and goes on to the caller.
              StartTimer();
              throw;
            }
            StartTimer();
            return dataBuff;
          case 0x02:
            Byte[] dataBuff2 = new byte[4];
            // Request 2 returns four bytes from offset 3 of a seven-byte reply;
            // Lun9cM2RsDevice.ReadKey converts them to a uint.
            buff[0] = 0x02;
            buff[1] = buff[2] = 0;
            WriteToPort(buff[0]);
            WriteToPort(buff[1]);
            WriteToPort(buff[2]);
            try
            {
              Byte[] dataBuff3 = new byte[7];
              ReadFromPort(ref dataBuff3);
              Array.Copy(dataBuff3, 3, dataBuff2, 0, 4);
            }
            catch (Exception ex)
            {
              // ignored
            }
            StartTimer();
            return dataBuff2;
          case 0x03:
            // Request 3 sends all four address bytes and copies the six-byte reply to the start of
            // a 16-byte buffer, so bytes 6 to 15 stay zero.
            UnionDWB un2 = new UnionDWB();
            Byte[] dataBuff5 = new byte[16];
            un2.dw = currentAddr;
            buff[0] = 0x0C;
            buff[1] = un2.b0;
            buff[2] = un2.b1;
            buff[3] = un2.b2;
            buff[4] = un2.b3;
            WriteToPort(buff[0]);
            WriteToPort(buff[1]);
            WriteToPort(buff[2]);
            WriteToPort(buff[3]);
            WriteToPort(buff[4]);
            try
            {
              Byte[] dataBuff6 = new byte[6];
              ReadFromPort(ref dataBuff6);

              Array.Copy(dataBuff6, 0, dataBuff5, 0, 6);
            }
            catch (Exception ex)
            {
              // ignored
            }
            StartTimer();
            return dataBuff5;
          case 0x04:
            // Request 4 sends one command byte and gets a 17-byte reply whose first byte is
            // dropped.
            buff[0] = 0x0E;
            WriteToPort(buff[0]);
            Byte[] dataBuff7 = new byte[16];
            try
            {
              Byte[] dataBuff3 = new byte[(17)];
              ReadFromPort(ref dataBuff3);
              Array.Copy(dataBuff3, 1, dataBuff7, 0, 16);
            }
            catch (Exception ex)
            {
              // ignored
            }
            StartTimer();
            return dataBuff7;
        }
        ClearBuffers();

        StartTimer();
        return null;
      }
    }

    /// <summary>
    /// Performs one write command chosen by param and returns false only when an acknowledgement is
    /// missing, after reporting a disconnect. Any other code, including unhandled ones, returns
    /// true.
    /// </summary>
    private bool WtiteData(int param, uint address, byte[] data)
    {
      lock (SyncObject)
      {
        byte[] buff = new byte[6];
 
        timeOut2C.Clear();
        ClearBuffers();

        switch (param)
        {
          case 0x07:
          case 0x0A:
            {
              // Commands 0x07 and 0x0A write one data byte at a two-byte address. They then wait
              // up to ten 4 ms rounds for a four-byte acknowledgement, which is read and
              // discarded.
              int iCntWaitRead = 10;
              UnionDWB un = new UnionDWB();
              un.dw = address;
              buff[0] = ((byte)param);
              buff[1] = un.b0;
              buff[2] = un.b1;
              buff[3] = data[0];

              WriteToPort(buff[0]);
              WriteToPort(buff[1]);
              WriteToPort(buff[2]);
              WriteToPort(buff[3]);

              ReadFromPort(4, 4, ref iCntWaitRead);
              // A counter run down to zero is taken as no answer.
              if (iCntWaitRead == 0)
              {
                EventDeviceConnect(this, new GenericEventArgs<bool>(false));
                StartTimer();
                return false;
              }
              // At every 32nd address (0, 32, 64, ...) the link is probed with 0x2C and must echo
              // exactly two bytes of 44, which is 0x2C.
              if ((address % 32) == 0)
              {
                ClearBuffers();
                WriteToPort(outBuf[0]);
                Thread.Sleep(10);
                int rlen = 0;
                byte[] rbuff = new byte[2];
                ReadFromPort(3, ref rlen, ref rbuff);
                if (rlen != 2 || (rbuff[0] != 44 || rbuff[1] != 44))
                {
                  EventDeviceConnect(this, new GenericEventArgs<bool>(false));
                  StartTimer();
                  return false;
                }
              }
              break;
            }
          case 0x05:
            {
              var len = data.Length;
              // Address bytes come from BitConverter in machine byte order; this command sends
              // only the first two of them.
              var buffAdd = BitConverter.GetBytes(address);
              buff[0] = (byte)param;
              buff[1] = buffAdd[0];
              buff[2] = buffAdd[1];
              buff[3] = buffAdd[2];
              buff[4] = buffAdd[3];

              WriteToPort(buff[0]);
              WriteToPort(buff[1]);
              WriteToPort(buff[2]);

              // A 128-byte block is sent byte by byte, each followed by the 2 ms pause in
              // WriteToPort, so it takes at least 256 ms; other sizes go out in one write.
              if (len == 128)
              {
                for (int i = 0; i < 128; i++)
                {
                  WriteToPort((byte)data[i]);
                }
              }
              else
              {
                WriteToPort(data);
              }

              // Up to 100 rounds for a reply of len + 6 bytes, which is 134 bytes for 128 data
              // bytes; only a reply with no bytes at all counts as failure.
              int iCntWaitRead = 100;
              int iLen = 0;
              Byte[] recBuf = new byte[5 + len + 1];
              ReadFromPort(ref iCntWaitRead, ref iLen, ref recBuf);
              if (iLen == 0)
              {
                EventDeviceConnect(this, new GenericEventArgs<bool>(false));
                StartTimer();
                return false;
              }

              ClearBuffers();
            }
            break;
          case 0x09:
            {
              var len = data.Length;
              var buffAdd = BitConverter.GetBytes(address);
              buff[0] = (byte)param;
              buff[1] = buffAdd[0];
              buff[2] = buffAdd[1];
              buff[3] = buffAdd[2];
              buff[4] = buffAdd[3];

              WriteToPort(buff[0]);
              WriteToPort(buff[1]);
              WriteToPort(buff[2]);
              WriteToPort(buff[3]);
              WriteToPort(buff[4]);
              // Command 0x09 sends all four address bytes and then the data in a single write.
              WriteToPort(data);

              int iCntWaitRead = 100;
              int iLen = 0;
              Byte[] recBuf = new byte[5 + len + 1];
              ReadFromPort(ref iCntWaitRead, ref iLen, ref recBuf);
              if (iLen == 0)
              {
                EventDeviceConnect(this, new GenericEventArgs<bool>(false));
                StartTimer();
                return false;
              }

              ClearBuffers();
            }
            break;
          case 0x0B:
            buff[0] = (byte)param;
            WriteToPort(buff[0]);
            Thread.Sleep(25);
            // Marks the link as not yet reported, so the next poll sends the break first. A double
            // echo then triggers a fresh device-type query and connect event.
            _isNewAnswer2C = true;
            _isOldAnswer2C = false;
            break;
          case 0x0D:
            buff[0] = (byte)param;
            WriteToPort(buff[0]);
            Thread.Sleep(25);
            break;
          default:
            break;
        }

        StartTimer();
        return true;
      }
    }

    /// <summary>
    /// Compares the requested id with the one the device reports. Here isCorrect = true means the
    /// device is rejected, and the method returns its negation. A mismatch is allowed only within
    /// the pairs 131/132 and 140/141. For example, reported 131 with requested 132 passes, while
    /// reported 131 with requested 140 raises EventWrongDevice and throws
    /// DeviceNotConnectedException.
    /// </summary>
    private bool CheckIsDeviceCorrect(DeviceType id)
    {

      var deviceInfo = GetDeviceInfo();
      bool isCorrect = false;
      if (id != 0 && deviceInfo.AppDeviceId != id)
      {
        switch (deviceInfo.AppDeviceId)
        {
          case (DeviceType)131:
            isCorrect = (int)id != 132;
            break;
          case (DeviceType)132:
            isCorrect = (int)id != 131;
            break;
          case (DeviceType)140:
            isCorrect = (int)id != 141;
            break;
          case (DeviceType)141:
            isCorrect = (int)id != 140;
            break;
          default:
            isCorrect = true;
            break;
        }
        if (isCorrect)
        {
          EventWrongDevice(this, null);
          throw new DeviceNotConnectedException(Language.DeviceErrorId);
        }
      }
      else
      {
        // With a zero or matching id, a device listed in ConfigCapatibility, other than 131 and
        // 140, passes only when its configurator value is at most the listed version. Unlisted
        // devices, and 131 or 140, pass.
        var compability = new ConfigCapatibility();
        int configVersion;
        var containsDevice = compability.GetCapatibility(deviceInfo.AppDeviceId, out configVersion);

        if (containsDevice)
        {
          if ((int)deviceInfo.AppDeviceId != 131 && (int)deviceInfo.AppDeviceId != 140)
          {
              if (deviceInfo.AppConfigurator <= configVersion)
              {
                return true;
              }

              isCorrect = true;
            }
        }
      }
      
      return !isCorrect;
    }

    /// <summary>
    /// Every write is followed by a 2 ms pause, so multi-byte commands sent byte by byte are spaced
    /// out.
    /// </summary>
    private void WriteToPort(Byte data)
    {
      port.Write(new byte[] { data }, 0);
      Thread.Sleep(2);
    }

    private void WriteToPort(Byte[] data)
    {
      port.Write(data, 0);
      Thread.Sleep(2);
    }

    /// <summary>
    /// Fills recBuf over up to ten rounds, each a 20 ms pause plus a read with a 20 ms timeout; a
    /// short reply leaves the tail of recBuf unchanged.
    /// </summary>
    private void ReadFromPort(ref Byte[] recBuf)
    {
      int iLen = 0;
      int iCntWaitRead = 10;
      int iCntRead = recBuf.Length;
      do
      {
        Thread.Sleep(20);
        iCntWaitRead--;
        Byte[] buff = new byte[iCntRead];
        int res = port.Read(buff, 20);
        if (res > 0)
        {
          Array.Copy(buff.Skip(0).Take(res).ToArray(), 0, recBuf, iLen, res);
        }
        iLen += res;
      }
      while (iLen < iCntRead && iCntWaitRead != 0);
    }

    /// <summary>
    /// Same loop with 10 ms pauses and 15 ms read timeouts. It lowers the caller's counter and adds
    /// to the caller's len without resetting it, so len must start at 0 to equal the bytes
    /// received.
    /// </summary>
    private void ReadFromPort(ref int iCntWaitRead, ref int len, ref Byte[] recBuf)
    {
      int iLen = 0;
      int iCntRead = recBuf.Length;
      do
      {
        Thread.Sleep(10);
        iCntWaitRead--;
        Byte[] buff = new byte[iCntRead];
        var res = port.Read(buff, 15);
        if (res > 0)
        {
          Array.Copy(buff.Skip(0).Take(res).ToArray(), 0, recBuf, iLen, res);
        }
        iLen += res;
        len += res;
      }
      while (iLen < iCntRead && iCntWaitRead != 0);
    }

    /// <summary>
    /// Takes the counter by value, so the caller's count is left untouched.
    /// </summary>
    private void ReadFromPort(int iCntWaitRead, ref int len, ref Byte[] recBuf)
    {
      ReadFromPort(ref iCntWaitRead, ref len, ref recBuf);
    }

    /// <summary>
    /// Waits until len bytes have arrived or the counter runs out, discarding whatever is read; the
    /// caller learns the outcome only from the counter.
    /// </summary>
    private void ReadFromPort(int len, int sleep, ref int iCntWaitRead)
    {
      int totalReceived = 0;
      do
      {
        Thread.Sleep(sleep);
        iCntWaitRead--;
        var buff = new byte[50];

        var received = port.Read(buff, 15);
        totalReceived += received;
      } while (totalReceived < len && iCntWaitRead != 0);
    }

    /// <summary>
    /// Schedules OnTimer at the 250 ms interval on the poll timer; command methods call it to
    /// resume polling after an exchange.
    /// </summary>
    private void StartTimer()
    {
      timeOut2C.Repeat(TimeSpan.FromMilliseconds(TIMER_INTERVAL), tickAction, false);
    }

  }
}
