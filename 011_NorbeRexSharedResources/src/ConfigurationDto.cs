/*
 * Holds a block of configuration bytes together with the device address it starts at and the kind
 * of configuration it is.
 */
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.SharedResources
{
    public class ConfigurationDto : IConfigurationDto
    {
        public int BaseAddress { get; private set; }

        public byte[] Buffer { get; set; }

        /// <summary>
        /// Follows Buffer, so it changes when Buffer is replaced and throws while Buffer is null.
        /// </summary>
        public int Length
        {
            get
            {
                return Buffer.Length;
            }
        }

        public NorbeRex.SharedResources.Enums.TypeConfigEnum TypeConfig
        {
            get;
            set;
        }

        public ConfigurationDto(byte[] buffer, int baseAddress, TypeConfigEnum typeConfig)
        {
            Buffer = buffer;
            BaseAddress = baseAddress;
            this.TypeConfig = typeConfig;
        }
    }
}
