using System.IO;
using System.Xml.Serialization;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// The configuration the view models edit, with the copy of it that a page compares its
    /// values against.
    /// </summary>
    public abstract class BaseLun29C4GConfigurationProxy
    {
        private BaseLun29C4GConfigurationProxy _original;

        /// <summary>
        /// Takes the copy that the Additional page's Original values read.
        /// </summary>
        public void CloneAdditional()
        {
            var serializer = new XmlSerializer(GetType());
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                stream.Position = 0;
                _original = (BaseLun29C4GConfigurationProxy)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// The copy CloneAdditional took, or null before it ran.
        /// </summary>
        public BaseLun29C4GConfigurationProxy GetOriginalLunConfigurationProxy()
        {
            return _original;
        }
    }
}
