/*
 * Default configuration asset names per device model. They are plain static fields rather than
 * const or readonly, so any code can reassign them, and the empty constructor adds nothing because
 * every member is static.
 */
namespace Configurator.AndroidMobile.Constants
{
    class FileNameConst
    {
        public FileNameConst()
        {
        }
        public static string LUN_11M3_XLF = "Lun11M3Default.xlf";
        public static string LUN_11M5_XLF = "Lun11M5Default.xlf";
        public static string LUN_11M8_XLF = "Lun11M8Default.xlf";
        public static string LUN_25_XLF = "Lun25Default.xlf";
        public static string LUN_25M2_XLF = "Lun25M2Default.xlf";
        public static string LUN_27C_XLF = "Lun27CDefault.xlf";
        public static string LUN_29C_XLF = "Lun29CDefault.xlf";
        public static string LUN_29C4G_XLF = "Lun29C-4GDefault.xlf";
        public static string LUN_TK_XLF = "LunTKDefault.xlf";

    }
}
