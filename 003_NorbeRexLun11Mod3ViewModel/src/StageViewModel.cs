using System;
using System.Globalization;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// One day of a group's arming schedule. The ...Disable flags turn arming, arming at home and
	/// disarming by schedule off for the day; a time can be set while its schedule is on.
	/// </summary>
	public class StageViewModel : ViewModelBase
	{
		private readonly Lun11M3Stage _stage;

		/// <summary>
		/// day: 0 is Monday.
		/// </summary>
		public StageViewModel(Lun11M3Stage stage, int day)
		{
			_stage = stage;
			DaysWeek = CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(day + 1) % 7];
		}

		public string DaysWeek { get; }

		/// <summary>
		/// HH:mm.
		/// </summary>
		public string ArmTime
		{
			get { return ToText(_stage.ArmTime); }
			set { _stage.ArmTime = ToMinutes(value, _stage.ArmTime); }
		}

		public string DisTime
		{
			get { return ToText(_stage.DisarmTime); }
			set { _stage.DisarmTime = ToMinutes(value, _stage.DisarmTime); }
		}

		public bool ArmScheduleDisable
		{
			get { return Lun11Lists.Bit(_stage.Flags, 0); }
			set { _stage.Flags = Lun11Lists.SetBit(_stage.Flags, 0, value); }
		}

		public bool AtHomeArmScheduleDisable
		{
			get { return Lun11Lists.Bit(_stage.Flags, 1); }
			set { _stage.Flags = Lun11Lists.SetBit(_stage.Flags, 1, value); }
		}

		public bool DisarmScheduleDisable
		{
			get { return Lun11Lists.Bit(_stage.Flags, 2); }
			set { _stage.Flags = Lun11Lists.SetBit(_stage.Flags, 2, value); }
		}

		/// <summary>
		/// Arming by schedule is on, so its time and the at-home box can be set.
		/// </summary>
		public bool IsChangedArmScheduleByDayDisable
		{
			get { return !ArmScheduleDisable; }
		}

		public bool IsChangedDisarmScheduleByDayDisable
		{
			get { return !DisarmScheduleDisable; }
		}

		private static string ToText(ushort minutes)
		{
			return TimeSpan.FromMinutes(minutes).ToString(@"hh\:mm", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Text that is no time keeps the current value.
		/// </summary>
		private static ushort ToMinutes(string text, ushort current)
		{
			TimeSpan time;
			return TimeSpan.TryParseExact(text, @"hh\:mm", CultureInfo.InvariantCulture, out time) ? (ushort)time.TotalMinutes : current;
		}
	}
}
