/*
 * Binds the monitoring-station page to the panel's main and additional configuration blocks: each
 * property reads or writes a field of Config or ConfigAdditional at the moment it is called, so
 * the page holds no copy of its own. The choice lists are built once in the constructor. A choice
 * is stored as its position in its list, and the getters turn that number back into text. Flags
 * stored as bytes are shown as booleans, and each slot of the group and zone SMS text arrays has
 * its own property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Languages;
using NorbeRex.Lun29C_4G.Model.Enums;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// The monitoring station: its kind, the object's name, the phone line connection and the group
    /// and zone texts.
    /// </summary>
    public class CentralViewModel : Lun29C4GViewModelBase
    {
        /// <summary>
        /// The visibility properties hand the view these two texts rather than a bool;
        /// VisiblePhoneLine picks one of them from the stored work mode.
        /// </summary>
        private const string Visible = "Visible";
        private const string Collapsed = "Collapsed";

        #region Constructor

        /// <summary>
        /// Builds the three choice lists the page offers. The model is kept by the base class and
        /// nothing from it is read here, so the lists don't depend on the stored configuration.
        /// </summary>
        public CentralViewModel(BaseLun29C4GConfigurationProxy model)
            : base(model)
        {
            // Enum.GetNames lists the names ordered by their underlying values. TypeCentral stores
            // a name's position in this list as WorkMode, while VisiblePhoneLine compares that
            // byte with the PcnWorkMode.Phoenix value, so the two readings agree when each value
            // equals its position.
            TypeCentralList = Enum.GetNames(typeof(PcnWorkMode)).ToList();
            // Mode9с stores the position of the chosen text, so the order of this list fixes what
            // each PcnType byte means; inserting an entry ahead of another would change how stored
            // values read.
            Mode9сList = new List<string> { Language.NotUsed, Language.Intrusion };
            // The texts "1" to "8", matching the eight slots of GroupTexts and UserPasswords;
            // UseGroup parses the chosen text straight back to a byte.
            UseGroupList = Enumerable.Range(1, 8).Select(x => x.ToString()).ToList();
        }

        #endregion

        #region Monitoring station

        /// <summary>
        /// The PcnWorkMode names, in their order.
        /// </summary>
        public List<string> TypeCentralList { get; private set; }

        /// <summary>
        /// Null when the stored work mode is none of the list.
        /// </summary>
        public string TypeCentral
        {
            // The stored byte indexes the list: WorkMode 0 gives the first name Enum.GetNames
            // returned, 1 the second, and so on.
            get { return TypeCentralList.ElementAtOrDefault(Config.WorkMode); }
            // A text not in the list makes IndexOf return -1, which the byte cast turns into 255;
            // the getter then finds no element and returns null.
            set { Config.WorkMode = (byte)TypeCentralList.IndexOf(value); }
        }

        /// <summary>
        /// The phone line settings apply to the Phoenix station only.
        /// </summary>
        public string VisiblePhoneLine
        {
            // Reads the byte on each call, so the phone line section follows whatever TypeCentral
            // last stored; any other mode, including 255 from an unknown choice, collapses it.
            get { return Config.WorkMode == (byte)PcnWorkMode.Phoenix ? Visible : Collapsed; }
        }

        public string ObjectNameSMS
        {
            get { return Config.ObjectNameSMS; }
            // The text passes through unchanged; this setter does not check it against the
            // 20-character MaxLength on the model field.
            set { Config.ObjectNameSMS = value; }
        }

        #endregion

        #region Phone line

        /// <summary>
        /// Always shown: the Lun 29C-4G sets no condition on it.
        /// </summary>
        public string VisibleUsedGroups
        {
            get { return Visible; }
        }

        public List<string> UseGroupList { get; private set; }

        public string UseGroup
        {
            // The stored count shown as text, so the model's default of 8 selects the last entry
            // of UseGroupList.
            get { return Config.UsedGroups.ToString(); }
            // byte.Parse throws FormatException on text that is not a number and OverflowException
            // above 255, so the value must come from UseGroupList; a number outside 1 to 8 that
            // does parse, such as "9", is stored as given.
            set { Config.UsedGroups = byte.Parse(value); }
        }

        /// <summary>
        /// Unused and intrusion, stored as PcnType 0 and 1.
        /// </summary>
        public List<string> Mode9сList { get; private set; }

        public string Mode9с
        {
            // Same mapping as TypeCentral: PcnType 0 shows the not-used text, 1 the intrusion
            // text, and 2 or more returns null.
            get { return Mode9сList.ElementAtOrDefault(Config.PcnType); }
            // An unknown text stores 255, through the -1 that IndexOf returns.
            set { Config.PcnType = (byte)Mode9сList.IndexOf(value); }
        }

        /// <summary>
        /// Always true: the Lun 29C-4G sets no condition on it.
        /// </summary>
        public bool EnableDialMode
        {
            get { return true; }
        }

        public byte HandshakeDelay
        {
            // The handshake and dialing delays pass straight through as bytes, so the view must
            // keep them within 0 to 255; the model defaults both to 5.
            get { return Config.HandshakeDelay; }
            set { Config.HandshakeDelay = value; }
        }

        public byte WaitingDialing
        {
            get { return Config.WaitingDialing; }
            set { Config.WaitingDialing = value; }
        }

        public uint DialTestTimeout
        {
            // DialTestTimeout is a uint, so unlike the delays beside it, it can hold values far
            // above 255; the model default is 60.
            get { return Config.DialTestTimeout; }
            set { Config.DialTestTimeout = value; }
        }

        public bool DialSwitch24v
        {
            // Any nonzero byte reads as true, so a stored 255 shows as checked and becomes 1 once
            // the box is written back; false always writes 0.
            get { return Config.DialSwitch24v != 0; }
            set { Config.DialSwitch24v = (byte)(value ? 1 : 0); }
        }

        public bool DialSwitchTest
        {
            // Same byte-to-bool mapping as DialSwitch24v.
            get { return Config.DialSwitchTest != 0; }
            set { Config.DialSwitchTest = (byte)(value ? 1 : 0); }
        }

        #endregion

        #region Group and zone texts

        /// <summary>
        /// GroupSmsTextN reads and writes GroupTexts[N - 1], so GroupSmsText1 is slot 0 and
        /// GroupSmsText8 is slot 7. These properties expect the array to hold at least eight
        /// entries, as the model's default does; a shorter array makes the higher ones throw
        /// IndexOutOfRangeException.
        /// </summary>
        public string GroupSmsText1 { get { return ConfigAdditional.GroupTexts[0]; } set { ConfigAdditional.GroupTexts[0] = value; } }
        public string GroupSmsText2 { get { return ConfigAdditional.GroupTexts[1]; } set { ConfigAdditional.GroupTexts[1] = value; } }
        public string GroupSmsText3 { get { return ConfigAdditional.GroupTexts[2]; } set { ConfigAdditional.GroupTexts[2] = value; } }
        public string GroupSmsText4 { get { return ConfigAdditional.GroupTexts[3]; } set { ConfigAdditional.GroupTexts[3] = value; } }
        public string GroupSmsText5 { get { return ConfigAdditional.GroupTexts[4]; } set { ConfigAdditional.GroupTexts[4] = value; } }
        public string GroupSmsText6 { get { return ConfigAdditional.GroupTexts[5]; } set { ConfigAdditional.GroupTexts[5] = value; } }
        public string GroupSmsText7 { get { return ConfigAdditional.GroupTexts[6]; } set { ConfigAdditional.GroupTexts[6] = value; } }
        public string GroupSmsText8 { get { return ConfigAdditional.GroupTexts[7]; } set { ConfigAdditional.GroupTexts[7] = value; } }

        /// <summary>
        /// ZoneSmsTextN maps to ZoneTexts[N - 1] in the same way, covering zones 1 to 64 over the
        /// 64 entries the model creates with Enumerable.Repeat. The setters store the text as
        /// given, without applying the 20-character MaxLength.
        /// </summary>
        public string ZoneSmsText1 { get { return ConfigAdditional.ZoneTexts[0]; } set { ConfigAdditional.ZoneTexts[0] = value; } }
        public string ZoneSmsText2 { get { return ConfigAdditional.ZoneTexts[1]; } set { ConfigAdditional.ZoneTexts[1] = value; } }
        public string ZoneSmsText3 { get { return ConfigAdditional.ZoneTexts[2]; } set { ConfigAdditional.ZoneTexts[2] = value; } }
        public string ZoneSmsText4 { get { return ConfigAdditional.ZoneTexts[3]; } set { ConfigAdditional.ZoneTexts[3] = value; } }
        public string ZoneSmsText5 { get { return ConfigAdditional.ZoneTexts[4]; } set { ConfigAdditional.ZoneTexts[4] = value; } }
        public string ZoneSmsText6 { get { return ConfigAdditional.ZoneTexts[5]; } set { ConfigAdditional.ZoneTexts[5] = value; } }
        public string ZoneSmsText7 { get { return ConfigAdditional.ZoneTexts[6]; } set { ConfigAdditional.ZoneTexts[6] = value; } }
        public string ZoneSmsText8 { get { return ConfigAdditional.ZoneTexts[7]; } set { ConfigAdditional.ZoneTexts[7] = value; } }
        public string ZoneSmsText9 { get { return ConfigAdditional.ZoneTexts[8]; } set { ConfigAdditional.ZoneTexts[8] = value; } }
        public string ZoneSmsText10 { get { return ConfigAdditional.ZoneTexts[9]; } set { ConfigAdditional.ZoneTexts[9] = value; } }
        public string ZoneSmsText11 { get { return ConfigAdditional.ZoneTexts[10]; } set { ConfigAdditional.ZoneTexts[10] = value; } }
        public string ZoneSmsText12 { get { return ConfigAdditional.ZoneTexts[11]; } set { ConfigAdditional.ZoneTexts[11] = value; } }
        public string ZoneSmsText13 { get { return ConfigAdditional.ZoneTexts[12]; } set { ConfigAdditional.ZoneTexts[12] = value; } }
        public string ZoneSmsText14 { get { return ConfigAdditional.ZoneTexts[13]; } set { ConfigAdditional.ZoneTexts[13] = value; } }
        public string ZoneSmsText15 { get { return ConfigAdditional.ZoneTexts[14]; } set { ConfigAdditional.ZoneTexts[14] = value; } }
        public string ZoneSmsText16 { get { return ConfigAdditional.ZoneTexts[15]; } set { ConfigAdditional.ZoneTexts[15] = value; } }
        public string ZoneSmsText17 { get { return ConfigAdditional.ZoneTexts[16]; } set { ConfigAdditional.ZoneTexts[16] = value; } }
        public string ZoneSmsText18 { get { return ConfigAdditional.ZoneTexts[17]; } set { ConfigAdditional.ZoneTexts[17] = value; } }
        public string ZoneSmsText19 { get { return ConfigAdditional.ZoneTexts[18]; } set { ConfigAdditional.ZoneTexts[18] = value; } }
        public string ZoneSmsText20 { get { return ConfigAdditional.ZoneTexts[19]; } set { ConfigAdditional.ZoneTexts[19] = value; } }
        public string ZoneSmsText21 { get { return ConfigAdditional.ZoneTexts[20]; } set { ConfigAdditional.ZoneTexts[20] = value; } }
        public string ZoneSmsText22 { get { return ConfigAdditional.ZoneTexts[21]; } set { ConfigAdditional.ZoneTexts[21] = value; } }
        public string ZoneSmsText23 { get { return ConfigAdditional.ZoneTexts[22]; } set { ConfigAdditional.ZoneTexts[22] = value; } }
        public string ZoneSmsText24 { get { return ConfigAdditional.ZoneTexts[23]; } set { ConfigAdditional.ZoneTexts[23] = value; } }
        public string ZoneSmsText25 { get { return ConfigAdditional.ZoneTexts[24]; } set { ConfigAdditional.ZoneTexts[24] = value; } }
        public string ZoneSmsText26 { get { return ConfigAdditional.ZoneTexts[25]; } set { ConfigAdditional.ZoneTexts[25] = value; } }
        public string ZoneSmsText27 { get { return ConfigAdditional.ZoneTexts[26]; } set { ConfigAdditional.ZoneTexts[26] = value; } }
        public string ZoneSmsText28 { get { return ConfigAdditional.ZoneTexts[27]; } set { ConfigAdditional.ZoneTexts[27] = value; } }
        public string ZoneSmsText29 { get { return ConfigAdditional.ZoneTexts[28]; } set { ConfigAdditional.ZoneTexts[28] = value; } }
        public string ZoneSmsText30 { get { return ConfigAdditional.ZoneTexts[29]; } set { ConfigAdditional.ZoneTexts[29] = value; } }
        public string ZoneSmsText31 { get { return ConfigAdditional.ZoneTexts[30]; } set { ConfigAdditional.ZoneTexts[30] = value; } }
        public string ZoneSmsText32 { get { return ConfigAdditional.ZoneTexts[31]; } set { ConfigAdditional.ZoneTexts[31] = value; } }
        public string ZoneSmsText33 { get { return ConfigAdditional.ZoneTexts[32]; } set { ConfigAdditional.ZoneTexts[32] = value; } }
        public string ZoneSmsText34 { get { return ConfigAdditional.ZoneTexts[33]; } set { ConfigAdditional.ZoneTexts[33] = value; } }
        public string ZoneSmsText35 { get { return ConfigAdditional.ZoneTexts[34]; } set { ConfigAdditional.ZoneTexts[34] = value; } }
        public string ZoneSmsText36 { get { return ConfigAdditional.ZoneTexts[35]; } set { ConfigAdditional.ZoneTexts[35] = value; } }
        public string ZoneSmsText37 { get { return ConfigAdditional.ZoneTexts[36]; } set { ConfigAdditional.ZoneTexts[36] = value; } }
        public string ZoneSmsText38 { get { return ConfigAdditional.ZoneTexts[37]; } set { ConfigAdditional.ZoneTexts[37] = value; } }
        public string ZoneSmsText39 { get { return ConfigAdditional.ZoneTexts[38]; } set { ConfigAdditional.ZoneTexts[38] = value; } }
        public string ZoneSmsText40 { get { return ConfigAdditional.ZoneTexts[39]; } set { ConfigAdditional.ZoneTexts[39] = value; } }
        public string ZoneSmsText41 { get { return ConfigAdditional.ZoneTexts[40]; } set { ConfigAdditional.ZoneTexts[40] = value; } }
        public string ZoneSmsText42 { get { return ConfigAdditional.ZoneTexts[41]; } set { ConfigAdditional.ZoneTexts[41] = value; } }
        public string ZoneSmsText43 { get { return ConfigAdditional.ZoneTexts[42]; } set { ConfigAdditional.ZoneTexts[42] = value; } }
        public string ZoneSmsText44 { get { return ConfigAdditional.ZoneTexts[43]; } set { ConfigAdditional.ZoneTexts[43] = value; } }
        public string ZoneSmsText45 { get { return ConfigAdditional.ZoneTexts[44]; } set { ConfigAdditional.ZoneTexts[44] = value; } }
        public string ZoneSmsText46 { get { return ConfigAdditional.ZoneTexts[45]; } set { ConfigAdditional.ZoneTexts[45] = value; } }
        public string ZoneSmsText47 { get { return ConfigAdditional.ZoneTexts[46]; } set { ConfigAdditional.ZoneTexts[46] = value; } }
        public string ZoneSmsText48 { get { return ConfigAdditional.ZoneTexts[47]; } set { ConfigAdditional.ZoneTexts[47] = value; } }
        public string ZoneSmsText49 { get { return ConfigAdditional.ZoneTexts[48]; } set { ConfigAdditional.ZoneTexts[48] = value; } }
        public string ZoneSmsText50 { get { return ConfigAdditional.ZoneTexts[49]; } set { ConfigAdditional.ZoneTexts[49] = value; } }
        public string ZoneSmsText51 { get { return ConfigAdditional.ZoneTexts[50]; } set { ConfigAdditional.ZoneTexts[50] = value; } }
        public string ZoneSmsText52 { get { return ConfigAdditional.ZoneTexts[51]; } set { ConfigAdditional.ZoneTexts[51] = value; } }
        public string ZoneSmsText53 { get { return ConfigAdditional.ZoneTexts[52]; } set { ConfigAdditional.ZoneTexts[52] = value; } }
        public string ZoneSmsText54 { get { return ConfigAdditional.ZoneTexts[53]; } set { ConfigAdditional.ZoneTexts[53] = value; } }
        public string ZoneSmsText55 { get { return ConfigAdditional.ZoneTexts[54]; } set { ConfigAdditional.ZoneTexts[54] = value; } }
        public string ZoneSmsText56 { get { return ConfigAdditional.ZoneTexts[55]; } set { ConfigAdditional.ZoneTexts[55] = value; } }
        public string ZoneSmsText57 { get { return ConfigAdditional.ZoneTexts[56]; } set { ConfigAdditional.ZoneTexts[56] = value; } }
        public string ZoneSmsText58 { get { return ConfigAdditional.ZoneTexts[57]; } set { ConfigAdditional.ZoneTexts[57] = value; } }
        public string ZoneSmsText59 { get { return ConfigAdditional.ZoneTexts[58]; } set { ConfigAdditional.ZoneTexts[58] = value; } }
        public string ZoneSmsText60 { get { return ConfigAdditional.ZoneTexts[59]; } set { ConfigAdditional.ZoneTexts[59] = value; } }
        public string ZoneSmsText61 { get { return ConfigAdditional.ZoneTexts[60]; } set { ConfigAdditional.ZoneTexts[60] = value; } }
        public string ZoneSmsText62 { get { return ConfigAdditional.ZoneTexts[61]; } set { ConfigAdditional.ZoneTexts[61] = value; } }
        public string ZoneSmsText63 { get { return ConfigAdditional.ZoneTexts[62]; } set { ConfigAdditional.ZoneTexts[62] = value; } }
        /// <summary>
        /// The last property reaches index 63, the final slot of a 64-entry array; more zones would
        /// need both a longer array and more properties here.
        /// </summary>
        public string ZoneSmsText64 { get { return ConfigAdditional.ZoneTexts[63]; } set { ConfigAdditional.ZoneTexts[63] = value; } }

        #endregion
    }
}
