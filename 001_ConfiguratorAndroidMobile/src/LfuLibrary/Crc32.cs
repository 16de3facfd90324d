namespace Configurator.AndroidMobile.LfuLibrary
{
	/// <summary>
	/// CRC-32 (IEEE 802.3: reflected polynomial 0xEDB88320, start and final XOR 0xFFFFFFFF), by table.
	/// </summary>
	public class Crc32
	{
		private static readonly uint[] Table = MakeTable();

		private static uint[] MakeTable()
		{
			var table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				var c = n;
				for (var k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		/// <summary>
		/// The CRC of count bytes of data from offset.
		/// </summary>
		public uint fast_crc32(byte[] data, int offset, int count)
		{
			var crc = 0xFFFFFFFF;
			for (var i = offset; i < offset + count; i++)
				crc = Table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFF;
		}
	}
}
