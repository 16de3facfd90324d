/*
 * Drives an RS-232 device through ProcessRead and ProcessWrite. Data is read in 16-byte blocks.
 * Writes go as 2048-byte flash pages when the start address is one of three fixed flash addresses,
 * and one byte per command otherwise. Key, IMEI, device header and password status each come from
 * a single ProcessRead. Every operation but SendResetCommand holds _syncObject.
 */
using System;
using System.Text;
using Configurator.AndroidMobile.RS232Monitor.AppParam;
using Configurator.AndroidMobile.RS232Monitor.Union;
using Languages;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Exceptions;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.RS232Monitor
{
    public class Lun25RsDevice : LunRs232DeviceBase
    {
        /// <summary>
        /// Cached parameter struct. GetDeviceInfo overwrites it on every call.
        /// </summary>
        private AppParamsLun25 _deviceParameters;

        /// <summary>
        /// Bytes taken from each read reply, and the step between requested addresses.
        /// </summary>
        private const byte ReadDataLength = 16;

        /// <inheritdoc />
        public override byte[] Read(int addrFrom, int configurationLength, Action<int> progress, DeviceType id, TypeConfigEnum typeConfig)
        {
            return Read(addrFrom, configurationLength, progress, id);
        }

        private byte[] Read(int addrFrom, int configurationLength, Action<int> progress, DeviceType id)
        {
            lock (_syncObject)
            {
                int index = addrFrom; //write position

                var result = new byte[configurationLength];

                // The end address is exclusive: from 0x100 with length 20, addresses 0x100 to
                // 0x113 are read.
                var endAdress = configurationLength + addrFrom;

                while (index < endAdress)
                {
                    try
                    {
                        int currentCount;
                        // Tracing length 20: the first request copies 16 bytes and the second
                        // copies 4. Progress reports 16 and then 32, overshooting the length.
                        if (index + ReadDataLength < endAdress) currentCount = ReadDataLength;
                        else
                            currentCount = endAdress - index;
                        // The absolute address goes to command 1, and the copy lands at the offset
                        // relative to addrFrom.
                        var data = ProcessRead(1, (uint)index);
                        Array.Copy(data, 0, result, index - addrFrom, currentCount);
                    }
                    catch (Exception)
                    {
                        // Any exception, such as a short reply, is rethrown as a lost connection
                        // with the failing address.
                        throw new DeviceNotConnectedException(string.Format(Language.CantReadAddress, index));
                    }

                    index += ReadDataLength;
                    progress(index - addrFrom);
                }
                return result;
            }
        }

        public override void Write(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize, DeviceType id, TypeConfigEnum typeConfig)
        {
            Write(addrFrom, configuration, progress, flashPageSize, id);
        }

        void Write(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize, DeviceType id)
        {
            lock (_syncObject)
            {
                uint index = 0; //position in data
                // Only the three flash addresses use paged writes. Every other address goes
                // through the byte-wise default branch.
                switch (addrFrom)
                {
                    case 0x08002000:
                    case 0x0800A000:
                    case 0x08008000:
                        //write flash page postop
                        var buffer = new byte[2048]; //flash page
                        while (index < configuration.Length)
                        {
                            long size;
                            // With 5000 bytes, pages of 2048, 2048 and 904 are copied. The buffer
                            // is always sent at its full 2048 bytes.
                            if (index + 2048 < configuration.Length)
                                size = 2048;
                            else
                                size = configuration.Length - index;
                            Array.Copy(configuration, index, buffer, 0, size);
                            // Command 9 gets the offset inside the image rather than the absolute
                            // address.
                            bool resultCmod = ProcessWrite(9, index, buffer);
                            if (!resultCmod)
                                throw new DeviceNotConnectedException(Language.WriteErrorRs232);

                            index += 2048;
                            progress((int)index);
                        }
                        // Command 13 follows the last page. Its failure throws just as a failed
                        // page does.
                        if (!ProcessWrite(13, 0, buffer))
                            throw new DeviceNotConnectedException(Language.WriteErrorRs232);
                        return;
                    default:
                        var data = new byte[16];
                        // Address 0x2000 selects command 10; any other address selects command 7.
                        int command = addrFrom == 0x00002000 ? 10 : 7;

                        if (command == 7)
                        {
                            // For command 7 two reads of address 0 are made before writing. Their
                            // replies are not used.
                            var d = ProcessRead(1, 0);
                            d = ProcessRead(1, 0);
                        }

                        while (index < configuration.Length)
                        {
                            // One image byte per command, in slot 0 of a 16-byte frame whose other
                            // slots stay zero.
                            data[0] = configuration[index];
                            bool result = ProcessWrite(command, index, data);
                            if (!result)
                                throw new DeviceNotConnectedException(Language.WriteErrorRs232);
                            // Progress here counts bytes, so it ends exactly at the image length.
                            index += 1;
                            progress((int)index);
                        }
                        return;
                }
            }
        }

        public override void SendResetCommand(DeviceType id)
        {
            // Runs without the lock, and the outcome of command 11 is ignored.
            ProcessWrite(11, 0);
        }

        public override uint ReadKey()
        {
            /*write request fo readin key*/
            lock (_syncObject)
            {
                var response = ProcessRead(2, 0);
                // The key is the first four reply bytes as a uint in platform byte order.
                return BitConverter.ToUInt32(response, 0);
            }
        }

        public override string GetIMEI()
        {
            lock (_syncObject)
            {
                var response = ProcessRead(4, 0);
                // The first 15 reply bytes are decoded as UTF-8. A null reply yields an empty
                // string.
                return response == null ? string.Empty : Encoding.UTF8.GetString(response, 0, 15);
            }
        }

        public override IDeviceInfo GetDeviceInfo()
        {
            lock (_syncObject)
            {
                // Command 0 returns the parameter block, which has at least 128 bytes because
                // offsets 126 and 127 are read.
                var configuration = ProcessRead(0, 0);
                object o = _deviceParameters;
                configuration.ByteArrayToStruct(ref o);
                _deviceParameters = (AppParamsLun25)o;
                // A boot version byte of 255 is replaced by the low byte of AppVer. Only the local
                // array changes.
                if (configuration[126] == 255) configuration[126] = (byte)_deviceParameters.Overall.AppVer;
                var deviceInfo = new DeviceInfo
                {
                    AppConfigurator = (int)_deviceParameters.Overall.CompAppConf,
                    AppDeviceId = (DeviceType)_deviceParameters.Overall.AppId,
                    AppVersion = _deviceParameters.Overall.AppVer.ToString(),
                    BootParameters = new DeviceHeader
                    {
                        BootId = _deviceParameters.Overall.BootId,
                        BootVersion = configuration[126],
                        ParAppBoot = _deviceParameters.Overall.CompAppBoot,
                        DeviceId = _deviceParameters.Overall.AppId
                    },
                    Locked = configuration[127] == 1 ? (byte)1 : (byte)0 //LockByte - если == 1, значит - закрыт
                };
                return deviceInfo;
            }
        }

        public override uint GetPasswordInfo(char[] password, DeviceType id)
        {
            lock (_syncObject)
            {
                // The first four password characters are truncated to bytes. Fewer than four
                // characters throws IndexOutOfRangeException.
                var data = new UnionDWB
                {
                    b0 = (byte)password[0],
                    b1 = (byte)password[1],
                    b2 = (byte)password[2],
                    b3 = (byte)password[3]
                };

                // The packed dword is passed as the address of command 3, and byte 5 of the reply
                // is the returned status.
                var response = ProcessRead(3, data.dw);
                return response[5];
            }
        }
    }
}
