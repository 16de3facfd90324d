/*
 * Sizes and offsets for configuration blocks, CRC, journals and key configuration, kept as
 * reassignable static ints.
 */
namespace Configurator.AndroidMobile.Constants
{
    class ResourceConst
    {
        public ResourceConst()
        {
        }
        public static int ConfigDataBlockSize = 512;
        public static int CrcLength = 4;
        /// <summary>
        /// 1573632 equals 1536 × 1024.
        /// </summary>
        public static int JournalSize = 1573632;
        public static int KeysConfigurationSize = 256;
        public static int Lun11M3JournalSize = 131072;
        public static int Lun21JournalSize = 524288;
        
        public static int Lun15KeysConfigurationSize = 96;
        public static int Lun15StartAdresKeysConfig = 1904;
    }
}
