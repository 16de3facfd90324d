/*
 * Links configuration file names to a display name and to the group of device types each file
 * serves, and answers lookups in any direction between them. Every lookup scans the table in
 * declaration order, takes the first match and returns null when nothing matches. Entry order
 * therefore decides which file wins when a device type or display name belongs to several entries.
 */
using Configurator.AndroidMobile.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using NorbeRex.SharedResources.Enums;

namespace Configurator.AndroidMobile.Dictionary
{
    /// <summary>
    /// Holds one table row: a file name, its display name and the device types that file covers.
    /// </summary>
    internal class FileName
    {
        private readonly string _fileName;
        private readonly string _name;
        private readonly List<DeviceType> _deviceType;

        public string GetFileName => _fileName;

        public string GetName => _name;

        public List<DeviceType> GetDeviceType => _deviceType;

        public FileName(string fileName, string name, List<DeviceType> deviceType)
        {
            _fileName = fileName;
            _name = name;
            _deviceType = deviceType;
        }
    }

    internal static class DefaultFileConfigToName
    {
        /// <summary>
        /// Some device groups and display names repeat across entries: the Lun 11 mod3/mod4 group
        /// appears under both Lun11m3Default.xlf and FileNameConst.LUN_11M3_XLF, in that order,
        /// while for mod5/mod6 the constant-named file comes first.
        /// </summary>
        private static readonly List<FileName> _fileNameDict = new List<FileName>
        {
            new FileName("Lun11m3Default.xlf", "Lun 11 mod3/mod4", new List<DeviceType>
            {
                DeviceType.Lun11M3_I,
                DeviceType.Lun11M4_I,
                DeviceType.Lun11M3_A,
                DeviceType.Lun11M4_A,
            }),
            new FileName(FileNameConst.LUN_11M3_XLF, "Lun 11 mod3/mod4", new List<DeviceType>
            {
                DeviceType.Lun11M3_I,
                DeviceType.Lun11M4_I,
                DeviceType.Lun11M3_A,
                DeviceType.Lun11M4_A,
            }),
            new FileName(FileNameConst.LUN_11M5_XLF, "Lun 11 mod5/mod6", new List<DeviceType>
            {
                 DeviceType.Lun11M5_A,
                 DeviceType.Lun11M6_A,
                 DeviceType.Lun11M5_I,
                 DeviceType.Lun11M6_I,

            }),
            new FileName("Lun11m5Default.xlf", "Lun 11 mod5/mod6", new List<DeviceType>
            {
                 DeviceType.Lun11M5_A,
                 DeviceType.Lun11M6_A,
                 DeviceType.Lun11M5_I,
                 DeviceType.Lun11M6_I,

            }),
            new FileName("Lun11M8Default.xlf", "Lun 11 mod8", new List<DeviceType>
            {
                DeviceType.Lun11M8_A,
                DeviceType.Lun11M8_I
            }),
            new FileName(FileNameConst.LUN_27C_XLF, "Lun 27C", new List<DeviceType>
            {
                DeviceType.Lun27C_A,
                DeviceType.Lun27C_I
            }),
            new FileName(FileNameConst.LUN_25_XLF, "Lun 25", new List<DeviceType>
            {
                DeviceType.Lun25_A,
                DeviceType.Lun25_I
            }),
            new FileName(FileNameConst.LUN_25M2_XLF, "Lun 25 mod2", new List<DeviceType>
            {
                DeviceType.Lun25M2_I,
                DeviceType.Lun25M2_A,
                DeviceType.Lun25M2_U_A
            }),
            new FileName(FileNameConst.LUN_29C_XLF, "Lun 29C", new List<DeviceType>
            {
                DeviceType.Lun29C_I,
                DeviceType.Lun29C_A,
                DeviceType.Lun29C_UC200_A
            }),
            new FileName(FileNameConst.LUN_29C4G_XLF, "Lun 29C-4G", new List<DeviceType>
            {
                DeviceType.Lun29C_A_4G,
                DeviceType.Lun29C_I_4G
            }),
            new FileName(FileNameConst.LUN_TK_XLF, "Lun TK", new List<DeviceType>
            {
                DeviceType.LunTK_A,
                DeviceType.LunTK_I
            })
        };

        /// <summary>
        /// Returns the whole group the type belongs to, including the type itself; for Lun11M8_I
        /// this is the two-element mod8 list. The caller receives the table's own list, so
        /// modifying it changes later lookups.
        /// </summary>
        public static List<DeviceType> GetCompatibleDeviceTypeList(DeviceType deviceType)
        {
            var fileNames = _fileNameDict.FirstOrDefault(a => a.GetDeviceType.Contains(deviceType));
            return fileNames?.GetDeviceType;
        }

        /// <summary>
        /// File names are compared with string ==, which is ordinal and case-sensitive, so a name
        /// differing only in letter case returns null.
        /// </summary>
        public static List<DeviceType> GetDeviceTypeByFileName(string fileName)
        {
            var fileNames = _fileNameDict.FirstOrDefault(a => a.GetFileName == fileName);
            return fileNames?.GetDeviceType;

        }

        public static string GetNameByFileName(string fileName)
        {
            var fileNames = _fileNameDict.FirstOrDefault(a => a.GetFileName == fileName);
            return fileNames?.GetName;
        }

        /// <summary>
        /// Because Lun11m3Default.xlf precedes the constant entry with the same display name, "Lun
        /// 11 mod3/mod4" resolves to Lun11m3Default.xlf, whereas "Lun 11 mod5/mod6" resolves to the
        /// LUN_11M5_XLF constant.
        /// </summary>
        public static string GetFileNameByName(string name)
        {
            var fileNames = _fileNameDict.FirstOrDefault(a => a.GetName == name);
            return fileNames?.GetFileName;
        }

        /// <summary>
        /// Same first-match rule: Lun11M4_A gives Lun11m3Default.xlf, Lun27C_I gives
        /// FileNameConst.LUN_27C_XLF, and a type in no group, such as Lun31PL, gives null.
        /// </summary>
        public static string GetFileNameByDeviceType(DeviceType deviceType)
        {
            var fileNames = _fileNameDict.FirstOrDefault(a => a.GetDeviceType.Contains(deviceType));
            return fileNames?.GetFileName;
        }
    }
}
