/*
 * Talks to an RS-232 device that only takes data. Write splits the image into flash pages and
 * sends each page with ProcessWrite, holding _syncObject for the whole transfer. GetDeviceInfo
 * reads one parameter block and maps it into DeviceInfo. Read returns null. ReadKey and GetIMEI
 * throw NotSupportedException, and the password check always answers 1.
 */
using System;
using Configurator.AndroidMobile.RS232Monitor.AppParam;
using Configurator.AndroidMobile.RS232Monitor.Union;
using Languages;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Exceptions;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.RS232Monitor
{
    public class LfuWriteDevice : LunRs232DeviceBase
    {
        /// <summary>
        /// Filled only by GetDeviceInfo, which overwrites it from the device reply on every call.
        /// </summary>
        private AppParamsLun9cM2 _deviceParameters;

        /// <inheritdoc />
        public override byte[] Read(int addrFrom, int configurationLength, Action<int> progress, DeviceType id, TypeConfigEnum typeConfig)
        {
            // Returns null whatever the arguments, so callers get no data back from this device
            // type.
            return null;
        }

        public override void Write(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize, DeviceType id, TypeConfigEnum typeConfig)
        {
            // typeConfig is dropped here, and the private overload takes its page size from id
            // instead of flashPageSize.
            Write(addrFrom, configuration, progress, flashPageSize, id);
        }

        void Write(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize, DeviceType id)
        {
            lock (_syncObject)
            {
                uint index = 0;   //position in data
                // The listed ids pick a first ProcessWrite argument of 5 instead of 9.
                bool isShortBoot = id == DeviceType.BaseBLE || id == DeviceType.BaseBLOCK || id == DeviceType.BasePro || id == DeviceType.BaseUSB || id == DeviceType.Rs232 || id == DeviceType.Rs485 || id == DeviceType.FlowmeterTm || id == DeviceType.FlowmeterTmN2ond || id == DeviceType.FlowmeterTmDo || id == DeviceType.FlowmeterTmDo2ond1ch || id == DeviceType.FlowmeterTmDo2ond2ch || id == DeviceType.FlowmeterTmDo2ond212ch;

                int addreeSlice = isShortBoot ? 5 : 9;
                // BaseBLE and BaseBLOCK use 128-byte pages; every other id uses 1024-byte pages.
                int flashPage = id == DeviceType.BaseBLE || id == DeviceType.BaseBLOCK ? 128 : 1024;
                var buffer = new byte[flashPage]; //flash page

                while (index < configuration.Length)
                {
                    long size;
                    // Example with 2500 bytes and 1024-byte pages: chunks of 1024, 1024 and 452
                    // are sent at offsets 0, 1024 and 2048.
                    if (index + flashPage < configuration.Length)
                        size = flashPage;
                    else
                        size = configuration.Length - index;

                    Array.Copy(configuration, index, buffer, 0, size);
                    // The whole page-sized buffer is sent each time, together with the offset into
                    // the image.
                    bool result = ProcessWrite(addreeSlice, index, buffer);

                    // A failed page ends the transfer with an exception, and the lock is released
                    // as the exception leaves.
                    if (!result) throw new DeviceNotConnectedException(Language.WriteErrorRs232);

                    // The offset always grows by a full page, so the last progress value rounds
                    // up: 2500 bytes report 1024, 2048 and then 3072.
                    index += (uint)flashPage;
                    progress((int)index);
                }
            }
        }

        /// <inheritdoc />
        public override IDeviceInfo GetDeviceInfo()
        {
            // Reads the parameter block, which has at least 127 bytes because offset 126 is read
            // below.
            var configuration = ProcessRead(0, 0);
            object o = _deviceParameters;
            configuration.ByteArrayToStruct(ref o);
            _deviceParameters = (AppParamsLun9cM2)o;
            // A value of 255 at offset 126 is replaced by the low byte of AppVer. The change
            // affects only this local array, which then supplies BootVersion.
            if (configuration[126] == 255) configuration[126] = (byte)_deviceParameters.Overall.AppVer;
            return new DeviceInfo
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
                }
            };
        }

        public override void SendResetCommand(DeviceType id)
        {
            // Only these eight ids get the command. For any other id the method returns without
            // sending anything.
            if (id == (DeviceType)123 || id == (DeviceType)122 || id == DeviceType.FlowmeterTm || id == DeviceType.FlowmeterTmN2ond || id == (DeviceType)158 || id == (DeviceType)157 || id == (DeviceType)162 || id == (DeviceType)161)
            {
                ProcessWrite(13, 0);
                return;
            }
        }

        /// <summary>
        /// A device taking firmware has no key reader.
        /// </summary>
        public override uint ReadKey()
        {
            throw new NotSupportedException();
        }

        public override string GetIMEI()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A device taking firmware has no password, so it answers unlocked (1).
        /// </summary>
        public override uint GetPasswordInfo(char[] password, DeviceType id)
        {
            return 1;
        }
    }
}
