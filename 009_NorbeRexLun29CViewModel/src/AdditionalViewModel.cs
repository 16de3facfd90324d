/*
 * Adds the speakerphone settings to the shared additional page. Each property reads or writes the
 * SpeakerphoneSettings passed to the constructor, and the counts are shown and accepted as
 * strings.
 */
using System.Collections.Generic;
using Configurator.CommonViewModel.Lun27C29C;
using NorbeRex.Lun29C.Model;

namespace NorbeRex.Lun29C.ViewModel
{
    /// <summary>
    /// The Lun 29C additional page, with the speakerphone.
    /// </summary>
    public class AdditionalViewModel : AdditionalViewModelBase
    {
        /// <summary>
        /// The base class does not hold this object; the device view model passes the
        /// configuration's Speakerphone, so edits are written into that configuration.
        /// </summary>
        private readonly SpeakerphoneSettings _speakerphone;

        public AdditionalViewModel(AdditionalSettings additional, SpeakerphoneSettings speakerphone) : base(additional)
        {
            _speakerphone = speakerphone;
        }

        public bool UseCodec
        {
            get => _speakerphone.UseCodec;
            set => _speakerphone.UseCodec = value;
        }

        public bool SoundTest
        {
            get => _speakerphone.SoundTest;
            set => _speakerphone.SoundTest = value;
        }

        /// <summary>
        /// The test attempts apply while the sound test is on.
        /// </summary>
        public string DeviceChecking => Choices.ToVisibility(SoundTest);

        public List<string> NumTestAttemptslList => Choices.Numbers(1, 5);

        public string NumTestAttempts
        {
            get => _speakerphone.TestAttempts.ToString();
            // byte.Parse throws on text that is not a whole number from 0 to 255; the stored
            // default is 1 attempt.
            set => _speakerphone.TestAttempts = byte.Parse(value);
        }

        public bool TurnOnSpeakerphone
        {
            get => _speakerphone.TurnOnAutomatically;
            set => _speakerphone.TurnOnAutomatically = value;
        }

        public List<string> SoundLevelList => Choices.Numbers(1, 8);

        public string SoundLevelCount
        {
            get => _speakerphone.SoundLevel.ToString();
            // Parsed the same way; the stored default level is 4.
            set => _speakerphone.SoundLevel = byte.Parse(value);
        }
    }
}
