/*
 * Builds the SMS text page as one TextSmsViewModel per event description. Each description's
 * position in the events array becomes that row's index into ConfigAdditional.SmsTexts.
 */
using System.Collections.Generic;
using System.Linq;
using Languages;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// The SMS text the panel sends for each event.
    /// </summary>
    public class TextsSmsViewModel : Lun29C4GViewModelBase
    {
        public TextsSmsViewModel(BaseLun29C4GConfigurationProxy model)
            : base(model)
        {
            // In the order of Lun29C4GConfigurationAdditional.SmsTexts.
            var events = new[]
            {
                Language.Arming, Language.Disarming, Language.AlarmInZones, Language.FireDetection,
                Language.Tampere, Language.GSMJammingDetected, Language.LowBatteryWarning, Language.HighTemperature
            };
            // The index overload of Select supplies i. For example, AlarmInZones at position 2
            // edits SmsTexts[2] and shows as number 3, so adding or moving an entry changes which
            // slot each row edits.
            LstTextsSms = events.Select((description, i) => new TextSmsViewModel(model, i, description)).ToList();
        }

        public List<TextSmsViewModel> LstTextsSms { get; private set; }
    }
}
