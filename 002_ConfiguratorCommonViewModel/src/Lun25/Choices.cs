using System.Collections.Generic;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// Counts of a Lun 25 family panel and the choices its pages offer; a stored type is the index
    /// of its name in the list.
    /// </summary>
    public static class Choices
    {
        public const int GroupCount = 2;
        public const int ZoneCount = 8;
        public const int OutCount = 2;

        public const byte ZoneNotUsed = 0;
        public const byte ZoneIntrusion = 1;
        public const byte ZoneInstant = 2;
        public const byte ZoneFire = 3;

        public static List<string> ZoneTypes => new List<string>
            { Language.NotUsed, Language.Intrusion, Language.Instant, Language.FireDetection, Language.AlarmBtn };

        public static List<string> LineTypes => new List<string> { Language.InversionNO, Language.InversionNС };

        public const byte LindKeyboard = 0;
        public const byte LindAddressModule = 1;
        public const byte LindEmbedded = 2;

        public static List<string> LindTypes => new List<string> { Language.Lind120, Language.AddressModule, Language.EmbeddedLind25 };

        public const byte OutGroupAlarm = 1;
        public const byte OutGroupsArmed = 2;
        public const byte OutGroupsOpen = 4;
        public const byte OutZone = 6;

        public static List<string> OutTypes => new List<string>
        {
            Language.NotUsed, Language.GroupAlarm, Language.GroupsArmed, Language.GroupsFire, Language.GroupsOpen,
            Language.RemoteControl, Language.Zone
        };

        public const byte ReceiverNotUsed = 0;
        public const byte ReceiverAstraRim = 2;
        public const byte ReceiverCrow = 3;
        public const byte ReceiverRieltaRk = 5;

        public static List<string> ReceiverTypes => new List<string>
        {
            Language.NotUsed, Language.WirelesReciver_Astra, Language.WirelesReceiver_AstraRIM, Language.WirelesReciver_Crow,
            Language.WirelesReciver_Rielta, Language.WirelesReciver_RieltaRK
        };

        /// <summary>
        /// A repeater is one of the zones, or none (index 0).
        /// </summary>
        public static List<string> RepeaterZones => new[] { Language.NotUsed }.Concat(Numbers(1, ZoneCount)).ToList();

        /// <summary>
        /// The numbers from first to last as text, e.g. Numbers(1, 3) gives "1", "2", "3".
        /// </summary>
        public static List<string> Numbers(int first, int last)
        {
            return Enumerable.Range(first, last - first + 1).Select(n => n.ToString()).ToList();
        }

        public static T[] NewArray<T>(int count) where T : new()
        {
            return Enumerable.Range(0, count).Select(n => new T()).ToArray();
        }
    }
}
