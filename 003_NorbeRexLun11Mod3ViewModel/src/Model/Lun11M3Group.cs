using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// One group: its type (GroupsType), delays, passwords, keys, phones and arming schedule.
	/// </summary>
	public class Lun11M3Group
	{
		public const int KeyCount = 16;
		public const int PhoneCount = 4;
		public const int DayCount = 7;

		public byte GroupType;
		/// <summary>
		/// One bit per panel zone, 32 zones a word.
		/// </summary>
		public uint[] ZonesMask = new uint[6];
		/// <summary>
		/// Seconds, 0-300.
		/// </summary>
		public ushort EntryDelay = 30;
		public ushort ExitDelay = 30;
		[MaxLength(4)]
		public string AdminPassword = string.Empty;
		[MaxLength(4)]
		public string FirePassword = string.Empty;
		/// <summary>
		/// Bit 0 disarming from the CCP allowed, bit 1 common arming, bit 2 key copy protection,
		/// bit 3 key fob panic button.
		/// </summary>
		public byte Flags;
		/// <summary>
		/// One bit per group that is a master of this one.
		/// </summary>
		public ushort MasterGroups;
		public Lun11M3Key[] Keys = Lun11M3Configuration.New<Lun11M3Key>(KeyCount);
		[MaxLength(15)]
		public string[] Phones = { string.Empty, string.Empty, string.Empty, string.Empty };
		/// <summary>
		/// The arming schedule, Monday first.
		/// </summary>
		public Lun11M3Stage[] Stages = Lun11M3Configuration.New<Lun11M3Stage>(DayCount);
	}
}
