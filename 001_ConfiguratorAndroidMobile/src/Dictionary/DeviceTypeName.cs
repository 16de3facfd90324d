using System.Collections.Generic;
using System.Linq;
using NorbeRex.SharedResources.Enums;

namespace Configurator.AndroidMobile.Dictionary
{
    /// <summary>
    /// Holds one row: a device type, its display name and its mask string.
    /// </summary>
    class TypeName
    {
        private readonly string _deviceName;
        private readonly DeviceType _deviceType;
        private readonly string _deviceLfuMask;

        public string GetDeviceName => _deviceName;
        public DeviceType GetDeviceType => _deviceType;
        public string GetDeviceLfuMask => _deviceLfuMask;

        public TypeName(DeviceType deviceType, string deviceName, string lfuMask)
        {
            _deviceType = deviceType;
            _deviceName = deviceName;
            _deviceLfuMask = lfuMask;
        }
    }


    static class DeviceTypeName
    {
        /// <summary>
        /// Lookups scan in declaration order; each device type appears in only one row, so the
        /// first match is the only one.
        /// </summary>
        private static readonly List<TypeName> _deviceTypeNameDict = new List<TypeName>
        {
            new TypeName(DeviceType.Lun11M3_I, "Lun 11 mod3","Lun11M3"),
            new TypeName(DeviceType.Lun11M3_A, "Lun 11 mod3","Lun11M3"),
            new TypeName(DeviceType.Lun11M4_I, "Lun 11 mod4","Lun11M4"),
            new TypeName(DeviceType.Lun11M4_A, "Lun 11 mod4","Lun11M4"),
            new TypeName(DeviceType.Lun11M5_A, "Lun 11 mod5","Lun11M5"),
            new TypeName(DeviceType.Lun11M5_I, "Lun 11 mod5","Lun11M5"),
            new TypeName(DeviceType.Lun11M6_A, "Lun 11 mod6","Lun11M6"),
            new TypeName(DeviceType.Lun11M6_I, "Lun 11 mod6","Lun11M6"),
            new TypeName(DeviceType.Lun11M8_A, "Lun 11 mod8","Lun11M8"),
            new TypeName(DeviceType.Lun11M8_I, "Lun 11 mod8","Lun11M8"),

            new TypeName(DeviceType.Lun25_A, "Lun 25","Lun25"),
            new TypeName(DeviceType.Lun25_I, "Lun 25","Lun25"),

            new TypeName(DeviceType.Lun25M2_I, "Lun 25 mod2","Lun25M2"),
            new TypeName(DeviceType.Lun25M2_U_I, "Lun 25 mod2","Lun25M2-UC200"),
            new TypeName(DeviceType.Lun25M2_A, "Lun 25 mod2","Lun25M2"),
            new TypeName(DeviceType.Lun25M2_U_A, "Lun 25 mod2","Lun25M2-UC200"),

            new TypeName(DeviceType.Lun27C_A, "Lun 27C","Lun27C"),
            new TypeName(DeviceType.Lun27C_I, "Lun 27C","Lun27C"),
            
            new TypeName(DeviceType.Lun29C_I, "Lun 29C","Lun29C"),
            new TypeName(DeviceType.Lun29C_UC200_I, "Lun 29C","Lun29C-UC200"),
            new TypeName(DeviceType.Lun29C_A, "Lun 29C","Lun29C"),
            new TypeName(DeviceType.Lun29C_UC200_A, "Lun 29C","Lun29C-UC200"),

            new TypeName(DeviceType.Lun29C_A_4G, "Lun 29C-4G","Lun29C-4G"),
            new TypeName(DeviceType.Lun29C_I_4G, "Lun 29C-4G","Lun29C-4G"),

            new TypeName(DeviceType.LunTK_A , "Lun TK","LunTK"),
            new TypeName(DeviceType.LunTK_I , "Lun TK","LunTK")
        };

        /// <summary>
        /// Returns null for a type with no row; Lun31PL, for example, is absent.
        /// </summary>
        public static string GetDeviceNameByType(DeviceType deviceType)
        {
            var name = _deviceTypeNameDict.FirstOrDefault(a => a.GetDeviceType == deviceType);
            return name?.GetDeviceName;
        }

        /// <summary>
        /// Returns the mask strings, not the display names, in table order and with repeats:
        /// "Lun11M3" appears twice, once for each variant. All 26 rows have non-empty masks, so the
        /// filter currently drops none.
        /// </summary>
        public static List<string> GetDevicetNameList()
        {
            return _deviceTypeNameDict.Where(d => !string.IsNullOrEmpty(d.GetDeviceLfuMask)).Select(d => d.GetDeviceLfuMask).ToList();
        }
    }
}
