/*
 * Serves one device family for the monitor by calling the read delegate that Initialize installs.
 * A key read issues request 2 and turns the four returned bytes into a uint. A device-info read
 * issues request 0, unpacks the reply into a parameter struct kept in a field, and copies its
 * overall section into a DeviceInfo.
 */
using System;
using Configurator.AndroidMobile.RS232Monitor.AppParam;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.RS232Monitor
{
  public class Lun9cM2RsDevice : LunRs232DeviceBase
  {
    #region PrivateFields

    /// <summary>
    /// Refilled by every GetDeviceInfo call.
    /// </summary>
    private AppParamsLun9cM2 _deviceParameters;

    #endregion

    public override byte[] Read(int addrFrom, int configurationLength, Action<int> progress, DeviceType id, TypeConfigEnum typeConfig)
    {
      return null;
    }

    public override void Write(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize, DeviceType id, TypeConfigEnum typeConfig)
    {
    }

    public override void SendResetCommand(DeviceType id)
    {
      throw new NotSupportedException();
    }

    public override uint ReadKey()
    {
      lock (_syncObject)
      {
        var buffer = ProcessRead(2, 0);

        // Request 2 yields exactly four bytes, so the whole buffer is the key.
        return BitConverter.ToUInt32(buffer, 0);
      }
    }

    public override string GetIMEI()
    {
      throw new NotSupportedException();
    }

    public override IDeviceInfo GetDeviceInfo()
    {
      var bufferData = ProcessRead(0, 0);
      // Boxed as object and passed by ref so the extension can hand back the filled value, which
      // is then cast back into the field.
      object dataObject = _deviceParameters;
      bufferData.ByteArrayToStruct(ref dataObject);
      _deviceParameters = (AppParamsLun9cM2)dataObject;

      DeviceInfo info = new DeviceInfo();
      info.AppConfigurator = (int)_deviceParameters.Overall.CompAppConf;
      info.AppDeviceId = (DeviceType)(int)_deviceParameters.Overall.AppId;
      info.AppVersion = _deviceParameters.Overall.AppVer.ToString();
      // BootVersion is fixed here rather than taken from the reply.
      info.BootParameters = new DeviceHeader { BootId = _deviceParameters.Overall.BootId, BootVersion = 0x01, ParAppBoot = _deviceParameters.Overall.CompAppBoot, DeviceId = _deviceParameters.Overall.AppId };

      return info;
    }

    public override uint GetPasswordInfo(char[] password, DeviceType id)
    {
      lock (_syncObject)
      {
        var buffer = ProcessRead(0, 0);
        return 1;
      }
    }
  }
}
