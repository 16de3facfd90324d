using System.IO;
using System.Xml.Serialization;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The Lun 11 mod3 configuration and key list with their snapshot. The snapshot is a deep copy
	/// (made through the XML form); until one is taken it is a copy of the state at the first call.
	/// </summary>
	public class Lun11M3ConfigurationProxy : BaseLun11M3ConfigurationProxy
	{
		private Lun11M3ConfigurationProxy _original;

		public Lun11M3Configuration Configuration;
		public Lun11M3AdditionalConfiguration AdditionalConfiguration;

		public Lun11M3ConfigurationProxy()
			: this(new Lun11M3Configuration(), new Lun11M3AdditionalConfiguration())
		{
		}

		public Lun11M3ConfigurationProxy(Lun11M3Configuration configuration, Lun11M3AdditionalConfiguration additionalConfiguration)
		{
			Configuration = configuration;
			AdditionalConfiguration = additionalConfiguration;
		}

		private Lun11M3ConfigurationProxy Original
		{
			get { return _original ?? (_original = new Lun11M3ConfigurationProxy(Clone(Configuration), Clone(AdditionalConfiguration))); }
		}

		public override BaseLun11M3ConfigurationProxy GetOriginalLunConfigurationProxy()
		{
			return Original;
		}

		public override void CloneWireless()
		{
			Original.Configuration = Clone(Configuration);
		}

		public override void CloneKeysPasswords()
		{
			Original.AdditionalConfiguration = Clone(AdditionalConfiguration);
		}

		private static T Clone<T>(T value)
		{
			var serializer = new XmlSerializer(typeof(T));
			using (var stream = new MemoryStream())
			{
				serializer.Serialize(stream, value);
				stream.Position = 0;
				return (T)serializer.Deserialize(stream);
			}
		}
	}
}
