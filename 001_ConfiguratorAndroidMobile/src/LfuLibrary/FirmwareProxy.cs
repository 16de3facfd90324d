using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Android.App;
using Configurator.AndroidMobile.Constants;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.LfuLibrary
{
	/// <summary>
	/// A firmware file (.lfu) from the app's DevicesLfu assets: one XML element whose attributes
	/// give AppVersion, AppDeviceId, BaseAddress (decimal), BootId, DeviceId, BootVersion and
	/// ParAppBoot (ids as DeviceType names or numbers), and whose text is the image to write, in
	/// base64. For example
	/// &lt;Firmware AppVersion="12" AppDeviceId="Lun11M3" BaseAddress="134250496" BootId="133"
	/// DeviceId="134" BootVersion="3" ParAppBoot="1"&gt;...&lt;/Firmware&gt;.
	/// </summary>
	public class FirmwareProxy : IDeviceBody
	{
		private byte[] _image;

		public string AppVersion { get; private set; }

		public DeviceType AppDeviceId { get; private set; }

		public DeviceType RealAppId => 0;

		public DeviceType RealBootId => 0;

		public int AppConfigurator => 0;

		public DeviceHeader BootParameters { get; private set; }

		public int BaseAddress { get; private set; }

		/// <summary>
		/// The file's attributes by name.
		/// </summary>
		public Dictionary<string, string> InformalDataDictionary { get; private set; }

		/// <summary>
		/// Reads the named file of the DevicesLfu assets. False when its content is not a firmware
		/// file; OpenFirmwareFileException when it can't be opened.
		/// </summary>
		public bool LoadFromFile(string fileName)
		{
			Stream stream;
			try
			{
				stream = Application.Context.Assets.Open($"{MainConstants.LFU_FOLDER}/{fileName}");
			}
			catch (Exception e)
			{
				throw new OpenFirmwareFileException(fileName, e);
			}

			try
			{
				var file = new XmlDocument { XmlResolver = null };
				using (stream)
					file.Load(stream);
				var root = file.DocumentElement;
				InformalDataDictionary = root.Attributes.Cast<XmlAttribute>().ToDictionary(a => a.Name, a => a.Value);
				AppVersion = ushort.Parse(root.GetAttribute("AppVersion")).ToString();
				AppDeviceId = ParseId(root.GetAttribute("AppDeviceId"));
				BaseAddress = int.Parse(root.GetAttribute("BaseAddress"));
				BootParameters = new DeviceHeader
				{
					BootId = (int)ParseId(root.GetAttribute("BootId")),
					DeviceId = (int)ParseId(root.GetAttribute("DeviceId")),
					BootVersion = int.Parse(root.GetAttribute("BootVersion")),
					ParAppBoot = int.Parse(root.GetAttribute("ParAppBoot"))
				};
				_image = Convert.FromBase64String(root.InnerText.Trim());
				return _image.Length > 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static DeviceType ParseId(string id) => (DeviceType)Enum.Parse(typeof(DeviceType), id);

		public byte[] ToBuffer() => _image;

		public void FromBuffer(byte[] buffer) => _image = buffer;
	}
}
