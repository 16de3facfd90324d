/*
 * Binds one SMS text slot to the page. It reads and writes ConfigAdditional.SmsTexts at a fixed
 * zero-based index, shows that index plus one as the event number, and keeps the event description
 * given at construction.
 */
namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// One event's SMS text.
    /// </summary>
    public class TextSmsViewModel : Lun29C4GViewModelBase
    {
        private readonly int _index;

        public TextSmsViewModel(BaseLun29C4GConfigurationProxy model, int index, string description)
            : base(model)
        {
            _index = index;
            NumDescriptionSms = description;
        }

        public int Number
        {
            // Index 0 shows as 1, so the numbers run from 1 upward.
            get { return _index + 1; }
        }

        public string NumDescriptionSms { get; private set; }

        public string TextSmsMessage
        {
            get { return ConfigAdditional.SmsTexts[_index]; }
            set { ConfigAdditional.SmsTexts[_index] = value; }
        }
    }
}
