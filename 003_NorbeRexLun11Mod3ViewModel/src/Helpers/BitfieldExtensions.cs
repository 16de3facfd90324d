namespace NorbeRex.Lun11Mod3.Helpers
{
	/// <summary>
	/// Bit fields of a byte, given by their first and last bit (inclusive).
	/// </summary>
	public static class BitfieldExtensions
	{
		/// <summary>
		/// Bits first..last of value; getBitfield(0x7E, 1, 6) is 0x3F.
		/// </summary>
		public static uint getBitfield(this byte value, int first, int last)
		{
			return ((uint)value >> first) & Mask(first, last);
		}

		/// <summary>
		/// value with bits first..last replaced by field; bits of field past the width are dropped.
		/// </summary>
		public static uint setBitfield(this byte value, int first, int last, uint field)
		{
			uint mask = Mask(first, last) << first;
			return ((uint)value & ~mask) | ((field << first) & mask);
		}

		static uint Mask(int first, int last)
		{
			return (1u << (last - first + 1)) - 1;
		}
	}
}
