/*
 * Backs the Lun TK's additional settings page by mapping each bound property onto a field of the
 * shared LunTKConfiguration, keeping no state of its own beyond a cached reset command. Numbers
 * the view picks from lists are exchanged as strings and parsed back on write. The daylight saving
 * selectors translate between list positions and stored numbers, shifting by one where the
 * configuration counts from 1. The three time sync radio properties share one stored byte.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Configurator.CommonViewModel;
using NorbeRex.LunTK.Model;

namespace NorbeRex.LunTK.ViewModel
{
    /// <summary>
    /// Remote configuration, the installer password, the alarm buttons, notifications and the
    /// clock: its sync source, offset, SNTP server and daylight saving time.
    /// </summary>
    public class AdditionalViewModel : DecoratorViewModelBase
    {
        private const string Visible = "Visible";
        /// <summary>
        /// Built on the first read of ResetCidCommand and reused after that.
        /// </summary>
        private RelayCommand _resetCidCommand;

        #region Constructor

        /// <summary>
        /// Every option list is built once here, so the day and month names keep the culture that
        /// was current at construction.
        /// </summary>
        public AdditionalViewModel(LunTKConfiguration model)
            : base(model)
        {
            // Range(-12, 25) yields -12 through 12; this list and SyncTimeCorrection's getter use
            // the same ToString, so a stored -3 reads back as the list item "-3".
            TimeZones = Enumerable.Range(-12, 25).Select(x => x.ToString()).ToList();
            HoldTimeList = Enumerable.Range(1, 10).Select(x => x.ToString()).ToList();
            HourStartList = Enumerable.Range(0, 24).Select(x => x.ToString()).ToList();
            WeekStartList = Enumerable.Range(1, 5).Select(x => x.ToString()).ToList();
            // DayNames starts at Sunday, matching DstStartDay where 0 is Sunday, so a list index
            // is the stored day.
            DayStartList = CultureInfo.CurrentCulture.DateTimeFormat.DayNames.ToList();
            // MonthNames has 13 entries, the last empty in a 12-month calendar; Take(12) drops it
            // so index 0 is January.
            MonthStartList = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.Take(12).ToList();
        }

        #endregion

        private LunTKConfiguration Config
        {
            // Casts the base class's model back on each read; every property below reads and
            // writes the configuration through it, so edits land in the shared object at once.
            get { return (LunTKConfiguration)_model; }
        }

        #region Settings

        public bool EnableRemoteConfig
        {
            get { return Config.EnableRemoteConfig; }
            set { Config.EnableRemoteConfig = value; }
        }

        /// <summary>
        /// Four characters held as their ASCII bytes; 0 reads as no password.
        /// </summary>
        public string MasterPassword
        {
            // Zero is tested first so an unset password shows as empty text; otherwise the four
            // bytes of the uint are decoded as ASCII, and "abcd" written by the setter reads back
            // as "abcd" because GetBytes and ToUInt32 use the same byte order.
            get { return Config.MasterPassword != 0 ? Encoding.ASCII.GetString(BitConverter.GetBytes(Config.MasterPassword)) : string.Empty; }
            // ToUInt32 reads four bytes from index 0, so the text needs at least four ASCII bytes
            // and anything past the fourth is dropped; characters outside ASCII encode as '?'.
            set { Config.MasterPassword = BitConverter.ToUInt32(Encoding.ASCII.GetBytes(value), 0); }
        }

        public bool EnableRemoteConfigUSB
        {
            get { return Config.EnableRemoteConfigUSB; }
            set { Config.EnableRemoteConfigUSB = value; }
        }

        public bool EnableSleepMode
        {
            get { return Config.EnableSleepMode; }
            set { Config.EnableSleepMode = value; }
        }

        public bool EnablePowerControl
        {
            get { return Config.EnablePowerControl; }
            set { Config.EnablePowerControl = value; }
        }

        public bool EnableAkbControl
        {
            get { return Config.EnableAkbControl; }
            set { Config.EnableAkbControl = value; }
        }

        #endregion

        #region Alarm buttons

        /// <summary>
        /// "0" hides the Contact ID codes; the Lun TK always shows them.
        /// </summary>
        public string HeightCodeCid
        {
            get { return "Auto"; }
        }

        public string VisibleResetCid
        {
            get { return Visible; }
        }

        public ushort InternalCodeCid
        {
            get { return Config.InternalCodeCid; }
            set { Config.InternalCodeCid = value; }
        }

        public ushort ExternalCodeCid
        {
            get { return Config.ExternalCodeCid; }
            set { Config.ExternalCodeCid = value; }
        }

        /// <summary>
        /// Sets both Contact ID codes back to their defaults.
        /// </summary>
        public ICommand ResetCidCommand
        {
            get
            {
                // Created lazily so each read returns the same command instance.
                if (_resetCidCommand == null)
                {
                    _resetCidCommand = new RelayCommand(param =>
                    {
                        // A fresh configuration carries the field initializer defaults, 120 for
                        // both codes, so the reset reads them from there; assigning through the
                        // properties writes them into Config.
                        var defaults = new LunTKConfiguration();
                        InternalCodeCid = defaults.InternalCodeCid;
                        ExternalCodeCid = defaults.ExternalCodeCid;
                    });
                }
                return _resetCidCommand;
            }
        }

        public string TextSms00
        {
            get { return Config.TextSms00; }
            set { Config.TextSms00 = value; }
        }

        public string TextSms01
        {
            get { return Config.TextSms01; }
            set { Config.TextSms01 = value; }
        }

        public bool EnableExtrnBtn
        {
            get { return Config.EnableExtrnBtn; }
            set { Config.EnableExtrnBtn = value; }
        }

        /// <summary>
        /// Seconds, 1 to 10.
        /// </summary>
        public List<string> HoldTimeList { get; private set; }

        public string TimesHold
        {
            get { return Config.TimesHold.ToString(); }
            // byte.Parse of a HoldTimeList item such as "3" stores 3, and the getter's ToString
            // gives the matching item back.
            set { Config.TimesHold = byte.Parse(value); }
        }

        #endregion

        #region Notifications

        public bool EnableKeySound
        {
            get { return Config.EnableKeySound; }
            set { Config.EnableKeySound = value; }
        }

        public bool EnableCodeNotifSound
        {
            get { return Config.EnableCodeNotifSound; }
            set { Config.EnableCodeNotifSound = value; }
        }

        public bool EnableAkbSound
        {
            get { return Config.EnableAkbSound; }
            set { Config.EnableAkbSound = value; }
        }

        public bool EnableKeyVibration
        {
            get { return Config.EnableKeyVibration; }
            set { Config.EnableKeyVibration = value; }
        }

        public bool EnableCodeNotifVibration
        {
            get { return Config.EnableCodeNotifVibration; }
            set { Config.EnableCodeNotifVibration = value; }
        }

        public bool EnableAkbVibration
        {
            get { return Config.EnableAkbVibration; }
            set { Config.EnableAkbVibration = value; }
        }

        #endregion

        #region Time synchronization

        /// <summary>
        /// Always shown: the Lun TK sets no condition on it.
        /// </summary>
        public bool IsVisibileSurGardTime
        {
            get { return true; }
        }

        public bool SurGardTime
        {
            get { return Config.SurGardTime; }
            set { Config.SurGardTime = value; }
        }

        /// <summary>
        /// The sync source: none, the monitoring station or SNTP (TimeSync 0, 1, 2). Checking a
        /// button sets it; unchecking one leaves it, so the two calls of a radio switch agree in
        /// either order.
        /// </summary>
        public bool BtNotUse
        {
            get { return Config.TimeSync == 0; }
            set { if (value) Config.TimeSync = 0; }
        }

        public bool BtPcn
        {
            get { return Config.TimeSync == 1; }
            set { if (value) Config.TimeSync = 1; }
        }

        public bool BtSntp
        {
            get { return Config.TimeSync == 2; }
            set { if (value) Config.TimeSync = 2; }
        }

        /// <summary>
        /// Always true: the Lun TK takes the time from either source.
        /// </summary>
        public bool EnableBtPcn
        {
            get { return true; }
        }

        public bool EnableBtSntp
        {
            get { return true; }
        }

        /// <summary>
        /// Hours to UTC, -12 to 12.
        /// </summary>
        public List<string> TimeZones { get; private set; }

        public string SyncTimeCorrection
        {
            get { return Config.TimeSyncCorrection.ToString(); }
            // sbyte.Parse turns a TimeZones item such as "-3" into -3; text that is no number, or
            // lies outside -128 to 127, makes Parse throw.
            set { Config.TimeSyncCorrection = sbyte.Parse(value); }
        }

        public string SntpIp
        {
            get { return Config.SntpServer; }
            set { Config.SntpServer = value; }
        }

        public ushort PortSntp
        {
            get { return Config.SntpPort; }
            set { Config.SntpPort = value; }
        }

        #endregion

        #region Daylight saving time

        public bool EnableDst
        {
            get { return Config.EnableDst; }
            set { Config.EnableDst = value; }
        }

        /// <summary>
        /// Hours 0 to 23.
        /// </summary>
        public List<string> HourStartList { get; private set; }

        /// <summary>
        /// Weeks of the month 1 to 5, 5 the last.
        /// </summary>
        public List<string> WeekStartList { get; private set; }

        /// <summary>
        /// The days of the week from Sunday.
        /// </summary>
        public List<string> DayStartList { get; private set; }

        /// <summary>
        /// The months from January.
        /// </summary>
        public List<string> MonthStartList { get; private set; }

        /// <summary>
        /// The end selectors share the start lists, so both ends offer the same choices and map
        /// indexes the same way.
        /// </summary>
        public List<string> HourEndList { get { return HourStartList; } }
        public List<string> WeekEndList { get { return WeekStartList; } }
        public List<string> DayEndList { get { return DayStartList; } }
        public List<string> MonthEndList { get { return MonthStartList; } }

        public string HourStartSelect
        {
            // The stored hour is the list index itself: DstStartHour 2 reads "2".
            // ElementAtOrDefault gives null for a stored hour past 23, leaving the selector empty.
            get { return HourStartList.ElementAtOrDefault(Config.DstStartHour); }
            set { Config.DstStartHour = (byte)HourStartList.IndexOf(value); }
        }

        public string WeekStartSelect
        {
            // Weeks are stored from 1 but listed from index 0: DstStartWeek 5 reads index 4, "5";
            // a stored 0 reads index -1 and gives null.
            get { return WeekStartList.ElementAtOrDefault(Config.DstStartWeek - 1); }
            // The + 1 undoes the shift, so picking "5" stores 5; text missing from the list gives
            // IndexOf -1, and -1 + 1 stores 0.
            set { Config.DstStartWeek = (byte)(WeekStartList.IndexOf(value) + 1); }
        }

        public string DayStartSelect
        {
            // Day 0 is Sunday and index 0 of DayStartList, so the day needs no shift, unlike week
            // and month.
            get { return DayStartList.ElementAtOrDefault(Config.DstStartDay); }
            set { Config.DstStartDay = (byte)DayStartList.IndexOf(value); }
        }

        public string MonthStartSelect
        {
            // Months are stored from 1: DstStartMonth 3 reads index 2, March in an English
            // culture.
            get { return MonthStartList.ElementAtOrDefault(Config.DstStartMonth - 1); }
            set { Config.DstStartMonth = (byte)(MonthStartList.IndexOf(value) + 1); }
        }

        /// <summary>
        /// The end selectors repeat the start ones against the end fields: the default DstEndMonth
        /// 10 reads index 9, October, and DstEndWeek 5 reads "5".
        /// </summary>
        public string HourEndSelect
        {
            get { return HourEndList.ElementAtOrDefault(Config.DstEndHour); }
            set { Config.DstEndHour = (byte)HourEndList.IndexOf(value); }
        }

        public string WeekEndSelect
        {
            get { return WeekEndList.ElementAtOrDefault(Config.DstEndWeek - 1); }
            set { Config.DstEndWeek = (byte)(WeekEndList.IndexOf(value) + 1); }
        }

        public string DayEndSelect
        {
            get { return DayEndList.ElementAtOrDefault(Config.DstEndDay); }
            set { Config.DstEndDay = (byte)DayEndList.IndexOf(value); }
        }

        public string MonthEndSelect
        {
            get { return MonthEndList.ElementAtOrDefault(Config.DstEndMonth - 1); }
            set { Config.DstEndMonth = (byte)(MonthEndList.IndexOf(value) + 1); }
        }

        #endregion
    }
}
