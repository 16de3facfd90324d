/*
 * Hands the fire timing settings to the page by passing each property straight through to the
 * FireSettings object given as the model, so an edit changes that object at once, with no copy or
 * range check.
 */
namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// The fire page of a Lun 25 family panel.
    /// </summary>
    public abstract class FireViewModelBase : DecoratorViewModelBase
    {
        protected FireViewModelBase(FireSettings fire) : base(fire)
        {
        }

        private FireSettings Fire => (FireSettings)_model;

        public bool DoubleAlarm
        {
            get => Fire.DoubleAlarm;
            set => Fire.DoubleAlarm = value;
        }

        public bool DetectFire2
        {
            get => Fire.DetectFire2;
            set => Fire.DetectFire2 = value;
        }

        /// <summary>
        /// These timeouts are bytes, so the page can hold 0 to 255 seconds; the model starts them
        /// at 10, 30 and 60.
        /// </summary>
        public byte ResetTimeout
        {
            get => Fire.ResetTimeout;
            set => Fire.ResetTimeout = value;
        }

        public byte WaitTimeout
        {
            get => Fire.WaitTimeout;
            set => Fire.WaitTimeout = value;
        }

        public byte WaitForSecondAlarmTimeout
        {
            get => Fire.WaitForSecondAlarmTimeout;
            set => Fire.WaitForSecondAlarmTimeout = value;
        }
    }
}
