/*
 * Internal constants: TCP and UDP protocol names, a debounce value, two base addresses,
 * Min/Middle/High threshold triples for each line wiring kind, and a marker for an empty key.
 */
namespace NorbeRex.Lun29C_4G.Model.Consts
{
    internal static class Lun29C4GConsts
    {
        public const string TcpProtocol = "TCP";
        public const string UdpProtocol = "UDP";
        public const ushort Debounce = 350;

        public const int MainBaseAddress = 134680576;
        public const int AdditionalBaseAddress = 134713344;

        /// <summary>
        /// Each triple rises from Min to Middle to High; the three end-of-line triples share the
        /// same values, and the plain triple spans a wider range.
        /// </summary>
        public const int MinNo = 0x0;
        public const int MiddleNo = 0xE74;
        public const int HighNo = 0xFCB6;
        public const int MinEolNo = 0x0;
        public const int MiddleEolNo = 0x708;
        public const int HighEolNo = 0x898;
        public const int MinEolNc = 0x0;
        public const int MiddleEolNc = 0x708;
        public const int HighEolNc = 0x898;
        public const int MinEolNoNc = 0x0;
        public const int MiddleEolNoNc = 0x708;
        public const int HighEolNcNo = 0x898;
        /// <summary>
        /// All 32 bits set, which is uint.MaxValue.
        /// </summary>
        public const uint EmptyKeyValue = 0xFFFFFFFF;
    }
}
