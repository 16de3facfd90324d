namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// Fire sensor timing of a Lun 25 family panel, in seconds.
    /// </summary>
    public class FireSettings
    {
        public bool DoubleAlarm;
        public bool DetectFire2;
        public byte ResetTimeout = 10;
        public byte WaitTimeout = 30;
        public byte WaitForSecondAlarmTimeout = 60;
    }
}
