/*
 * Event codes numbered partly by position and partly by explicit values, so the listing order does
 * not match numeric order.
 */
namespace NorbeRex.SharedResources.Enums
{
    public enum EventTypes
    {
        /// <summary>
        /// Members without an explicit value count up from 0, so this run covers 0 to 50, and
        /// inserting a member shifts every later code in the run.
        /// </summary>
        l11e_Hour24Zone,
        l11e_AlarmZone,
        l11e_DelayedZone,
        l11e_TroughPassageZone,
        l11e_StayAtHomeZone,
        l11e_FireTrouble,
        l11e_Griff,
        l11e_ReservePower,
        l11e_MainPower,
        l11e_Sirena,
        l11e_Tamper,
        l11e_GeneralZone,
        l11e_ArmingEdgeZone,
        l11e_ArmingByGroup,
        l11e_ArmingByUser,
        l11e_ArmingByKey,
        l11e_ArmChangeState,
        l11e_Trouble,
        l11e_FireAlarm,
        l11e_ZoneEvasion,
        l11e_Test,
        l11e_ArmingPhone,
        l11e_UnconditionalArming_phone,
        l11e_Panic,
        l11e_StayAtHomeByPhone,
        l11e_WrlsAKBState,
        l11e_ArmingByKeyFOB,
        l11e_KeyFobAlarmButton,
        l11e_Radio_Interference,
        l11e_RadioLostConnection,
        l11e_RadioSensorTamper,
        l11e_AddressNetworkTalraliaProblem,
        l11e_PanicButtonFromKeyboard,				
        l11e_FireAlarmFromKeyboard,
        l11e_SendImageTrouble,
        l11e_KeyboardConnection,
        l11e_ExtendersConnection,
        l11e_Lind11TMConnection,
        l11e_AM11Connection,
        l11e_LanComConnection,
        l11e_TK17Connection,
        l11e_WrlsReciverConnection,
        l11e_DozorConnection,
        l11e_CameraConnection,
        l11e_TamperPPK,
        l11e_TamperKeyboard,
        l11e_TamperExtender,
        l11e_TamperLind11TM,
        l11e_PPKConnection,
        l11e_SystemEntry,
        l11e_FireSystemEntry,

        /// <summary>
        /// Restarts numbering at 250, so the following members take 251 to 254, ending just below
        /// System at 255.
        /// </summary>
        l11e_RemoteConfigFTPConnection = 250,
        l11e_RemoteConfig,
        l11e_LunOff,
        l11e_RemoteFtpFirmwareUpdate,
        l11e_RemoteUpdateOrConfig,
        l11e_System = 255,
        /// <summary>
        /// Drops back to 54 after 255, so the next five members take 55 to 59 and 51 to 53 stay
        /// unnamed.
        /// </summary>
        l11e_QuickArm = 54,
        l11e_DateTimeChange,
        l11e_TryAutorize,
        l11e_EndRemoteConfig,
        l11e_WiFiConnection,
        l11e_MRVConnection,

        /// <summary>
        /// Skips 60 and 61; this run takes 62 to 68.
        /// </summary>
        l11e_GSMJamming = 62,
        l11e_MedicalAlarm,
        l11e_WaterLeakage,
        l11e_GasDetected,
        l11e_Patrol,	
        l11e_PPKProblem,
        l11e_WrongConfiguration,


        /// <summary>
        /// Explicit values from 100 up; no code in the enum is repeated.
        /// </summary>
        l11e_BalanceSms = 100,
        l11e_SensorNeedsCleaning = 101,
        l11e_AutoSettingsError = 102,
        
        // Fake event codes
        l11e_NonExistentCode = 112
    }
}
