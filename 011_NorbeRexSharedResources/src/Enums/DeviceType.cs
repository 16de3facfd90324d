namespace NorbeRex.SharedResources.Enums
{
    /// <summary>
    /// Model identifiers reported by the device. A CleanBoot code is the model read in boot state,
    /// and it is usually one below its application code.
    /// </summary>
    public enum DeviceType
    {
        LunFirst = 0,
        LunSecond = 1,
        Lun9P = 0x35,
        Lun9PFourCables = 0x38,
        Lun9C = 0x3E,
        Alet = 0x44,
        Lun9PTwoCables = 0x4c,
        Lun11CleanBoot = 0x4f,
        Lun11 = 0x50,
        Lun11HCleanBoot = 0x64,
        Lun11H = 0x65,
        Lun11ECleanBoot = 0x66,
        Lun11E = 0x67,
        Lun15CleanBoot = 0x69,
        Lun15 = 0x6a,
        Lun11MCleanBoot = 0x6b,
        Lun11M = 0x6c,
        Lind11MCleanBoot = 0x6d,
        Lind11M = 0x6f,
        Tk17CleanBoot = 0x70,
        Tk17 = 0x71,
        LanCom14CleanBoot = 0x72,
        LanCom14 = 0x73,
        Lind11LEDCleanBoot = 0x75,
        Lind11LED = 0x76,
        Lun19 = 0x78,
        LanComCleanBoot = 0x7a,
        LanCom = 0x7b,
        Lun21CleanBoot = 0x7f,
        Lun21 = 0x80,
        Lun9cM2CleanBoot = 0x81,
        /// <summary>
        /// 130 equals 0x82 and keeps the pairing with 0x81.
        /// </summary>
        Lun9cM2 = 130,
        Lun23CleanBoot = 0x83,
        Lun23 = 0x84,
        Lun11M3CleanBoot = 0x85,
        Lun11M3 = 0x86,
        Lun11M4CleanBoot = 0x88,
        Lun11M4 = 0x89,
        Lun25CleanBoot = 0x8c,
        Lun25 = 0x8d,
        OrlanM15CleanBoot = 0x8f,
        OrlanM15 = 0x90,
        /// <summary>
        /// Lind120CleanBoot 0x8E is lower than OrlanM15CleanBoot, so the codes are not in ascending
        /// order here.
        /// </summary>
        Lind120CleanBoot = 0x8E,
        Lind120 = 0x91,
        Lun11M5CleanBoot = 0x94,
        Lun11M5 = 0x95,
        Lun11M6CleanBoot = 0x96,
        Lun11M6 = 0x97,
        Lind9M3CleanBoot = 0x98,
        Lind9M3 = 0x99,
        Lind25CleanBoot = 0x9A,
        Lind25 = 0x9b,
        /// <summary>
        /// LunTKCleanBoot 0xa7 is above LunTK 0x9c, so the one-below rule does not hold for every
        /// pair.
        /// </summary>
        LunTKCleanBoot = 0xa7,
        LunTK = 0x9c,
        Lind27CleanBoot = 0x9D,
        Lind27 = 0x9E,
        Lun27CCleanBoot = 0x9F,
        Lun27C = 0xA0,
        Lind29CleanBoot = 0xA1,
        Lind29 = 0xA2,
        Lun31CleanBoot = 0xA3,
        Lun31 = 0xA4,
        Lun25M2CleanBoot = 0xA5,
        Lun25M2 = 0xA6,
        Mon485CleanBoot = 0xA8,
        Mon485 = 0xA9,
        Lun29CCleanBoot = 0xAA,
        Lun29C = 0xAB,
        Lind9M4CleanBoot = 0xAE,
        Lind9M4 = 0xAF,
        Lun11M8CleanBoot = 0xB2,
        Lun11M8 = 0xB3
    }
}
