/*
 * Talks to a device over HID using fixed-layout reports. Byte 0 is the report ID and bytes 1–4
 * hold an address. Byte 5 holds either a command code (6-byte small report) or the start of up to
 * 32 data bytes (37-byte big report). Each operation sends one report through the inherited write
 * delegate and then awaits exactly one reply through the read delegate. Bulk Read and WriteAsync
 * split a range into 32-byte chunks, and writing erases each flash page before its first chunk.
 * GetDeviceInfoAsync remaps some identifiers before parsing the info reply into a struct.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Configurator.AndroidMobile.Model;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Exceptions;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.USBDevice
{
	public class Lun11HidDevice : LunHidDeviceBase
	{
		private const byte ReportToDeviceSmall = 0x01;
		private const byte ReportFromDeviceSmall = 0x02;
		private const byte ReportToDeviceBig = 0x03;
		private const byte ReportFromDeviceBig = 0x04;

		private const byte READ_LONG = 0x02;
		private const byte EraseFlash = 0x01;
		private const byte ResetDevice = 0x00;
		private const byte GetInfo = 0x05;
		private const byte GetKey = 0x07;
		private const byte SetPassword = 0x08;
		private const byte ReadIMEI = 0x09;
		private const byte EraseJournal = 0x0A;
		private const byte ReadJournal = 0x0B;
		private const byte ErrDevice = 0x0C;
		private const byte WriteAdrAm11 = 0x0D;

		private const byte ReportSmallSize = 1+4+1; //buf[0]=repotrID, buf[1:4]=adr, buf[5]=cmd
		private const byte ReportBigSize = 1+4+32; //buf[0]=repotrID, buf[1:4]=adr, buf[5:...]=data
		const byte HIDDataLength = 32;

		/// <summary>
		/// Unset bytes default to 0xFF, so the tail of a short data chunk is sent as 0xFF. The
		/// address is copied into bytes 1–4 by BitConverter, so it is in the platform's byte order.
		/// </summary>
		private byte[] InitBuffer(int addr, byte reportID, byte reportSize)
		{
			var buff = Enumerable.Repeat((byte)0xFF, reportSize).ToArray();
			buff[0] = reportID; //reportID
			BitConverter.GetBytes(addr).CopyTo(buff, 1);
			return buff;
		}

		protected override async Task<byte[]> ReadDeviceInfo()
		{
			var cmd = InitBuffer(5, ReportToDeviceSmall, ReportSmallSize);
			cmd[5] = GetInfo; //cmd = GetInfo
			await _ProcessWriteToHid(cmd);
			return await _ProcessReadFromHid();
		}





		/// <summary>
		/// Reads 32-byte chunks by absolute address and copies each reply's payload from offset 5.
		/// For addrFrom 100 and length 70, requests go to 100, 132 and 164 and copy 32, 32 and 6
		/// bytes. Progress then gets 32, 64 and 96, so its last value can exceed the length. A
		/// reply whose first byte is not 0x04 aborts the whole read with
		/// DeviceNotConnectedException.
		/// </summary>
		public override async Task<byte[]> Read(
			 int addrFrom,
			 int configurationLength,
			 Action<int> progress,
			 DeviceType ID,
			 TypeConfigEnum typeConfig)
		{
			var currentAddr = addrFrom;
			var data = new byte[configurationLength];
			var configurationEnd = configurationLength + addrFrom;

			while (currentAddr < configurationEnd)
			{
				int countBytes;
				if (currentAddr + HIDDataLength < configurationEnd)
				{
					countBytes = HIDDataLength;
				}
				else
				{
					countBytes = configurationEnd - currentAddr;
				}
				byte[] readReport;
				// Journal data is requested with the ReadJournal command; every other config type
				// uses READ_LONG.
				if (typeConfig != TypeConfigEnum.Journal)
				{
					readReport = await ReadLongAsync(currentAddr); //2-длинная команда чтения
				}
				else
				{
					readReport = await ReadJournalRec(currentAddr);
				}
				if (readReport[0] == ReportFromDeviceBig)
				{
					Array.Copy(readReport, 5, data, currentAddr - addrFrom, countBytes);
				}
				else
				{
					throw new DeviceNotConnectedException
								  (
										string.Format(Languages.Language.CantReadAddress, currentAddr));
				}
				currentAddr += HIDDataLength;
				progress(currentAddr - addrFrom);
			}

			return data;
		}

		private static string ByteArrayToHexString(byte[] writeBuf)
		{
			var r = "";
			foreach (var b in writeBuf)
			{
				if (r.Length > 0) r += " ";
				r += b.ToString("X2");
			}
			return r;
		}

		private async Task<byte[]> ReadJournalRec(int currentAddr)
		{
			var cmd = InitBuffer(currentAddr, ReportToDeviceSmall, ReportSmallSize);
			cmd[5] = ReadJournal; //cmd = ReadJournal
			await _ProcessWriteToHid(cmd);
			return await _ProcessReadFromHid();
		}

		/// <summary>
		/// typeConfig is not passed on, so every config type is written the same way by the private
		/// overload.
		/// </summary>
		public override async Task WriteAsync(
		  int addrFrom,
		  byte[] configuration,
		  Action<int> progress,
		  int flashPageSize,
		  DeviceType ID,
		  TypeConfigEnum typeConfig)
		{
			await WriteAsync(addrFrom, configuration, progress, flashPageSize, ID);
		}

		public override async Task SendResetCommandAsync(DeviceType id)
		{
			var buffer = InitBuffer(5, ReportToDeviceSmall, ReportSmallSize);

			buffer[5] = ResetDevice; //cmdReset
			await _ProcessWriteToHid(buffer);
			buffer = await _ProcessReadFromHid();
			// The device must echo the reset command in byte 5. An ErrDevice reply with code 1 or
			// 2 in byte 1 throws a configuration-CRC or key-CRC error. Any other code with
			// ErrDevice returns without an exception, and any other byte 5 throws with its hex
			// value.
			if (buffer[5] != ResetDevice)
			{
				if (buffer[5] == ErrDevice)
				{
					switch (buffer[1])
					{
						case 1:
							throw new DeviceNotConnectedException("Ошибка Crc конфигурации");
						case 2:
							throw new DeviceNotConnectedException("Ошибка Crc ключей");
					}
				}
				else
				{
					throw new DeviceNotConnectedException($"ошибка сброса{buffer[5].ToString("X")}");
				}
			}
		}

		public  override async Task<bool> SendClearJournalCommandAsync()
		{
			var cmd = InitBuffer(5, ReportToDeviceSmall, ReportSmallSize);
			cmd[5] = EraseJournal; //cmd = EraseJournal
			await _ProcessWriteToHid(cmd);
			var data = await _ProcessReadFromHid();
			// Any non-null reply counts as success; its contents are not checked.
			return data != null;
		}

		public override async Task<string> GetIMEIAsync()
		{
			var cmd = InitBuffer(5, ReportToDeviceSmall, ReportSmallSize);
			cmd[5] = ReadIMEI; //cmd = ReadIMEI
			await _ProcessWriteToHid(cmd);
			var data = await _ProcessReadFromHid();
			// The IMEI is read from the 15 reply bytes after the report ID at index 0.
			return Encoding.UTF8.GetString(data, 1, 15);
		}

		private async Task<byte[]> ReadLongAsync(int currentAddr)
		{
			var cmd = InitBuffer(currentAddr, ReportToDeviceSmall, ReportSmallSize);
			cmd[5] = READ_LONG; //cmd = READ_LONG
			await _ProcessWriteToHid(cmd);
			return await _ProcessReadFromHid();
		}

		/// <summary>
		/// Data shorter than 32 bytes leaves the rest of the report at 0xFF. Longer data throws
		/// ArgumentException before anything is sent. Success requires byte 5 of the reply to equal
		/// 0x04, the value of ReportFromDeviceBig.
		/// </summary>
		private async Task WriteLongAsync(int addrFrom, byte[] data)
		{
			var buff = InitBuffer(addrFrom, ReportToDeviceBig, ReportBigSize);
			if (data.Length > HIDDataLength)
			{
				throw new ArgumentException(string.Format(Languages.Language.LengthDataRecordCannotExceed, HIDDataLength));
			}
			data.CopyTo(buff, 5);
			await _ProcessWriteToHid(buff);
			buff = await _ProcessReadFromHid();
			if (buff[5] != ReportFromDeviceBig)
			{
				throw new DeviceNotConnectedException(string.Format(Languages.Language.WriteError,
					 buff[5].ToString("X")));
			}
		}

		/// <summary>
		/// Uses the same acknowledgement rule as WriteLongAsync: byte 5 of the reply must be 0x04,
		/// otherwise its hex value goes into the EraseFailure message.
		/// </summary>
		private async Task ErasePageAsync(int addr)
		{
			var buff = InitBuffer(addr, ReportToDeviceSmall, ReportSmallSize);
			buff[5] = EraseFlash;
			await _ProcessWriteToHid(buff);
			buff = await _ProcessReadFromHid();
			if (buff[5] != ReportFromDeviceBig)
			{
				throw new DeviceNotConnectedException(string.Format(Languages.Language.EraseFailure,
					 buff[5].ToString("X")));
			}
		}

		/// <summary>
		/// currentAddr is an offset into configuration. A page is erased the first time the offset
		/// reaches a new page index (offset / flashPageSize), at addrFrom plus page times page
		/// size. For a 300-byte configuration and 128-byte pages, pages 0, 1 and 2 are erased
		/// before offsets 0, 128 and 256, and the last chunk at 288 is 12 bytes. A flashPageSize of
		/// zero throws DivideByZeroException.
		/// </summary>
		private async Task WriteAsync(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize,
		  DeviceType ID)
		{
			var currentAddr = 0;
			// Starting at -1 makes page 0 count as new, so it is erased before the first chunk.
			var currentPage = -1;
			while (currentAddr < configuration.Length)
			{

				if (currentAddr / flashPageSize > currentPage)
				{
					currentPage = currentAddr / flashPageSize;
					await ErasePageAsync(addrFrom + currentPage * flashPageSize);
				}
				int countBytes;
				if (currentAddr + HIDDataLength < configuration.Length)
				{
					countBytes = HIDDataLength;
				}
				else
				{
					countBytes = configuration.Length - currentAddr;
				}
				var buffer = new byte[countBytes];
				Array.Copy(configuration, currentAddr, buffer, 0, countBytes);
				await WriteLongAsync(currentAddr + addrFrom, buffer);
				currentAddr += HIDDataLength;
				progress(currentAddr);
			}
		}

		/// <summary>
		/// AppId serves both as the application device type and as the boot header's DeviceId.
		/// </summary>
		private static DeviceInfo FillDeviceInfoFromParameters(DeviceParameters deviceParameters)
		{
			var info = new DeviceInfo
			{
				AppConfigurator = (int)deviceParameters.AppConfiguratorCompatibility,
				AppDeviceId = (DeviceType)deviceParameters.AppId,
				AppVersion = deviceParameters.AppVersion.ToString(),
				BootParameters = new DeviceHeader
				{
					BootId = deviceParameters.BootId,
					BootVersion = deviceParameters.BootVersion,
					ParAppBoot = deviceParameters.BootAppCompatibility,
					DeviceId = deviceParameters.AppId
				}
			};
			return info;
		}

		/// <summary>
		/// Any failure, including a short reply or a lost connection, yields null instead of an
		/// exception.
		/// </summary>
		public override async Task<IDeviceInfo> GetDeviceInfoAsync()
		{
			try
			{
				var array = await ReadDeviceInfo(); //* запрос выполнен, ожидаем ответ
				byte realBootId, realAppId, pcnLock = 0;
				realBootId = 0;
				realAppId = 0;

				// For the two KabAM ids in byte 1, the original bytes 1 and 7 are kept as
				// RealBootId and RealAppId. Both bytes are then overwritten with substitute ids
				// before parsing, and byte 7's substitute depends on whether the two originals
				// matched. For any other id the real ids stay 0.
				if (array[1] == ApplicationVersion.KabAM111)
				{
					realBootId = array[1]; realAppId = array[7];
					array[1] = ApplicationVersion.CuRsV110;
					array[7] = realBootId == realAppId ? ApplicationVersion.CuRsV110 : ApplicationVersion.CuRsV111;
				}
				else if (array[1] == ApplicationVersion.KabAM115)
				{
					realBootId = array[1]; realAppId = array[7];
					array[1] = ApplicationVersion.KabV100;
					array[7] = realBootId == realAppId ? ApplicationVersion.CuRsV100 : ApplicationVersion.CuRsV111;
				}
				// Byte 35 must be read before FillDeviceParametersFromArray, which shifts the
				// array left by one in place. That method restores byte 36, so reading it
				// afterwards still gives the original value.
				pcnLock = array[35];

				var readDeviceParameters = FillDeviceParametersFromArray(array);
				var deviceInfo = FillDeviceInfoFromParameters(readDeviceParameters);
				deviceInfo.PcnLock = pcnLock;
				deviceInfo.Locked = array[36];
				deviceInfo.RealAppId = (DeviceType)realAppId;
				deviceInfo.RealBootId = (DeviceType)realBootId;
				return deviceInfo;

			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Unlike InitBuffer, this buffer is zero-filled. Address bytes 1–4 carry at most the first
		/// four ASCII bytes of the password and are zero-padded when it is shorter. The result is
		/// reply bytes 1–4 read as a UInt32.
		/// </summary>
		public override async Task<uint> GetPasswordInfoAsync(char[] password, DeviceType ID)
		{
			var buff = new byte[ReportSmallSize];
			buff[0] = ReportToDeviceSmall;
			buff[5] = SetPassword; //cmd=SetPassword
			var passwordByte = Encoding.ASCII.GetBytes(password);
			Array.Copy(passwordByte, 0, buff, 1, Math.Min(passwordByte.Length, 4));
			await _ProcessWriteToHid(buff);
			buff = await _ProcessReadFromHid();
			return BitConverter.ToUInt32(buff, 1);
		}

		public override async Task<uint> ReadKeyAsync()
		{
			var buf = InitBuffer(0, ReportToDeviceSmall, ReportSmallSize);
			buf[5] = GetKey; //cmd = GetKey
			await _ProcessWriteToHid(buf);
			buf = await _ProcessReadFromHid();
			// Reply bytes 1–4, after the report ID, are read as a UInt32 in the platform's byte
			// order.
			return BitConverter.ToUInt32(buf, 1);
		}

		/// <summary>
		/// Does nothing for this device.
		/// </summary>
		protected override void GetZone()
		{
		}

		protected override DeviceParameters FillDeviceParametersFromArray(byte[] @params)
		{
			var locked = @params[36];
			// Shifts the caller's array left by one byte in place, dropping the report ID so the
			// struct is mapped from the payload. Byte 36 is then put back to its pre-shift value
			// instead of holding what was byte 37.
			Array.Copy(@params, 1, @params, 0, @params.Length - 1);
			@params[36] = locked;
			object result = default(DeviceParameters);
			CommonExtensions.ByteArrayToStruct(@params, ref result);
			return (DeviceParameters)result;
		}



	}
}
