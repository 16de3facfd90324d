/*
 * Shared numeric settings: per-device compatibility numbers, a base address, a server test
 * interval, a client count, a buffer size, and identifier and header lengths. Lun25Consts adds one
 * sentinel key value.
 */
namespace Configurator.AndroidMobile.Constants
{
    public static class ConfigConstants
    {
        /// <summary>
        /// Evaluates to 0x08002800 at compile time.
        /// </summary>
        public const int BaseApplicationAddress = 0x08000000 + 0x00002800;
        public const ushort Lun11MCapatibility = 5;
        public const ushort Lun11m5Capatibility = 6;
        public const ushort Lun11M4Capatibility = 5;
        public const ushort Lun11M6Capatibility = 6;
        public const ushort Lun11m9Capatibility = 6;
        public const ushort Lun21Capatibility = 0;
        public const ushort Lun11Сapatibility = 2;
        public const ushort Lun19Capatibility = 3;
        public const ushort Lun11M3Capatibility = 5;
        public const ushort Lun11M5Capatibility = 6;
        public const ushort Lun11m8Capatibility = 6;
        public const ushort Lun23Capatibility = 2;
        public const ushort Lun25Capatibility = 1;
        public const ushort Lun25M2Capatibility = 1;
        public const ushort Lun25M2_4GCapatibility = 1;
        public const ushort Lun27CCapatibility = 5;
        public const ushort Lun29CCapatibility = 1;
        public const ushort Lun29C4GCapatibility = 1;
        public const ushort LunTKCapatibility = 1;

        public const double TRAST_PERIOD_TEST_SERVER_INTERVAL = 10000;
        public const int TCPCountClient = 100;

        /// <summary>
        /// 0x0400 × 16 = 16384.
        /// </summary>
        public const int MAX_BUFFER = 0x0400 * 16;

        public const int PcnCpIdLength = 4;
        public const int WebCpIdLength = 15;
        public const int PackageHeaderLength = 4;
    }

    static class Lun25Consts
    {
        /// <summary>
        /// Every bit set, which is uint.MaxValue (4294967295).
        /// </summary>
        public const uint EmptyKeyValue = 0xFFFFFFFF;
    }
}
