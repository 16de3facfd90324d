using System.ComponentModel.DataAnnotations;
using NorbeRex.SharedResources.Enums;

namespace NorbeRex.LunTK.Model
{
    /// <summary>
    /// The Lun TK configuration, one memory block.
    /// </summary>
    public class LunTKConfiguration
    {
        #region GPRS

        /// <summary>
        /// GPRSSettings flags.
        /// </summary>
        public byte GprsSettings = (byte)GPRSSettings.Enable;
        public string FirstIP = string.Empty;
        public ushort FirstPort;
        public string SecondIP = string.Empty;
        public ushort SecondPort;
        /// <summary>
        /// 0 VPN, 1 Internet.
        /// </summary>
        public byte NetworkType;
        public string APN = string.Empty;
        [MaxLength(16)]
        public string UserName = string.Empty;
        [MaxLength(16)]
        public string Password = string.Empty;
        public byte CountAttempts = 3;
        /// <summary>
        /// Seconds.
        /// </summary>
        public byte ConfirmationTimeout = 30;
        public string UpdateApn = string.Empty;
        [MaxLength(16)]
        public string UpdateUserName = string.Empty;
        [MaxLength(16)]
        public string UpdatePassword = string.Empty;
        public bool SendTestWhenSessionStarted;

        #endregion

        #region Remote update server

        public string FtpServer = string.Empty;
        public ushort FtpPort = 21;

        #endregion

        #region Settings

        /// <summary>
        /// Four ASCII characters in BitConverter byte order; 0 is no password.
        /// </summary>
        public uint MasterPassword;
        public bool EnableRemoteConfig;
        public bool EnableRemoteConfigUSB;
        public bool EnableSleepMode;
        public bool EnablePowerControl;
        public bool EnableAkbControl;

        #endregion

        #region Alarm buttons

        /// <summary>
        /// Contact ID event codes, 100 to 999.
        /// </summary>
        public ushort InternalCodeCid = 120;
        public ushort ExternalCodeCid = 120;
        [MaxLength(20)]
        public string TextSms00 = "Alarm";
        [MaxLength(20)]
        public string TextSms01 = "External alarm";
        public bool EnableExtrnBtn;
        /// <summary>
        /// Seconds the button is held to raise an alarm.
        /// </summary>
        public byte TimesHold = 3;

        #endregion

        #region Notifications

        public bool EnableKeySound = true;
        public bool EnableCodeNotifSound = true;
        public bool EnableAkbSound = true;
        public bool EnableKeyVibration = true;
        public bool EnableCodeNotifVibration = true;
        public bool EnableAkbVibration = true;

        #endregion

        #region Time

        /// <summary>
        /// 0 none, 1 the monitoring station, 2 SNTP.
        /// </summary>
        public byte TimeSync;
        public bool SurGardTime;
        /// <summary>
        /// Hours to UTC.
        /// </summary>
        public sbyte TimeSyncCorrection;
        public string SntpServer = string.Empty;
        public ushort SntpPort = 123;
        public bool EnableDst;
        /// <summary>
        /// Daylight saving time starts and ends at an hour of a day of the week (0 Sunday) in a
        /// week of the month (5 the last) of a month (1 January).
        /// </summary>
        public byte DstStartHour = 2;
        public byte DstStartWeek = 5;
        public byte DstStartDay = 0;
        public byte DstStartMonth = 3;
        public byte DstEndHour = 3;
        public byte DstEndWeek = 5;
        public byte DstEndDay = 0;
        public byte DstEndMonth = 10;

        #endregion
    }
}
