using System.ComponentModel.DataAnnotations;
using NorbeRex.SharedResources.Enums;

namespace NorbeRex.Lun29C_4G.Model
{
    /// <summary>
    /// The main configuration block (Lun29C4GConsts.MainBaseAddress): the panel's settings and the
    /// group user codes. Flags are bytes, 0 off and 1 on.
    /// </summary>
    public class Lun29C4GConfiguration
    {
        #region Monitoring station

        /// <summary>
        /// PcnWorkMode as a byte.
        /// </summary>
        public byte WorkMode;
        /// <summary>
        /// The mode of the phone line connection: 0 unused, 1 intrusion.
        /// </summary>
        public byte PcnType;
        [MaxLength(20)]
        public string ObjectNameSMS = string.Empty;
        public byte UsedGroups = 8;
        /// <summary>
        /// Seconds.
        /// </summary>
        public byte HandshakeDelay = 5;
        /// <summary>
        /// Seconds.
        /// </summary>
        public byte WaitingDialing = 5;
        /// <summary>
        /// Minutes.
        /// </summary>
        public uint DialTestTimeout = 60;
        public byte DialSwitch24v;
        public byte DialSwitchTest;

        #endregion

        #region Passwords

        public byte EnableDisarmingPcn;
        public byte EnableArmingPcn;
        public byte QuickSet;
        public Lun29C4GGroupPasswords GroupPasswords = new Lun29C4GGroupPasswords();

        #endregion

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
        public byte SendTestWhenSessionStarted;

        #endregion

        #region Remote update server

        public string FtpServer = string.Empty;
        public ushort FtpPort = 21;

        #endregion

        #region Additional

        /// <summary>
        /// Four ASCII characters in BitConverter byte order; 0 is no password.
        /// </summary>
        public uint MasterPassword;
        public byte EnableRemoteConfig;
        public byte UsbConfigWithoutPass;
        public byte enableJamming;
        /// <summary>
        /// Hours to UTC.
        /// </summary>
        public sbyte TimeSyncCorrection;
        public char[] SntpServer = new char[32];
        public ushort SntpPort = 123;
        /// <summary>
        /// 0 SNTP on; 1 or 255 off.
        /// </summary>
        public byte SntpDisable = 1;
        /// <summary>
        /// 1: the monitoring station sets the time.
        /// </summary>
        public byte TimeSyncEnable;

        #endregion
    }

    /// <summary>
    /// One user code for each group, up to six digits.
    /// </summary>
    public class Lun29C4GGroupPasswords
    {
        [MaxLength(6)]
        public string[] UserPasswords = { "", "", "", "", "", "", "", "" };
    }
}
