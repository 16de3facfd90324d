/*
 * Checks byte-level helpers from the shared resources library: packing structs to and from byte
 * arrays, converting codes and IP addresses, and how DeviceType names and aliases compare. The
 * tests are plain and use no device or page.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Extensions;
using Xunit;

namespace Configurator.Tests
{
    public class SharedResourcesTests
    {
        /// <summary>
        /// Pack = 1 with two ushorts and a uint gives an 8-byte struct with no padding, which is
        /// the length the inverse test checks.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Header
        {
            public ushort Id;
            public ushort Version;
            public uint Size;
        }

        [Fact]
        public void ByteArrayToStruct_PadsShortInputWithOnesAndTruncatesLongInput()
        {
            object header = new Header();
            // Bytes 0x86 and 0x00 give Id 0x0086, low byte first. Version gets 0x05 as its low
            // byte and 0xFF padding as its high byte, making 0xFF05. Size is four padding bytes,
            // uint.MaxValue.
            new byte[] { 0x86, 0x00, 0x05 }.ByteArrayToStruct(ref header);
            var padded = (Header)header;
            Assert.Equal(0x86, padded.Id);
            Assert.Equal(0xFF05, padded.Version);
            Assert.Equal(uint.MaxValue, padded.Size);

            header = new Header();
            // Ten bytes are given: the first eight yield 1, 2 and 3, and the trailing 9, 9 are
            // dropped.
            new byte[] { 1, 0, 2, 0, 3, 0, 0, 0, 9, 9 }.ByteArrayToStruct(ref header);
            var cut = (Header)header;
            Assert.Equal((1, 2, 3u), (cut.Id, cut.Version, cut.Size));
        }

        [Fact]
        public void StructToByteArray_IsTheInverseOfByteArrayToStruct()
        {
            // Size 0x1234 must survive the packing and unpacking.
            var bytes = new Header { Id = 0xA6, Version = 7, Size = 0x1234 }.StructToByteArray();
            Assert.Equal(8, bytes.Length);
            object back = new Header();
            bytes.ByteArrayToStruct(ref back);
            Assert.Equal(0x1234u, ((Header)back).Size);
        }

        [Fact]
        public void PanelCodesAndAddresses_AreStoredAsThePanelReadsThem()
        {
            // A short code is padded with 0xFF, which reads back as no digit.
            Assert.Equal(0xFFFF3231u, "12".StrToUInt32New());
            // A full four-digit code round-trips through ToNumString.
            Assert.Equal("1234", "1234".StrToUInt32New().ToNumString());
            // An unset address (all zeros or all ones) shows as an empty field.
            Assert.Equal("192.0.2.7", new byte[] { 192, 0, 2, 7 }.GetIPStringNew());
            Assert.Equal(string.Empty, new byte[] { 255, 255, 255, 255 }.GetIPStringNew());
            Assert.Equal(string.Empty, new byte[] { 0, 0, 0, 0 }.GetIPStringNew());
        }

        [Fact]
        public void PanelCodes_ReadAsTheNamesThatTheFirmwareCheckLooksFor()
        {
            // The firmware check finds a panel's files by the name of its code and tells a device in
            // boot state by "CleanBoot" in that name.
            foreach (var name in Enum.GetNames(typeof(DeviceType)).Where(n => n.EndsWith("CleanBoot")))
                Assert.Equal(name, Enum.Parse(typeof(DeviceType), name).ToString());
            // The aliases checked below share these values, so the joined string pins which name
            // ToString prints for each code.
            var codes = new[] { DeviceType.Lun11M3, DeviceType.Lun11M4, DeviceType.Lun11M5, DeviceType.Lun11M6, DeviceType.Lun11M8,
                DeviceType.Lun25, DeviceType.Lun25M2, DeviceType.Lun27C, DeviceType.Lun29C, DeviceType.Lun29C_4G, DeviceType.LunTK,
                DeviceType.Lun29C_UC200, DeviceType.Lun25m2_UC200 };
            Assert.Equal("Lun11M3 Lun11M4 Lun11M5 Lun11M6 Lun11M8 Lun25 Lun25M2 Lun27C Lun29C Lun29C_4G LunTK Lun29C_UC200 Lun25m2_UC200",
                string.Join(" ", codes));
        }

        [Fact]
        public void DeviceNames_ThatTheAppCompares_ShareOneCode()
        {
            // Page table key, default-file entry, serializer check and the panel's own report.
            Assert.All(new[] { DeviceType.LUN_11_MOD3, DeviceType.Lun11M3_A, DeviceType.Lun11m3 }, d => Assert.Equal(DeviceType.Lun11M3, d));
            Assert.All(new[] { DeviceType.PRO_2G, DeviceType.Lun27C_A, DeviceType.Lun25C }, d => Assert.Equal(DeviceType.Lun27C, d));
            Assert.All(new[] { DeviceType.LUN_25_MOD2, DeviceType.Lun25M2_A, DeviceType.Lun25RsModM2 }, d => Assert.Equal(DeviceType.Lun25M2, d));
            Assert.All(new[] { DeviceType.Lun29C_A_4G, DeviceType.Lun29C4g }, d => Assert.Equal(DeviceType.Lun29C_4G, d));
            // The _A and _I variants of Lun11M3 remain distinct codes.
            Assert.NotEqual(DeviceType.Lun11M3_A, DeviceType.Lun11M3_I);
        }
    }
}
