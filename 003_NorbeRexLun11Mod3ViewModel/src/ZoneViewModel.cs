using System;
using System.Collections.Generic;
using System.Globalization;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// A wired zone (own, extender, keyboard or Lind zone). A type without bypass clears the bypass,
	/// a fire type clears silent.
	/// </summary>
	public class ZoneViewModel : DecoratorViewModelBase
	{
		public ZoneViewModel(Lun11M3Zone zone, int number, int keyboardNumber = 0)
			: base(zone)
		{
			Number = number;
			KeyboardNumber = keyboardNumber;
		}

		protected Lun11M3Zone Zone
		{
			get { return (Lun11M3Zone)_model; }
		}

		/// <summary>
		/// The panel zone number.
		/// </summary>
		public int Number { get; }

		/// <summary>
		/// The keyboard a keyboard zone belongs to.
		/// </summary>
		public int KeyboardNumber { get; }

		public virtual List<string> Types
		{
			get { return Lun11M3Lists.ZoneTypes; }
		}

		public string Type
		{
			get { return Lun11Lists.Name(Types, Zone.Type); }
			set
			{
				Zone.Type = Lun11Lists.Code(Types, value, Zone.Type);
				if (!IsArmReadyBypass)
					ArmReadyBypass = false;
				if (Zone.Type == Lun11M3Lists.ZoneFire || Zone.Type == Lun11M3Lists.ZoneFireSecondAlarm)
					Silent = false;
			}
		}

		public List<string> Lines
		{
			get { return Lun11M3Lists.LineTypes; }
		}

		public string Line
		{
			get { return Lun11Lists.Name(Lines, Zone.Line); }
			set { Zone.Line = Lun11Lists.Code(Lines, value, Zone.Line); }
		}

		public bool Silent
		{
			get { return Lun11Lists.Bit(Zone.Flags, 0); }
			set { Zone.Flags = Lun11Lists.SetBit(Zone.Flags, 0, value); }
		}

		public bool ArmReadyBypass
		{
			get { return Lun11Lists.Bit(Zone.Flags, 1); }
			set { Zone.Flags = Lun11Lists.SetBit(Zone.Flags, 1, value); }
		}

		/// <summary>
		/// Only entry/exit and instant zones may be bypassed when arming.
		/// </summary>
		public bool IsArmReadyBypass
		{
			get { return Zone.Type == Lun11M3Lists.ZoneEntryExit || Zone.Type == Lun11M3Lists.ZoneInstant; }
		}

		public bool QuickZoneDisable
		{
			get { return Lun11Lists.Bit(Zone.Flags, 2); }
			set { Zone.Flags = Lun11Lists.SetBit(Zone.Flags, 2, value); }
		}

		public bool DoorBell
		{
			get { return Lun11Lists.Bit(Zone.Flags, 3); }
			set { Zone.Flags = Lun11Lists.SetBit(Zone.Flags, 3, value); }
		}

		/// <summary>
		/// One-based group number.
		/// </summary>
		public byte Group
		{
			get { return (byte)(Zone.Group + 1); }
			set { Zone.Group = (byte)(value - 1); }
		}

		/// <summary>
		/// Push time of a Grif zone as hh:mm:ss; text that is no time leaves it.
		/// </summary>
		public string TimeToPush
		{
			get { return TimeSpan.FromSeconds(Zone.TimeToPush).ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture); }
			set
			{
				TimeSpan time;
				if (TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out time))
					Zone.TimeToPush = (ushort)Math.Min(time.TotalSeconds, ushort.MaxValue);
			}
		}

		public bool GrifZone
		{
			get { return Zone.Type == Lun11M3Lists.ZoneGrif; }
		}

		/// <summary>
		/// Seconds, 1-300.
		/// </summary>
		public ushort TimeToBeep
		{
			get { return Zone.TimeToBeep; }
			set { Zone.TimeToBeep = value; }
		}

		public string TextSms
		{
			get { return Zone.TextSms; }
			set { Zone.TextSms = value; }
		}
	}
}
