using System.Collections.Generic;
using System.Linq;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// The wireless system page of a Lun 25 family panel. With a receiver in use the loss timeout
    /// is at least 10 minutes; the frequency letter belongs to the Astra-RI-M receiver.
    /// </summary>
    public abstract class WirelessSystemViewModelBase : DecoratorViewModelBase
    {
        public const int MinTimeoutWithReceiver = 10;

        protected WirelessSystemViewModelBase(WirelessSettings wireless) : base(wireless)
        {
        }

        protected WirelessSettings Wireless => (WirelessSettings)_model;

        public List<string> WirelesRecieverTypeList => Choices.ReceiverTypes;

        /// <summary>
        /// Choosing a receiver raises a shorter loss timeout to its minimum.
        /// </summary>
        public string ReciverType
        {
            get => WirelesRecieverTypeList.ElementAtOrDefault(Wireless.ReceiverType);
            set
            {
                Wireless.ReceiverType = (byte)WirelesRecieverTypeList.IndexOf(value);
                if (Wireless.ReceiverType != Choices.ReceiverNotUsed && Wireless.TestTimeout < MinTimeoutWithReceiver)
                    Wireless.TestTimeout = MinTimeoutWithReceiver;
            }
        }

        /// <summary>
        /// Minutes, up to HelperVariable.MAX_MINUTES_1439.
        /// </summary>
        public uint TestTimeoutWrlsConnect
        {
            get => Wireless.TestTimeout;
            set => Wireless.TestTimeout = (ushort)value;
        }

        public bool IfAstraRimNew => Wireless.ReceiverType == Choices.ReceiverAstraRim;

        public List<string> FrequencyLetterList => Choices.Numbers(1, 4);

        public string FrequencyLetter
        {
            get => FrequencyLetterList.ElementAtOrDefault(Wireless.FrequencyLetter);
            set => Wireless.FrequencyLetter = (byte)FrequencyLetterList.IndexOf(value);
        }

        public bool sendInterferenceCode
        {
            get => Wireless.SendInterferenceCode;
            set => Wireless.SendInterferenceCode = value;
        }
    }
}
