/*
 * Adds the mod2-only settings to the common additional page, and each property reads or writes one
 * field of the Lun25M2Additional model. The sound level is shown as a string picked from a 1 to 8
 * list and stored back as a byte.
 */
using System.Collections.Generic;
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 additional settings page: siren control, the alarms limit and the
    /// speakerphone beside the common settings.
    /// </summary>
    public class AdditionalViewModel : AdditionalViewModelBase
    {
        public AdditionalViewModel(Lun25M2Additional additional, GprsSettings gprs) : base(additional, gprs)
        {
        }

        /// <summary>
        /// The cast depends on _model holding the Lun25M2Additional given to the only constructor;
        /// any other type would make every property here throw InvalidCastException.
        /// </summary>
        private Lun25M2Additional Additional => (Lun25M2Additional)_model;

        public bool CheckSirenCtrl
        {
            get => Additional.CheckSirenCtrl;
            set => Additional.CheckSirenCtrl = value;
        }

        public bool SirenConfirmAck
        {
            get => Additional.SirenConfirmAck;
            set => Additional.SirenConfirmAck = value;
        }

        public bool UseAlarmLimit
        {
            get => Additional.UseAlarmLimit;
            set => Additional.UseAlarmLimit = value;
        }

        /// <summary>
        /// The page takes 20 to 200.
        /// </summary>
        public ushort AlarmNumber
        {
            get => Additional.AlarmNumber;
            set => Additional.AlarmNumber = value;
        }

        public bool UseCodec
        {
            get => Additional.UseCodec;
            set => Additional.UseCodec = value;
        }

        public bool TurnOnSpeakerphone
        {
            get => Additional.TurnOnSpeakerphone;
            set => Additional.TurnOnSpeakerphone = value;
        }

        public List<string> SoundLevelList => Choices.Numbers(1, 8);

        public string SoundLevelCount
        {
            get => Additional.SoundLevel.ToString();
            // A value from SoundLevelList parses back to its byte, so "4" stores 4. Text that is
            // not a whole number from 0 to 255 makes byte.Parse throw.
            set => Additional.SoundLevel = byte.Parse(value);
        }
    }
}
