/*
 * Presents one CentralSettings record to the general page as bindable properties that read and
 * write its fields directly through the _model held by the base class. The panel type is stored as
 * a position in the list the constructor receives. Two visibility strings follow it: with no panel
 * the start-disarm option is shown, and with any panel the used-groups choice is shown. The group
 * count travels as text between the page's list and the byte field. Each SMS text property reads
 * and writes one fixed slot of the group or zone text array.
 */
using System.Collections.Generic;
using System.Linq;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The general page: the control panel type, the object's name, the number of groups used and
    /// the SMS texts of the groups (GroupSmsText1 to 8) and zones (ZoneSmsText1 to 64), which the
    /// page finds by name.
    /// </summary>
    public abstract class CentralViewModelBase : DecoratorViewModelBase
    {
        /// <summary>
        /// typeCentralList is kept as given, not copied. It must hold the names in the device's own
        /// order, because PanelType stores a position in it.
        /// </summary>
        protected CentralViewModelBase(CentralSettings central, List<string> typeCentralList) : base(central)
        {
            TypeCentralList = typeCentralList;
        }

        /// <summary>
        /// Casts _model on every access; the constructor hands the base class a CentralSettings as
        /// its model.
        /// </summary>
        protected CentralSettings Central => (CentralSettings)_model;

        public List<string> TypeCentralList { get; }

        public string TypeCentral
        {
            // ElementAtOrDefault yields null instead of throwing when PanelType is past the list's
            // end, e.g. a stored 5 with a four-name list.
            get => TypeCentralList.ElementAtOrDefault(Central.PanelType);
            // IndexOf gives -1 for a name not in the list, and in the default unchecked context
            // the byte cast stores that as 255, which the getter then reads back as null. A name
            // from TypeCentralList maps to its position, e.g. the second name to 1.
            set => Central.PanelType = (byte)TypeCentralList.IndexOf(value);
        }

        /// <summary>
        /// The text is stored as entered; the 20-character limit is only an attribute on the model
        /// field and is not checked here.
        /// </summary>
        public string ObjectNameSMS
        {
            get => Central.ObjectNameSms;
            set => Central.ObjectNameSms = value;
        }

        /// <summary>
        /// Starting disarmed concerns the own zones, which guard alone when no panel is connected.
        /// </summary>
        public string VisibleStartDisarming => Choices.ToVisibility(Central.PanelType == Choices.PanelNone);

        /// <summary>
        /// Nothing here clears the flag while the option is hidden, so switching back to no panel
        /// shows the earlier value.
        /// </summary>
        public bool StartDisarm
        {
            get => Central.StartDisarm;
            set => Central.StartDisarm = value;
        }

        /// <summary>
        /// The exact opposite of VisibleStartDisarming: with PanelType 0 the start-disarm option is
        /// Visible and the group count Collapsed, and with any other type the reverse.
        /// </summary>
        public string VisibleUsedGroups => Choices.ToVisibility(Central.PanelType != Choices.PanelNone);

        /// <summary>
        /// Builds a new list "1" to "8" on every read, from Choices.Numbers(1, GroupCount).
        /// </summary>
        public List<string> UseGroupList => Choices.Numbers(1, Choices.GroupCount);

        public string UseGroup
        {
            // Formats the byte with no padding, so 3 becomes "3" and matches an entry of
            // UseGroupList.
            get => Central.UsedGroups.ToString();
            // byte.Parse throws on text that is not a whole number from 0 to 255. Any such number
            // is stored without a check against UseGroupList, so only the list keeps it within 1
            // to 8.
            set => Central.UsedGroups = byte.Parse(value);
        }

        #region SMS texts

        /// <summary>
        /// GroupSmsTextN reads and writes slot N-1 of GroupSmsTexts, e.g. GroupSmsText3 uses slot
        /// 2. The array needs at least 8 entries, as Choices.Texts(GroupCount) makes it, or the
        /// higher properties throw IndexOutOfRangeException.
        /// </summary>
        public string GroupSmsText1 { get => Central.GroupSmsTexts[0]; set => Central.GroupSmsTexts[0] = value; }
        public string GroupSmsText2 { get => Central.GroupSmsTexts[1]; set => Central.GroupSmsTexts[1] = value; }
        public string GroupSmsText3 { get => Central.GroupSmsTexts[2]; set => Central.GroupSmsTexts[2] = value; }
        public string GroupSmsText4 { get => Central.GroupSmsTexts[3]; set => Central.GroupSmsTexts[3] = value; }
        public string GroupSmsText5 { get => Central.GroupSmsTexts[4]; set => Central.GroupSmsTexts[4] = value; }
        public string GroupSmsText6 { get => Central.GroupSmsTexts[5]; set => Central.GroupSmsTexts[5] = value; }
        public string GroupSmsText7 { get => Central.GroupSmsTexts[6]; set => Central.GroupSmsTexts[6] = value; }
        public string GroupSmsText8 { get => Central.GroupSmsTexts[7]; set => Central.GroupSmsTexts[7] = value; }

        /// <summary>
        /// ZoneSmsTextN likewise maps to slot N-1 of ZoneSmsTexts, from 0 for zone 1 to 63 for zone
        /// 64. Each setter stores the text as given, with no length check.
        /// </summary>
        public string ZoneSmsText1 { get => Central.ZoneSmsTexts[0]; set => Central.ZoneSmsTexts[0] = value; }
        public string ZoneSmsText2 { get => Central.ZoneSmsTexts[1]; set => Central.ZoneSmsTexts[1] = value; }
        public string ZoneSmsText3 { get => Central.ZoneSmsTexts[2]; set => Central.ZoneSmsTexts[2] = value; }
        public string ZoneSmsText4 { get => Central.ZoneSmsTexts[3]; set => Central.ZoneSmsTexts[3] = value; }
        public string ZoneSmsText5 { get => Central.ZoneSmsTexts[4]; set => Central.ZoneSmsTexts[4] = value; }
        public string ZoneSmsText6 { get => Central.ZoneSmsTexts[5]; set => Central.ZoneSmsTexts[5] = value; }
        public string ZoneSmsText7 { get => Central.ZoneSmsTexts[6]; set => Central.ZoneSmsTexts[6] = value; }
        public string ZoneSmsText8 { get => Central.ZoneSmsTexts[7]; set => Central.ZoneSmsTexts[7] = value; }
        public string ZoneSmsText9 { get => Central.ZoneSmsTexts[8]; set => Central.ZoneSmsTexts[8] = value; }
        public string ZoneSmsText10 { get => Central.ZoneSmsTexts[9]; set => Central.ZoneSmsTexts[9] = value; }
        public string ZoneSmsText11 { get => Central.ZoneSmsTexts[10]; set => Central.ZoneSmsTexts[10] = value; }
        public string ZoneSmsText12 { get => Central.ZoneSmsTexts[11]; set => Central.ZoneSmsTexts[11] = value; }
        public string ZoneSmsText13 { get => Central.ZoneSmsTexts[12]; set => Central.ZoneSmsTexts[12] = value; }
        public string ZoneSmsText14 { get => Central.ZoneSmsTexts[13]; set => Central.ZoneSmsTexts[13] = value; }
        public string ZoneSmsText15 { get => Central.ZoneSmsTexts[14]; set => Central.ZoneSmsTexts[14] = value; }
        public string ZoneSmsText16 { get => Central.ZoneSmsTexts[15]; set => Central.ZoneSmsTexts[15] = value; }
        public string ZoneSmsText17 { get => Central.ZoneSmsTexts[16]; set => Central.ZoneSmsTexts[16] = value; }
        public string ZoneSmsText18 { get => Central.ZoneSmsTexts[17]; set => Central.ZoneSmsTexts[17] = value; }
        public string ZoneSmsText19 { get => Central.ZoneSmsTexts[18]; set => Central.ZoneSmsTexts[18] = value; }
        public string ZoneSmsText20 { get => Central.ZoneSmsTexts[19]; set => Central.ZoneSmsTexts[19] = value; }
        public string ZoneSmsText21 { get => Central.ZoneSmsTexts[20]; set => Central.ZoneSmsTexts[20] = value; }
        public string ZoneSmsText22 { get => Central.ZoneSmsTexts[21]; set => Central.ZoneSmsTexts[21] = value; }
        public string ZoneSmsText23 { get => Central.ZoneSmsTexts[22]; set => Central.ZoneSmsTexts[22] = value; }
        public string ZoneSmsText24 { get => Central.ZoneSmsTexts[23]; set => Central.ZoneSmsTexts[23] = value; }
        public string ZoneSmsText25 { get => Central.ZoneSmsTexts[24]; set => Central.ZoneSmsTexts[24] = value; }
        public string ZoneSmsText26 { get => Central.ZoneSmsTexts[25]; set => Central.ZoneSmsTexts[25] = value; }
        public string ZoneSmsText27 { get => Central.ZoneSmsTexts[26]; set => Central.ZoneSmsTexts[26] = value; }
        public string ZoneSmsText28 { get => Central.ZoneSmsTexts[27]; set => Central.ZoneSmsTexts[27] = value; }
        public string ZoneSmsText29 { get => Central.ZoneSmsTexts[28]; set => Central.ZoneSmsTexts[28] = value; }
        public string ZoneSmsText30 { get => Central.ZoneSmsTexts[29]; set => Central.ZoneSmsTexts[29] = value; }
        public string ZoneSmsText31 { get => Central.ZoneSmsTexts[30]; set => Central.ZoneSmsTexts[30] = value; }
        public string ZoneSmsText32 { get => Central.ZoneSmsTexts[31]; set => Central.ZoneSmsTexts[31] = value; }
        public string ZoneSmsText33 { get => Central.ZoneSmsTexts[32]; set => Central.ZoneSmsTexts[32] = value; }
        public string ZoneSmsText34 { get => Central.ZoneSmsTexts[33]; set => Central.ZoneSmsTexts[33] = value; }
        public string ZoneSmsText35 { get => Central.ZoneSmsTexts[34]; set => Central.ZoneSmsTexts[34] = value; }
        public string ZoneSmsText36 { get => Central.ZoneSmsTexts[35]; set => Central.ZoneSmsTexts[35] = value; }
        public string ZoneSmsText37 { get => Central.ZoneSmsTexts[36]; set => Central.ZoneSmsTexts[36] = value; }
        public string ZoneSmsText38 { get => Central.ZoneSmsTexts[37]; set => Central.ZoneSmsTexts[37] = value; }
        public string ZoneSmsText39 { get => Central.ZoneSmsTexts[38]; set => Central.ZoneSmsTexts[38] = value; }
        public string ZoneSmsText40 { get => Central.ZoneSmsTexts[39]; set => Central.ZoneSmsTexts[39] = value; }
        public string ZoneSmsText41 { get => Central.ZoneSmsTexts[40]; set => Central.ZoneSmsTexts[40] = value; }
        public string ZoneSmsText42 { get => Central.ZoneSmsTexts[41]; set => Central.ZoneSmsTexts[41] = value; }
        public string ZoneSmsText43 { get => Central.ZoneSmsTexts[42]; set => Central.ZoneSmsTexts[42] = value; }
        public string ZoneSmsText44 { get => Central.ZoneSmsTexts[43]; set => Central.ZoneSmsTexts[43] = value; }
        public string ZoneSmsText45 { get => Central.ZoneSmsTexts[44]; set => Central.ZoneSmsTexts[44] = value; }
        public string ZoneSmsText46 { get => Central.ZoneSmsTexts[45]; set => Central.ZoneSmsTexts[45] = value; }
        public string ZoneSmsText47 { get => Central.ZoneSmsTexts[46]; set => Central.ZoneSmsTexts[46] = value; }
        public string ZoneSmsText48 { get => Central.ZoneSmsTexts[47]; set => Central.ZoneSmsTexts[47] = value; }
        public string ZoneSmsText49 { get => Central.ZoneSmsTexts[48]; set => Central.ZoneSmsTexts[48] = value; }
        public string ZoneSmsText50 { get => Central.ZoneSmsTexts[49]; set => Central.ZoneSmsTexts[49] = value; }
        public string ZoneSmsText51 { get => Central.ZoneSmsTexts[50]; set => Central.ZoneSmsTexts[50] = value; }
        public string ZoneSmsText52 { get => Central.ZoneSmsTexts[51]; set => Central.ZoneSmsTexts[51] = value; }
        public string ZoneSmsText53 { get => Central.ZoneSmsTexts[52]; set => Central.ZoneSmsTexts[52] = value; }
        public string ZoneSmsText54 { get => Central.ZoneSmsTexts[53]; set => Central.ZoneSmsTexts[53] = value; }
        public string ZoneSmsText55 { get => Central.ZoneSmsTexts[54]; set => Central.ZoneSmsTexts[54] = value; }
        public string ZoneSmsText56 { get => Central.ZoneSmsTexts[55]; set => Central.ZoneSmsTexts[55] = value; }
        public string ZoneSmsText57 { get => Central.ZoneSmsTexts[56]; set => Central.ZoneSmsTexts[56] = value; }
        public string ZoneSmsText58 { get => Central.ZoneSmsTexts[57]; set => Central.ZoneSmsTexts[57] = value; }
        public string ZoneSmsText59 { get => Central.ZoneSmsTexts[58]; set => Central.ZoneSmsTexts[58] = value; }
        public string ZoneSmsText60 { get => Central.ZoneSmsTexts[59]; set => Central.ZoneSmsTexts[59] = value; }
        public string ZoneSmsText61 { get => Central.ZoneSmsTexts[60]; set => Central.ZoneSmsTexts[60] = value; }
        public string ZoneSmsText62 { get => Central.ZoneSmsTexts[61]; set => Central.ZoneSmsTexts[61] = value; }
        public string ZoneSmsText63 { get => Central.ZoneSmsTexts[62]; set => Central.ZoneSmsTexts[62] = value; }
        /// <summary>
        /// The last slot, 63, is ZoneCount minus one; a larger ZoneCount would add array entries
        /// that no property reaches.
        /// </summary>
        public string ZoneSmsText64 { get => Central.ZoneSmsTexts[63]; set => Central.ZoneSmsTexts[63] = value; }

        #endregion
    }
}
