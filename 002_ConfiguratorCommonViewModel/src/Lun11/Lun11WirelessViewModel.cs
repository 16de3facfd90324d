/*
 * Describes the wireless receiver and the zones, sirens and outputs enrolled to it, all held in
 * configuration.Wireless. Lun11Receiver holds the receiver checks and the repeater and identifier
 * conversions that the other classes share. The system view model sets the receiver type, and that
 * choice decides which columns and dialogs the zone page shows, whether sirens and outputs are
 * listed, and which zones may act as repeaters. Each list view model creates one view model for
 * every slot of its array once, then shows the first ZoneCount, SirenCount or OutputCount of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// What the wireless receiver allows, and the repeaters it has, for the wireless pages.
    /// </summary>
    public static class Lun11Receiver
    {
        public static bool IsCrow(Lun11Wireless wireless)
        {
            return wireless.ReceiverType == Lun11Lists.ReceiverCrow;
        }

        /// <summary>
        /// Rielta RK receivers (old and new).
        /// </summary>
        public static bool IsLunR(Lun11Wireless wireless)
        {
            // Codes 11 (ReceiverRieltaRk) and 12, the next entry in ReceiverTypes.
            return wireless.ReceiverType == Lun11Lists.ReceiverRieltaRk || wireless.ReceiverType == Lun11Lists.ReceiverRieltaRk + 1;
        }

        /// <summary>
        /// Receivers that work through radio repeaters: Astra-RI-M (old and new), Rielta RK (old
        /// and new) and LunAir.
        /// </summary>
        public static bool HasRepeaters(Lun11Wireless wireless)
        {
            // Codes 9, 13 (ReceiverAstraRimNew) and 15 in ReceiverTypes, besides the two codes of
            // IsLunR.
            return IsLunR(wireless) || wireless.ReceiverType == 9 || wireless.ReceiverType == Lun11Lists.ReceiverAstraRimNew
                || wireless.ReceiverType == 15;
        }

        /// <summary>
        /// Only Crow and Rielta RK receivers drive wireless sirens and outputs.
        /// </summary>
        public static bool HasSirens(Lun11Wireless wireless)
        {
            return IsCrow(wireless) || IsLunR(wireless);
        }

        /// <summary>
        /// A receiver code past ReceiverTypes leaves the name empty.
        /// </summary>
        public static string Text(Lun11Wireless wireless)
        {
            return Language.TransmitterType + ": " + Lun11Lists.Name(Lun11Lists.ReceiverTypes, wireless.ReceiverType);
        }

        /// <summary>
        /// "Not used" and the numbers of the zones in use that are radio repeaters.
        /// </summary>
        public static List<string> Repeaters(Lun11Wireless wireless)
        {
            // The entries are 1-based zone numbers, not list positions: with zones 2 and 5 as
            // repeaters the list is "Not used", "2", "5", and picking "5" stores 5 through
            // RepeaterCode. Zones past ZoneCount are not offered.
            var list = new List<string> { Language.NotUse };
            for (int i = 0; i < wireless.ZoneCount; i++)
                if (wireless.Zones[i].Zone.Type == Lun11Lists.ZoneRepeater)
                    list.Add((i + 1).ToString(CultureInfo.InvariantCulture));
            return list;
        }

        /// <summary>
        /// Code 0 is "Not used" and any other code is a zone number; terminal zones use the same
        /// conversion.
        /// </summary>
        public static string RepeaterName(byte repeater)
        {
            return repeater == 0 ? Language.NotUse : repeater.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// byte.Parse throws for text that is not a whole number from 0 to 255, so only entries of
        /// the offered lists should reach it.
        /// </summary>
        public static byte RepeaterCode(string name)
        {
            return name == Language.NotUse || string.IsNullOrEmpty(name) ? (byte)0 : byte.Parse(name, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A decimal identifier (Crow); empty text clears it.
        /// </summary>
        public static string DecimalId(uint id)
        {
            // Unlike HexId, 0 counts as an identifier here and shows as "0".
            return id == uint.MaxValue ? string.Empty : id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// NumberStyles.None accepts digits only. Text with spaces, a sign or separators, or a
        /// value above uint.MaxValue, fails and returns current, so "12 3" leaves the identifier
        /// unchanged.
        /// </summary>
        public static uint ParseDecimalId(string text, uint current)
        {
            uint id;
            return string.IsNullOrEmpty(text) ? uint.MaxValue : uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out id) ? id : current;
        }
    }

    /// <summary>
    /// The wireless receiver. Choosing another receiver clears every enrolled identifier and sets
    /// the sensor loss timeout to that receiver's shortest one; the unused receiver has no zones,
    /// sirens or outputs. The timeout is kept in seconds and shown in minutes.
    /// </summary>
    public class Lun11WirelessSystemViewModel : ViewModelBase
    {
        readonly Lun11Wireless _wireless;

        public Lun11WirelessSystemViewModel(Lun11Configuration configuration)
        {
            _wireless = configuration.Wireless;
        }

        public List<string> WirelesRecieverTypeList { get { return Lun11Lists.ReceiverTypes; } }

        public string ReciverType
        {
            get { return Lun11Lists.Name(Lun11Lists.ReceiverTypes, _wireless.ReceiverType); }
            set
            {
                // A name missing from the list keeps the current code, and then the identifiers
                // are kept too.
                byte type = Lun11Lists.Code(Lun11Lists.ReceiverTypes, value, _wireless.ReceiverType);
                // The identifiers are cleared before the new type is stored, because the
                // comparison needs the old type. Every slot is cleared, not only the slots in use.
                if (type != _wireless.ReceiverType)
                {
                    foreach (var zone in _wireless.Zones)
                        zone.SensorId = uint.MaxValue;
                    foreach (var siren in _wireless.Sirens)
                        siren.SensorId = uint.MaxValue;
                    foreach (var output in _wireless.Outputs)
                        output.SensorId = uint.MaxValue;
                }
                _wireless.ReceiverType = type;
                // MinSensorLossTimeout is in minutes and TestTimeout in seconds: choosing code 7
                // (ReceiverCrow) gives 10 minutes, stored as 600. This runs even when the type is
                // unchanged, so choosing the same receiver again also resets the timeout.
                _wireless.TestTimeout = (uint)Lun11Lists.MinSensorLossTimeout[type] * 60;
                if (type == 0)
                {
                    _wireless.ZoneCount = 0;
                    _wireless.SirenCount = 0;
                    _wireless.OutputCount = 0;
                }
                RaiseUpdated();
            }
        }

        /// <summary>
        /// Minutes; uint.MaxValue seconds (never set) reads as 0.
        /// </summary>
        public uint TestTimeoutWrlsConnect
        {
            // Writing 10 stores 600 seconds and reading 600 gives 10; 90 seconds would read as 1,
            // since the division drops the remainder.
            get { return _wireless.TestTimeout == uint.MaxValue ? 0 : _wireless.TestTimeout / 60; }
            set { _wireless.TestTimeout = value * 60; }
        }

        public bool IfAstraReciverType
        {
            get { return _wireless.ReceiverType == Lun11Lists.ReceiverAstra; }
        }

        /// <summary>
        /// Only the new Astra-RI-M receiver has frequency letters.
        /// </summary>
        public bool IfAstraRimNew
        {
            get { return _wireless.ReceiverType == Lun11Lists.ReceiverAstraRimNew; }
        }

        public List<string> FrequencyLetterList { get; } = Lun11Lists.Range(1, 4);

        /// <summary>
        /// Stored codes 0 to 3 show as "1" to "4".
        /// </summary>
        public string FrequencyLetter
        {
            get { return Lun11Lists.Name(FrequencyLetterList, _wireless.FrequencyLetter); }
            set { _wireless.FrequencyLetter = Lun11Lists.Code(FrequencyLetterList, value, _wireless.FrequencyLetter); }
        }

        public bool sendInterferenceCode
        {
            get { return _wireless.SendInterferenceCode; }
            set { _wireless.SendInterferenceCode = value; }
        }
    }

    /// <summary>
    /// One wireless zone: a zone with its sensor identifier (hex, or decimal for Crow), its
    /// repeater and, with an Ajax MRR101 receiver, a terminal zone. A zone that another zone uses
    /// as its terminal takes no terminal itself.
    /// </summary>
    public class Lun11WirelesZoneViewModel : Lun11ZoneViewModel
    {
        readonly Lun11Wireless _wireless;
        readonly Lun11WirelessZone _wirelessZone;

        /// <summary>
        /// The base gets the zone record held inside the wireless zone and the 1-based number, so
        /// the shared zone members edit this same record.
        /// </summary>
        public Lun11WirelesZoneViewModel(Lun11Configuration configuration, int index)
            : base(configuration.Wireless.Zones[index].Zone, index + 1)
        {
            _wireless = configuration.Wireless;
            _wirelessZone = _wireless.Zones[index];
        }

        /// <summary>
        /// Wireless zones get the whole ZoneTypes list, the repeater type included.
        /// </summary>
        public override List<string> Types { get { return Lun11Lists.ZoneTypes; } }

        public string NumberTxt
        {
            get { return Number.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// This property and NewWirelesZoneID both edit SensorId, one in hex and one in decimal: an
        /// identifier of 255 shows as "FF" here and "255" there.
        /// </summary>
        public string WirelesZoneID
        {
            get { return Lun11Lists.HexId(_wirelessZone.SensorId); }
            set { _wirelessZone.SensorId = Lun11Lists.ParseHexId(value); }
        }

        public string NewWirelesZoneID
        {
            get { return Lun11Receiver.DecimalId(_wirelessZone.SensorId); }
            set { _wirelessZone.SensorId = Lun11Receiver.ParseDecimalId(value, _wirelessZone.SensorId); }
        }

        /// <summary>
        /// The zone's own number is removed so that a zone cannot act as its own repeater.
        /// </summary>
        public List<string> RepeaterZonesNumbers
        {
            get { return Lun11Receiver.Repeaters(_wireless).Where(n => n != NumberTxt).ToList(); }
        }

        public string RepeaterZoneNumber
        {
            get { return Lun11Receiver.RepeaterName(_wirelessZone.Repeater); }
            set { _wirelessZone.Repeater = Lun11Receiver.RepeaterCode(value); }
        }

        public bool IsRepeaterEnabled
        {
            // Count > 1 means at least one repeater exists besides the "Not used" entry. A zone
            // that is not used, or is itself a repeater, takes none.
            get { return _zone.Type != 0 && _zone.Type != Lun11Lists.ZoneRepeater && RepeaterZonesNumbers.Count > 1; }
        }

        /// <summary>
        /// True when another zone in use has this zone as its terminal.
        /// </summary>
        public bool TerminalDescription
        {
            // Only zones in use are counted, and the reference check skips this zone's own record.
            get { return _wireless.Zones.Take(_wireless.ZoneCount).Any(z => z != _wirelessZone && z.Terminal == Number); }
        }

        /// <summary>
        /// Offers the zones in use, other than this one, that have no terminal of their own. If
        /// zone 1 uses zone 3, zone 1 is not offered to other zones, and IsTerminalEnabled stops
        /// zone 3 from taking a terminal, so terminals never chain.
        /// </summary>
        public List<string> TerminalZonesNumbers
        {
            get
            {
                var list = new List<string> { Language.NotUse };
                for (int i = 0; i < _wireless.ZoneCount; i++)
                    if (i + 1 != Number && _wireless.Zones[i].Terminal == 0)
                        list.Add((i + 1).ToString(CultureInfo.InvariantCulture));
                return list;
            }
        }

        public string TerminalZoneNumber
        {
            get { return Lun11Receiver.RepeaterName(_wirelessZone.Terminal); }
            set
            {
                // Terminal numbers use the repeater conversions, so "Not used" stores 0.
                _wirelessZone.Terminal = Lun11Receiver.RepeaterCode(value);
                // Inverse applies only while a terminal is set, so it is reset when the terminal
                // is removed.
                if (_wirelessZone.Terminal == 0)
                    _wirelessZone.Inverse = false;
            }
        }

        public bool IsTerminalEnabled
        {
            get { return _zone.Type != 0 && !TerminalDescription; }
        }

        public bool Inverse
        {
            get { return _wirelessZone.Inverse; }
            set { _wirelessZone.Inverse = value; }
        }

        public bool IsInverseEnabled
        {
            get { return _wirelessZone.Terminal != 0; }
        }

        public List<string> SensivityList { get; } = new List<string> { "1 (" + Language.Low + ")", "2", "3 (" + Language.High + ")" };

        /// <summary>
        /// Codes 0 to 2 stand for levels 1 to 3.
        /// </summary>
        public string Sensivity
        {
            get { return Lun11Lists.Name(SensivityList, _wirelessZone.Sensitivity); }
            set { _wirelessZone.Sensitivity = Lun11Lists.Code(SensivityList, value, _wirelessZone.Sensitivity); }
        }
    }

    /// <summary>
    /// The wireless zones in use (WirelesZonesCount of them) and the receiver's radio settings.
    /// ListSelectedIndex picks the zone whose sensor settings (Crow or Rielta RK) the dialogs
    /// edit; a Crow video sensor is linked to one of the cameras, whose events the camera members
    /// edit. Sensor settings are one word whose bit fields depend on the sensor type.
    /// </summary>
    public class Lun11WirelesZonesViewModel<TZone> : Lun11CameraEventViewModel where TZone : Lun11WirelesZoneViewModel
    {
        /// <summary>
        /// Sensor type codes, equal to the positions in WrlsSensorTypeList and to the indexes into
        /// SensorDefaults.
        /// </summary>
        public const byte Pir = 0, Magnet = 1, Smoke = 2, Glass = 3, Video = 4;

        /// <summary>
        /// Default settings word of each sensor type (PIR: 2 pulses with filter, gain 1; magnet
        /// and smoke: internal contact or smoke check on; glass: AND logic, break 2, fall and
        /// vibration 1).
        /// </summary>
        static readonly uint[] SensorDefaults = { 0x2010, 0x2004, 0x2004, 0x20A5, 0xE09000A2 };

        readonly Lun11Configuration _configuration;
        readonly Lun11Wireless _wireless;
        readonly List<TZone> _all;
        /// <summary>
        /// 0-based index, into the whole Zones array, of the zone the dialogs edit; cameras store
        /// the same index in LinkedZone.
        /// </summary>
        int _index;

        public Lun11WirelesZonesViewModel(Lun11Configuration configuration, Func<int, TZone> createZone)
        {
            _configuration = configuration;
            _wireless = configuration.Wireless;
            // Creates one view model per zone slot, once, with its 0-based index; Update only
            // chooses how many of them are shown.
            _all = Enumerable.Range(0, _wireless.Zones.Length).Select(createZone).ToList();
            WirelesZones = new ObservableCollection<TZone>();
            // Update fills WirelesZones from _all, so it must run after _all is built.
            Update();
        }

        Lun11WirelessZone Selected
        {
            get { return _wireless.Zones[_index]; }
        }

        public ObservableCollection<TZone> WirelesZones { get; }

        /// <summary>
        /// The counts 0 to WirelessZoneCount as text, the form WirelesZonesCount is set in.
        /// </summary>
        public List<string> WirelesZonesNumbers { get; } = Lun11Lists.Range(0, Lun11Configuration.WirelessZoneCount);

        public string WirelesZonesCount
        {
            get { return _wireless.ZoneCount.ToString(CultureInfo.InvariantCulture); }
            set
            {
                // byte.Parse throws for text that is not a number from 0 to 255;
                // WirelesZonesNumbers supplies valid values.
                _wireless.ZoneCount = byte.Parse(value, CultureInfo.InvariantCulture);
                // Without Update, WirelesZones would keep showing the old number of zones.
                Update();
            }
        }

        /// <summary>
        /// False while no receiver is chosen; the zone count cannot be set then.
        /// </summary>
        public bool UnusedOff
        {
            get { return _wireless.ReceiverType != 0; }
        }

        public string ReciverType
        {
            get { return Lun11Lists.Name(Lun11Lists.ReceiverTypes, _wireless.ReceiverType); }
        }

        public bool IsRieltaSettings { get { return _wireless.ReceiverType == Lun11Lists.ReceiverRielta; } }

        public bool IsCrowReciver { get { return Lun11Receiver.IsCrow(_wireless); } }

        public bool ShowCrowColumns { get { return Lun11Receiver.IsCrow(_wireless); } }

        public bool ShowAjaxColumns { get { return _wireless.ReceiverType == Lun11Lists.ReceiverAjaxMrr101; } }

        public bool ShowRieltaRkiСolumn { get { return Lun11Receiver.HasRepeaters(_wireless); } }

        public bool IsLunRSettings { get { return Lun11Receiver.IsLunR(_wireless); } }

        public bool RieltaUserConfigEnabled
        {
            get { return _wireless.RieltaUserConfig; }
            set { _wireless.RieltaUserConfig = value; }
        }

        /// <summary>
        /// Network number 1 to 127.
        /// </summary>
        public string RieltaNetwork
        {
            get { return _wireless.RieltaNetwork.ToString(CultureInfo.InvariantCulture); }
            set { _wireless.RieltaNetwork = byte.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Hex key; 0 and 0xFFFF (no key) show empty, and empty text stores 0xFFFF.
        /// </summary>
        public string RieltaKey
        {
            // Non-empty text is read back as hex, so "1F" stores 0x1F; ushort.Parse throws for
            // text that is not hex or is above FFFF.
            get { return _wireless.RieltaKey == ushort.MaxValue || _wireless.RieltaKey == 0 ? string.Empty : _wireless.RieltaKey.ToString("X"); }
            set { _wireless.RieltaKey = string.IsNullOrEmpty(value) ? ushort.MaxValue : ushort.Parse(value, NumberStyles.AllowHexSpecifier); }
        }

        /// <summary>
        /// This property and BtnOutCrow work as a radio pair. Only a true write changes
        /// CrowExternalSettings, so the false write that comes when the other button is checked
        /// does nothing.
        /// </summary>
        public bool BtnInCrow
        {
            get { return !_wireless.CrowExternalSettings; }
            set { if (value) _wireless.CrowExternalSettings = false; }
        }

        public bool BtnOutCrow
        {
            get { return _wireless.CrowExternalSettings; }
            set { if (value) _wireless.CrowExternalSettings = true; }
        }

        /// <summary>
        /// A negative value, such as -1 for no selection, becomes 0. Larger values are not limited
        /// here, but Update resets any index past the Zones array.
        /// </summary>
        public int ListSelectedIndex
        {
            get { return _index; }
            set
            {
                _index = value < 0 ? 0 : value;
                OnPropertyChanged("ListSelectedIndex");
            }
        }

        #region Crow sensor

        public List<string> WrlsSensorTypeList { get; } = new List<string> { "PIR", "Magnet", "Smoke", "Glass", "Video" };

        /// <summary>
        /// A new type takes that type's default settings and unlinks the zone's camera.
        /// </summary>
        public string SensorType
        {
            get { return Lun11Lists.Name(WrlsSensorTypeList, Selected.SensorType); }
            set
            {
                // A name missing from the list keeps the type, yet the settings are still reset
                // and the camera unlinked.
                byte type = Lun11Lists.Code(WrlsSensorTypeList, value, Selected.SensorType);
                Selected.SensorType = type;
                // The settings word means something different for each type, so the old bits are
                // replaced by the new type's defaults.
                Selected.SensorSettings = SensorDefaults[type];
                // LinkedZone holds a zone index, and byte.MaxValue marks a camera linked to no
                // zone.
                foreach (var camera in _configuration.Cameras.Where(c => c.LinkedZone == _index))
                    camera.LinkedZone = byte.MaxValue;
            }
        }

        public bool IsPirSensorType { get { return Selected.SensorType == Pir; } }
        public bool IsMagnetSensorType { get { return Selected.SensorType == Magnet; } }
        public bool IsSmokeSensorType { get { return Selected.SensorType == Smoke; } }
        public bool IsGlassSensorType { get { return Selected.SensorType == Glass; } }
        public bool IsVideoSensorType { get { return Selected.SensorType == Video; } }

        /// <summary>
        /// Reads width bits from position shift of the selected zone's settings: with settings
        /// 0x35, shift 4 and width 2 give (0x35 &gt;&gt; 4) &amp; 3 = 3.
        /// </summary>
        uint Field(int shift, int width)
        {
            return Lun11Lists.Field(Selected.SensorSettings, shift, width);
        }

        /// <summary>
        /// Replaces only those bits. Settings 0xFF with shift 5, width 2 and value 2 become 0xDF:
        /// the mask 0x60 clears bits 5-6, then 0x40 sets bit 6.
        /// </summary>
        void SetField(int shift, int width, uint value)
        {
            Selected.SensorSettings = Lun11Lists.SetField(Selected.SensorSettings, shift, width, value);
        }

        /// <summary>
        /// The field value is a list position. A value past the list, such as 7 in the 3-bit gain
        /// field that has five entries, reads as empty text.
        /// </summary>
        string GetChoice(List<string> list, int shift, int width)
        {
            return Lun11Lists.Name(list, (int)Field(shift, width));
        }

        /// <summary>
        /// Text not in the list is ignored, so the bits keep their value.
        /// </summary>
        void SetChoice(List<string> list, int shift, int width, string value)
        {
            int index = list.IndexOf(value);
            if (index >= 0)
                SetField(shift, width, (uint)index);
        }

        /// <summary>
        /// Positions 0 to 3 fill the 2-bit field at bits 4-5.
        /// </summary>
        public List<string> PirPulseList { get; } = new List<string>
        {
            "1 (+" + Language.TimeFilter + ")", "2 (+" + Language.TimeFilter + ")", "3 (+" + Language.TimeFilter + ")", "1 (" + Language.Instant + ")"
        };

        /// <summary>
        /// Bits 4-5.
        /// </summary>
        public string PirPulse { get { return GetChoice(PirPulseList, 4, 2); } set { SetChoice(PirPulseList, 4, 2, value); } }

        public List<string> PirGainList { get; } = new List<string> { "1 (" + Language.Low + ")", "2", "3", "4", "5 (" + Language.High + ")" };

        /// <summary>
        /// Bits 0-2.
        /// </summary>
        public string PirGain { get { return GetChoice(PirGainList, 0, 3); } set { SetChoice(PirGainList, 0, 3, value); } }

        /// <summary>
        /// Bit 3.
        /// </summary>
        public bool PirPetImmune { get { return Field(3, 1) == 1; } set { SetField(3, 1, value ? 1u : 0u); } }

        public List<string> MagnetLogicList { get; } = new List<string> { Language.LogicOr, Language.LogicAnd };

        /// <summary>
        /// Bit 0; the logic matters only with both contacts on.
        /// </summary>
        public string MagnetLogic { get { return GetChoice(MagnetLogicList, 0, 1); } set { SetChoice(MagnetLogicList, 0, 1, value); } }

        /// <summary>
        /// Bits 1 and 2 of the word; with a smoke sensor the same bits are read as HeatCheck and
        /// SmokeCheck.
        /// </summary>
        public bool MagnetExternal { get { return Field(1, 1) == 1; } set { SetField(1, 1, value ? 1u : 0u); } }

        public bool MagnetInternal { get { return Field(2, 1) == 1; } set { SetField(2, 1, value ? 1u : 0u); } }

        public bool IsEnableMagnetLogic { get { return MagnetInternal && MagnetExternal; } }

        public bool HeatCheck { get { return Field(1, 1) == 1; } set { SetField(1, 1, value ? 1u : 0u); } }

        public bool SmokeCheck { get { return Field(2, 1) == 1; } set { SetField(2, 1, value ? 1u : 0u); } }

        /// <summary>
        /// Shared by break, fall and vibration; its four levels fit each 2-bit field.
        /// </summary>
        static readonly List<string> GlassLevels = new List<string>
        {
            "0 (" + Language.NotUse + ")", "1 (" + Language.Low + ")", "2", "3 (" + Language.High + ")"
        };

        public List<string> GlassVibrationList { get { return GlassLevels; } }
        public List<string> GlassFallList { get { return GlassLevels; } }
        public List<string> GlassBreakList { get { return GlassLevels; } }
        /// <summary>
        /// Glass logic reuses the magnet's OR/AND list and, like it, bit 0.
        /// </summary>
        public List<string> GlassLogicList { get { return MagnetLogicList; } }

        /// <summary>
        /// Glass sensor: logic bit 0, break bits 1-2, fall bits 5-6, vibration bits 7-8.
        /// </summary>
        public string GlassLogic { get { return GetChoice(GlassLogicList, 0, 1); } set { SetChoice(GlassLogicList, 0, 1, value); } }
        public string GlassBreak { get { return GetChoice(GlassLevels, 1, 2); } set { SetChoice(GlassLevels, 1, 2, value); } }
        /// <summary>
        /// Choosing "2" for GlassFall writes 2 into bits 5-6, which is 0x40 in the word; the glass
        /// members leave bits 3 and 4 untouched.
        /// </summary>
        public string GlassFall { get { return GetChoice(GlassLevels, 5, 2); } set { SetChoice(GlassLevels, 5, 2, value); } }
        public string GlassVibration { get { return GetChoice(GlassLevels, 7, 2); } set { SetChoice(GlassLevels, 7, 2, value); } }

        #endregion

        #region Crow video

        /// <summary>
        /// Position 0 is "Not used" and position n is camera n, which is Cameras[n - 1].
        /// </summary>
        public List<string> CrowNumbersList { get; } = Lun11Lists.NotUseAnd(1, Lun11Configuration.CameraCount);

        /// <summary>
        /// The camera linked to the selected zone, "not used" for none; a camera serves one zone.
        /// </summary>
        public string CrowNumber
        {
            get
            {
                // FindIndex gives -1 when no camera is linked, which lands on "Not used"; camera 2
                // (index 1) linked to this zone reads as position 2.
                int camera = Array.FindIndex(_configuration.Cameras, c => c.LinkedZone == _index);
                return CrowNumbersList[camera + 1];
            }
            set
            {
                // Unknown text gives -2 and is ignored; "Not used" gives -1 and only unlinks.
                int camera = CrowNumbersList.IndexOf(value) - 1;
                if (camera < -1)
                    return;
                // Unlinking first leaves at most one camera on the zone. The chosen camera's
                // LinkedZone is then overwritten, which moves it off any other zone.
                foreach (var linked in _configuration.Cameras.Where(c => c.LinkedZone == _index))
                    linked.LinkedZone = byte.MaxValue;
                if (camera >= 0)
                    _configuration.Cameras[camera].LinkedZone = (byte)_index;
            }
        }

        public bool ShadingVideGroupBox
        {
            get { return Camera != null; }
        }

        /// <summary>
        /// The first camera linked to the selected zone. The base class edits its events, zones and
        /// groups through it, and they read as unset while it is null.
        /// </summary>
        protected override Lun11Camera Camera
        {
            get { return _configuration.Cameras.FirstOrDefault(c => c.LinkedZone == _index); }
        }

        #endregion

        #region Rielta RK sensor

        /// <summary>
        /// Code 0 is the other sensor type and code 1 is PIR.
        /// </summary>
        public List<string> WrlsSensorTypeLunRList { get; } = new List<string> { Language.Other1, "PIR" };

        /// <summary>
        /// A new type clears the sensor settings.
        /// </summary>
        public string SensorTypeLunR
        {
            get { return Lun11Lists.Name(WrlsSensorTypeLunRList, Selected.SensorType); }
            set
            {
                Selected.SensorType = Lun11Lists.Code(WrlsSensorTypeLunRList, value, Selected.SensorType);
                // These settings differ by type, so they are cleared rather than carried over.
                Selected.SensorSettings = 0;
            }
        }

        public bool IsPirR_LunR_SensorType
        {
            get { return Selected.SensorType == 1; }
        }

        public string HeaderName
        {
            // Code 11 (ReceiverRieltaRk) gets the first header, and the other receiver with
            // IsLunR, code 12, gets the second.
            get { return _wireless.ReceiverType == Lun11Lists.ReceiverRieltaRk ? "PIR-R" : "Piron-4RK"; }
        }

        public List<string> PirR_LunR_StabilityList { get; } = new List<string>
        {
            "1 - " + Language.Off, "2 - " + Language.UpTo10kg, "3 - " + Language.UpTo20kg, "4 - " + Language.UpTo40kg
        };

        /// <summary>
        /// Bits 0-2.
        /// </summary>
        public string PirR_LunR_Stability
        {
            // Four choices in a 3-bit field, so stored values 4 to 7 read as empty.
            get { return GetChoice(PirR_LunR_StabilityList, 0, 3); }
            set { SetChoice(PirR_LunR_StabilityList, 0, 3, value); }
        }

        #endregion

        /// <summary>
        /// Shows the zones in use again.
        /// </summary>
        public override void Update()
        {
            WirelesZones.Clear();
            // Take stops at the count, and a count above the number of slots shows every slot.
            foreach (var zone in _all.Take(_wireless.ZoneCount))
                WirelesZones.Add(zone);
            // Keeps Selected inside the Zones array after the list changes.
            if (_index >= _wireless.Zones.Length)
                _index = 0;
            RaiseRefreshed();
        }
    }

    public class Lun11WirelesSirenViewModel : Lun11GroupsMaskViewModel
    {
        readonly Lun11Wireless _wireless;
        readonly Lun11WirelessSiren _siren;

        /// <summary>
        /// index addresses Sirens, while the siren is numbered from 1.
        /// </summary>
        public Lun11WirelesSirenViewModel(Lun11Configuration configuration, int index)
        {
            _wireless = configuration.Wireless;
            _siren = _wireless.Sirens[index];
            Number = index + 1;
        }

        public int Number { get; }

        public string NumberTxt
        {
            get { return Number.ToString(CultureInfo.InvariantCulture); }
        }

        protected override ushort GroupsMask
        {
            get { return _siren.GroupsMask; }
            set { _siren.GroupsMask = value; }
        }

        /// <summary>
        /// This property and NewWirelesSirenId both edit SensorId, one in hex and one in decimal.
        /// </summary>
        public string WirelesSirenId
        {
            get { return Lun11Lists.HexId(_siren.SensorId); }
            set { _siren.SensorId = Lun11Lists.ParseHexId(value); }
        }

        public string NewWirelesSirenId
        {
            get { return Lun11Receiver.DecimalId(_siren.SensorId); }
            set { _siren.SensorId = Lun11Receiver.ParseDecimalId(value, _siren.SensorId); }
        }

        public bool OutsAsSirenKeyFobAck
        {
            get { return _siren.KeyFobAck; }
            set { _siren.KeyFobAck = value; }
        }

        public bool SirenConfirmAck
        {
            get { return _siren.SirenAck; }
            set { _siren.SirenAck = value; }
        }

        /// <summary>
        /// Sirens are not zones, so every repeater zone is offered.
        /// </summary>
        public List<string> RepeaterZonesNumbers
        {
            get { return Lun11Receiver.Repeaters(_wireless); }
        }

        public string RepeaterZoneNumber
        {
            get { return Lun11Receiver.RepeaterName(_siren.Repeater); }
            set { _siren.Repeater = Lun11Receiver.RepeaterCode(value); }
        }
    }

    /// <summary>
    /// Wireless sirens; only a Crow or Rielta RK receiver drives them (CrowOff), otherwise the
    /// page shows SetTextSiren and no sirens.
    /// </summary>
    public class Lun11WirelesSirensViewModel<TSiren> : ViewModelBase
    {
        readonly Lun11Wireless _wireless;
        readonly List<TSiren> _all;

        /// <summary>
        /// Creates one view model per siren slot, once, with its 0-based index.
        /// </summary>
        public Lun11WirelesSirensViewModel(Lun11Configuration configuration, Func<int, TSiren> createSiren)
        {
            _wireless = configuration.Wireless;
            _all = Enumerable.Range(0, _wireless.Sirens.Length).Select(createSiren).ToList();
        }

        /// <summary>
        /// True when IsCrow or IsLunR holds for the receiver.
        /// </summary>
        public bool CrowOff { get { return Lun11Receiver.HasSirens(_wireless); } }

        public string SetTextSiren { get { return "Wireless sirens need a Crow or Rielta RK receiver"; } }

        public string StrReceiverType { get { return Lun11Receiver.Text(_wireless); } }

        public bool IsCrowReciver { get { return Lun11Receiver.IsCrow(_wireless); } }

        public bool ShowRieltaRkiСolumn { get { return Lun11Receiver.HasRepeaters(_wireless); } }

        public List<string> WirelesSirensNumbers { get; } = Lun11Lists.Range(0, Lun11Configuration.WirelessSirenCount);

        public string WirelesSirensCount
        {
            get { return _wireless.SirenCount.ToString(CultureInfo.InvariantCulture); }
            // byte.Parse throws for text outside 0 to 255; WirelesSirensNumbers offers 0 to
            // WirelessSirenCount.
            set { _wireless.SirenCount = byte.Parse(value, CultureInfo.InvariantCulture); }
        }

        public IEnumerable<TSiren> WirelesSirens
        {
            // Shows the first SirenCount sirens only while HasSirens holds; otherwise it shows
            // none, whatever the count.
            get { return CrowOff ? _all.Take(_wireless.SirenCount) : Enumerable.Empty<TSiren>(); }
        }
    }

    /// <summary>
    /// A wireless output: an output with its hex identifier and repeater.
    /// </summary>
    public class Lun11WirelessOutputViewModel : Lun11OutViewModel
    {
        readonly Lun11Wireless _wireless;

        /// <summary>
        /// The base works on the wireless output record, so its type, zone and group members apply
        /// to this output too.
        /// </summary>
        public Lun11WirelessOutputViewModel(Lun11Configuration configuration, int index)
            : base(configuration.Wireless.Outputs[index], index + 1)
        {
            _wireless = configuration.Wireless;
        }

        /// <summary>
        /// 0 and uint.MaxValue show as empty, and empty text stores uint.MaxValue.
        /// </summary>
        public string WirelessOutputId
        {
            get { return Lun11Lists.HexId(_out.SensorId); }
            set { _out.SensorId = Lun11Lists.ParseHexId(value); }
        }

        public List<string> RepeaterZonesNumberList
        {
            get { return Lun11Receiver.Repeaters(_wireless); }
        }

        public string RepeaterZoneNumber
        {
            get { return Lun11Receiver.RepeaterName(_out.Repeater); }
            set { _out.Repeater = Lun11Receiver.RepeaterCode(value); }
        }

        public bool IsRepeaterEnabled
        {
            // A repeater can be set only for a receiver that works through repeaters.
            get { return Lun11Receiver.HasRepeaters(_wireless); }
        }
    }

    /// <summary>
    /// Wireless outputs; like sirens, only with a Crow or Rielta RK receiver.
    /// </summary>
    public class Lun11WirelessOutputsViewModel<TOut> : ViewModelBase
    {
        readonly Lun11Wireless _wireless;
        readonly List<TOut> _all;

        public Lun11WirelessOutputsViewModel(Lun11Configuration configuration, Func<int, TOut> createOut)
        {
            _wireless = configuration.Wireless;
            // Creates one view model per output slot, once, in the same way as the sirens.
            _all = Enumerable.Range(0, _wireless.Outputs.Length).Select(createOut).ToList();
        }

        public bool CrowOff { get { return Lun11Receiver.HasSirens(_wireless); } }

        /// <summary>
        /// True when identifiers can be enrolled.
        /// </summary>
        public bool CrowRecieverType { get { return Lun11Receiver.HasSirens(_wireless); } }

        public string SetTextOutputs { get { return "Wireless outputs need a Crow or Rielta RK receiver"; } }

        public string StrReceiverType { get { return Lun11Receiver.Text(_wireless); } }

        public List<string> WirelesOutputsNumbers { get; } = Lun11Lists.Range(0, Lun11Configuration.WirelessOutputCount);

        public string WirelesOutputsCount
        {
            get { return _wireless.OutputCount.ToString(CultureInfo.InvariantCulture); }
            set { _wireless.OutputCount = byte.Parse(value, CultureInfo.InvariantCulture); }
        }

        public IEnumerable<TOut> WirelesOutputs
        {
            // Outputs are listed, up to OutputCount, only while HasSirens holds for the receiver.
            get { return CrowOff ? _all.Take(_wireless.OutputCount) : Enumerable.Empty<TOut>(); }
        }
    }
}
