/*
 * Associates each listed device type with an integer capability value and answers lookups through
 * a try-style method that reports whether the type is known.
 */
using System.Collections.Generic;
using NorbeRex.SharedResources.Enums;

namespace Configurator.AndroidMobile.Dictionary
{
    public class ConfigCapatibility
    {
        /// <summary>
        /// Types absent from this table, such as Lun27C_I or Lun29C_A, have no entry, so looking
        /// them up fails.
        /// </summary>
        private readonly Dictionary<DeviceType, int> DeviceConfigCapatibility = new Dictionary<DeviceType, int>()
        { 
            {DeviceType.Lun11M3_A, 2 },
            {DeviceType.Lun11M3_I, 2 },
            {DeviceType.Lun11M4_A, 5 },
            {DeviceType.Lun11M4_I, 5 },
            {DeviceType.Lun11M6_A, 5 },
            {DeviceType.Lun11M6_I, 5 },
            {DeviceType.Lun11M5_A, 6 },
            {DeviceType.Lun11M5_I, 6 },
            {DeviceType.Lun11M8_A, 6 },
            {DeviceType.Lun11M8_I, 6 },
            {DeviceType.Lun25M2_A, 1 },
            {DeviceType.Lun25_A, 1 },
            {DeviceType.Lun25M2_I , 1 },
            {DeviceType.Lun25_I, 1 },
            {DeviceType.Lun27C_A, 5 },
            {DeviceType.Lun29C_I, 1 },
            {DeviceType.Lun29C_I_4G , 1 },
            {DeviceType.LunTK_A , 1 },
            {DeviceType.Lun31PL, 3 }
        };

        /// <summary>
        /// Returns true with the stored value when the type is present; for example Lun11M5_A
        /// yields true and 6.
        /// </summary>
        public bool GetCapatibility(DeviceType deviceType, out int capatibility)
        {
            if (DeviceConfigCapatibility.TryGetValue(deviceType, out int result))
            {
                capatibility = result;
                return true;
            }

            // On a miss the out value is set to -1, because C# requires an out parameter to be
            // assigned on every return path.
            capatibility = -1;
            return false;
        }
    }
}
