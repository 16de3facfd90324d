using System.Collections.Generic;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// Counts of a Lun 27C or Lun 29C communicator and the choices its pages offer; a stored type is
    /// the index of its name in the list.
    /// </summary>
    public static class Choices
    {
        /// <summary>
        /// The panel keeps the whole configuration in one block from this address.
        /// </summary>
        public const int MainBaseAddress = 0x08070000;

        public const int GroupCount = 8;
        public const int ZoneCount = 64;
        public const int OutCount = 2;

        /// <summary>
        /// Outputs under remote control, numbered 1 to 16; the own outputs take the numbers
        /// assigned to them, the control panel's outputs the others.
        /// </summary>
        public const int RemoteOutCount = 16;

        public const string Visible = "Visible";
        public const string Collapsed = "Collapsed";

        public const byte PanelNone = 0;
        public const byte PanelDsc = 1;
        public const byte PanelSpectra = 2;
        public const byte PanelSatel = 3;
        public const byte PanelPhoneLine = 4;

        /// <summary>
        /// The control panels a communicator works with; none means it guards its own zones.
        /// </summary>
        public static List<string> PanelTypes => new List<string> { Language.NotUsed, "DSC", "Paradox Spectra", "Satel" };

        public const byte OutRemoteControl = 1;
        public const byte OutGroupAlarm = 2;
        public const byte OutGroupsArmed = 3;
        public const byte OutGroupsOpen = 5;

        public static List<string> OutTypes => new List<string>
        {
            Language.NotUsed, Language.RemoteControl, Language.GroupAlarm, Language.GroupsArmed, Language.GroupsFire,
            Language.GroupsOpen
        };

        /// <summary>
        /// Offsets from -12 to +12 hours.
        /// </summary>
        public static List<string> TimeZones => Numbers(-12, 12);

        public const byte TimeSyncNone = 0;
        public const byte TimeSyncCcp = 1;
        public const byte TimeSyncSntp = 2;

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

        public static string[] Texts(int count)
        {
            return Enumerable.Repeat(string.Empty, count).ToArray();
        }

        public static string ToVisibility(bool visible)
        {
            return visible ? Visible : Collapsed;
        }
    }
}
