/*
 * Maps a zone's stored byte indexes to the display strings of its type and line lists and back,
 * and passes the SMS text through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun27C.Model;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// One own zone of a Lun 27C: its type, its line and its SMS text.
    /// </summary>
    public class ZoneViewModel : DecoratorViewModelBase
    {
        public ZoneViewModel(ZoneSettings zone, int number) : base(zone)
        {
            NumberTxt = number.ToString();
        }

        private ZoneSettings Zone => (ZoneSettings)_model;

        public string NumberTxt { get; }

        /// <summary>
        /// A new list is built on each read, and its order fixes the stored index; for example, a
        /// Type of 3 shows the fire detection entry.
        /// </summary>
        public List<string> Types => new List<string>
            { Language.NotUsed, Language.Intrusion, Language.Instant, Language.FireDetection, Language.AlarmBtn };

        public string Type
        {
            // ElementAtOrDefault gives null for an index past the end of the list, such as a
            // stored 7.
            get => Types.ElementAtOrDefault(Zone.Type);
            // IndexOf gives -1 for text that is not in the list, and the byte cast turns that into
            // 255.
            set => Zone.Type = (byte)Types.IndexOf(value);
        }

        public List<string> Lines => new List<string> { Language.InversionNO, Language.InversionNС };

        public string Line
        {
            get => Lines.ElementAtOrDefault(Zone.Line);
            set => Zone.Line = (byte)Lines.IndexOf(value);
        }

        public string TextSms
        {
            get => Zone.TextSms;
            set => Zone.TextSms = value;
        }
    }
}
