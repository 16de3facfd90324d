/*
 * Sets the contract that the monitor dispatches to for each device family. Serial traffic reaches
 * a device class only through two delegates, not through a port. Initialize must run before any
 * member that calls ProcessRead or ProcessWrite, because both delegates stay null until it does.
 */
using System;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.RS232Monitor
{
  public abstract class LunRs232DeviceBase
  {
    public delegate byte[] ProcessRsRead(int lParam, UInt32 addr);
    public delegate bool ProcessRsWrite(int param, UInt32 addr, byte[] data = null);

    /// <summary>
    /// Static, so a single lock is shared by every instance of every derived class.
    /// </summary>
    public static object _syncObject = new object();

    protected DeviceType devID;

    protected ProcessRsRead _processRsRead;
    protected ProcessRsWrite _processRsWrite;

    public ProcessRsRead ProcessRead
    {
      get { return _processRsRead; }
    }

    public ProcessRsWrite ProcessWrite
    {
      get { return _processRsWrite; }
    }

    public void Initialize(ProcessRsRead read, ProcessRsWrite write, DeviceType dev)
    {
      _processRsRead = read;
      _processRsWrite = write;
      devID = dev;
    }

    public abstract byte[] Read(int addrFrom, int configurationLength, Action<int> progress, DeviceType id,
      TypeConfigEnum typeConfig);

    public abstract void Write(int addrFrom, byte[] configuration, Action<int> progress,
      int flashPageSize, DeviceType id, TypeConfigEnum typeConfig);

    public abstract uint ReadKey();

    public abstract void SendResetCommand(DeviceType id);

    public abstract string GetIMEI();

    public abstract IDeviceInfo GetDeviceInfo();

    public abstract uint GetPasswordInfo(char[] password, DeviceType id);
  }
}
