/*
 * Edits the wireless-zone part of a panel configuration. Each property reads or writes the working
 * configuration behind _model, and most have an Original twin and an IsChanged flag that compare
 * against the configuration from GetOriginalLunConfigurationProxy. Update is the central refresh:
 * it derives the zone count from the enable mask, limits the selectable counts for some receiver
 * types, rewrites the mask and rebuilds one WirelesZoneGroupViewModel per zone. Per-zone sensor
 * and camera properties all address crowWrlsSensors[_index] and WirelessZones[_index], so the zone
 * must be chosen through ListSelectedIndex or a zone's terminal-change event before they are read.
 * Sensor options are packed bitfields in one settings word, turned into labels through
 * dictionaries keyed by field value, and up to 16 cameras are tied to zones through a 6-bit field
 * in their StateMode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using NorbeRex.Lun11Mod3.Helpers;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.Model.Enums;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Extensions;
#pragma warning disable 1591

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// Uses ImagePath, OnPropertyChanged, RaiseUpdated and UpdateBinding from SimBaseViewModel; the
	/// wrapped _model must be a Lun11M3ConfigurationProxy, otherwise ConfigProxy is null.
	/// </summary>
	public class WirelesZonesViewModel : SimBaseViewModel
	{
		#region fields
		/// <summary>
		/// Zone view model last published as the selected list item; Update sets it to the first
		/// zone, while the terminal-change handler walks the whole list and leaves it on the last.
		/// </summary>
		private WirelesZoneGroupViewModel _lstSelectedItem = null;
		/// <summary>
		/// Current number of enabled wireless zones, 0 to 48; after EnableWirelesZones the enable
		/// mask holds exactly this many set bits, starting at zone 0.
		/// </summary>
		private int _wrlsZoneCount;
		/// <summary>
		/// Target of MinSensorLossToutRulesDictionary lookups; every read of MinSensorLossTout
		/// overwrites it, so a value given to that property's setter lasts only until the next
		/// read.
		/// </summary>
		private int _minSensorLossTout;
		/// <summary>
		/// Refreshed only when OriginalWirelesZonesCount is read, and IsChangedWirelesZonesCount
		/// compares against whatever it holds at that moment.
		/// </summary>
		private int _originalWirelessZoneCount;
		/// <summary>
		/// Receiver type codes 0 to 15 and their labels; the ReciverType setter turns a chosen
		/// label back into its code with KeyByValue.
		/// </summary>
		private Dictionary<byte, string> _wrlsRecieverType;
		/// <summary>
		/// Default settings words that the SensorType setter writes for the chosen type. Read
		/// through the PIR masks below, 0x2010 gives pulse key 1 ("2" with time filter), gain key 0
		/// (level 1, low) and pet immunity off.
		/// </summary>
		private const uint PirSetDefault = 0x2010;
		/// <summary>
		/// One word serves both types because their bits are read differently. 0x2004 gives magnet
		/// logic OR, internal contact on and external off, and for smoke it gives smoke check on
		/// and heat check off.
		/// </summary>
		private const uint MagnetSetDefault = 0x2004;
		private const uint SmokeSetDefault = 0x2004;
		/// <summary>
		/// Through the glass masks, 0xA5 in the low byte gives logic key 1 (AND), break key 2, fall
		/// key 1 (low) and vibration key 1 (low).
		/// </summary>
		private const uint GlassSetDefault = 0x20A5;
		private const uint CameraSetSetDefault = 0xE09000A2;
		/// <summary>
		/// Crow sensor type code to name; the keys are WrlsSensorType values, which also index
		/// _sensorSetDefault.
		/// </summary>
		private Dictionary<byte, string> _wrlsSensorType;
		/// <summary>
		/// This field and _btnOutCrow are caches; each getter recomputes them from
		/// crowWirelessSensorsExtSettingsEnable before returning.
		/// </summary>
		private bool _btnInCrow;
		private bool _btnOutCrow;
		//--
		private Dictionary<uint, string> _pirPulseType;
		private Dictionary<uint, string> _pirGainType;
		private Dictionary<uint, string> _magnetLogicType;
		private Dictionary<uint, string> _glassVibrationType;
		private Dictionary<uint, string> _glassFallType;
		private Dictionary<uint, string> _glassBreakType;
		private Dictionary<uint, string> _glassLogicType;
		/// <summary>
		/// Camera choices: key -1 means no camera, and keys 0 to 15 are positions in
		/// CrowVideoConfiguration shown one-based, so the label "4" selects
		/// CrowVideoConfiguration[3].
		/// </summary>
		private Dictionary<int, string> _crowVideoNumDictionary;
		/// <summary>
		/// Rebuilt on every read of CrowNumbersList, minus the cameras already tied to other zones.
		/// </summary>
		private List<string> _crowNumList;
		//--Lun-R
		private Dictionary<byte, string> _wrlsSensorTypeLunR;
		private Dictionary<uint, string> _pirR_LunR_StabilityType;
		//--Lun-Air
		private const uint PirSetLunAirDefault = 0xFF02;
		private const uint MagnetSetLunAirDefault = 0xFF02;
		/// <summary>
		/// Type bytes for Lun-Air sensors. SensorTypeLunAir uses positions 0 and 1 for its two
		/// choices, and the remaining three equal the literal types
		/// OnCurrentWrlsZoneTerminalChanged writes for special zone types.
		/// </summary>
		private readonly byte[] _sensorTypeLunAir = {0x40, 0x30, 0x10, 0x50, 0x20};
		private Dictionary<byte, string> _wrlsSensorTypeLunAir;
		private Dictionary<uint, string> _pirGainTypeLunAir;
		//--
		private int _selectedIndex = 0;
		/// <summary>
		/// Set by CalculateWirelesZoneCount to whether any zone is enabled, and read by
		/// ChangeImagePath.
		/// </summary>
		private bool _enable = false;
		private readonly ObservableCollection<WirelesZoneGroupViewModel> _wirelesZoneGroup = new ObservableCollection<WirelesZoneGroupViewModel>();
		/// <summary>
		/// Indexed by WrlsSensorType value and filled in the constructor; five slots for the five
		/// Crow sensor types.
		/// </summary>
		private readonly uint[] _sensorSetDefault = new uint[5];
		/// <summary>
		/// Zone position used by every per-zone property; -1 from the view is mapped to 0, so it
		/// never goes negative.
		/// </summary>
		private int _index = 0;
		/// <summary>
		/// Indexed by the key SensorTypeLunAir resolves from its label, 0 or 1.
		/// </summary>
		private readonly uint[] _sensorSetLunAirDefault = new uint[2];
		/// <summary>
		/// Last zone-count limit computed by CalculateZoneCount and its new value; both go back to
		/// -1 for receivers without a limit, so the next limited receiver always rebuilds the
		/// choices.
		/// </summary>
		private int _numOld = -1;
		private int _numNew = -1;
		#endregion

		#region ConfigProxy

		/// <summary>
		/// Working configuration; null when _model is another proxy type, which is why many members
		/// test it first.
		/// </summary>
		private Lun11M3ConfigurationProxy ConfigProxy
		{
			get { return _model as Lun11M3ConfigurationProxy; }
		}

		/// <summary>
		/// Fetched anew on each access; all Original properties read through it.
		/// </summary>
		private Lun11M3ConfigurationProxy ConfigProxyOrig
		{
			get { return _model.GetOriginalLunConfigurationProxy() as Lun11M3ConfigurationProxy; }
		}

		#endregion

		#region InitializeWirelesRecieverType

		/// <summary>
		/// Fills the receiver label table and the minimum sensor-loss timeout, in minutes, per
		/// receiver code. Code 0 has no entry, so a lookup for it gives 0. Code 4, for example,
		/// gives 10 minutes, which the ReciverType setter stores as 600 seconds.
		/// </summary>
		private void InitializeWirelesRecieverType()
		{
			_wrlsRecieverType = new Dictionary<byte, string>
			{
				{0, Languages.Language.WirelesZones_Unused},
				{1, Languages.Language.WirelesReciver_ViSonic},
				{2, Languages.Language.WirelesReciver_Ajax},
				{3, Languages.Language.WirelesReciver_Astra},
				{4, Languages.Language.WirelesReciver_Rielta},
				{5, Languages.Language.WirelesReciver_Roiscok},
				{6, Languages.Language.WirelesReciver_R433Visonic},
				{7, Languages.Language.WirelesReciver_Crow},
				{8, Languages.Language.WirelesReciver_Р433МJablotron},
				{9, Languages.Language.WirelesReceiver_AstraRIM},
				{10, Languages.Language.WirelesReciver_AjaxMRR101},
				{11, Languages.Language.WirelesReciver_RieltaRK},
				{12, Languages.Language.WirelesReciver_RieltaRK + " New"},
				{13, Languages.Language.WirelesReceiver_AstraRIM + " New"},
				{14, Languages.Language.ProtectionAndSecurity},
				{15, "LunAir"}
			};
			MinSensorLossToutRulesDictionary = new Dictionary<byte, int>();
			MinSensorLossToutRulesDictionary.Add(1, 70);
			MinSensorLossToutRulesDictionary.Add(2, 70);
			MinSensorLossToutRulesDictionary.Add(3, 70);
			MinSensorLossToutRulesDictionary.Add(4, 10);
			MinSensorLossToutRulesDictionary.Add(11, 10);
			MinSensorLossToutRulesDictionary.Add(5, 70);
			MinSensorLossToutRulesDictionary.Add(6, 70);
			MinSensorLossToutRulesDictionary.Add(7, 10);
			MinSensorLossToutRulesDictionary.Add(8, 45);
			MinSensorLossToutRulesDictionary.Add(9, 70);
			MinSensorLossToutRulesDictionary.Add(10, 25);
			MinSensorLossToutRulesDictionary.Add(12, 10);
			MinSensorLossToutRulesDictionary.Add(13, 70);
			MinSensorLossToutRulesDictionary.Add(14, 10);
			MinSensorLossToutRulesDictionary.Add(15, 10);
		}

		#endregion

		#region ctor
		/// <summary>
		/// All lookup tables and option lists are filled before Update runs at the end, since
		/// Update and the bindings it refreshes read them.
		/// </summary>
		public WirelesZonesViewModel(BaseLun11M3ConfigurationProxy model)
			: base(model)
		{
			InitializeWirelesRecieverType();
			WirelesRecieverTypeList = new List<string>(_wrlsRecieverType.Values);
			// Zone-count choices "0" to "48"; CalculateZoneCount replaces this list with a shorter
			// one for some receivers.
			WirelesZonesNumbers = new List<string>(Enumerable.Range(0, 49).Select(x => x.ToString(CultureInfo.InvariantCulture)));

			// Slots are addressed by enum value, so the SensorType setter can index this array
			// with the dictionary key it resolves.
			_sensorSetDefault[(int)WrlsSensorType.Pir] = PirSetDefault;
			_sensorSetDefault[(int)WrlsSensorType.Magnet] = MagnetSetDefault;
			_sensorSetDefault[(int)WrlsSensorType.Smoke] = SmokeSetDefault;
			_sensorSetDefault[(int)WrlsSensorType.Glass] = GlassSetDefault;
			_sensorSetDefault[(int)WrlsSensorType.Video] = CameraSetSetDefault;

			_wrlsSensorType = new Dictionary<byte, string>
			{
				{(byte) WrlsSensorType.Pir, "PIR"},
				{(byte) WrlsSensorType.Magnet, "Magnet"},
				{(byte) WrlsSensorType.Smoke, "Smoke"},
				{(byte) WrlsSensorType.Glass, "Glass"},
				{(byte) WrlsSensorType.Video, "Video"}
			};
			// Option lists are built from the dictionary values in insertion order, so a list
			// position matches the table key only while the keys run 0, 1, 2 and so on.
			WrlsSensorTypeList = new List<string>(_wrlsSensorType.Values);
			_pirGainType = new Dictionary<uint, string>
			{
				{0, "1 (" + Languages.Language.Low + ")"},
				{1, "2"},
				{2, "3"},
				{3, "4"},
				{4, "5 (" + Languages.Language.High + ")"}
			};
			_pirPulseType = new Dictionary<uint, string>
			{
				{0, "1 (+" + Languages.Language.TimeFilter + ")"},
				{1, "2 (+" + Languages.Language.TimeFilter + ")"},
				{2, "3 (+" + Languages.Language.TimeFilter + ")"},
				{3, "1 (" + Languages.Language.Instant + ")"}
			};
			PirGainList = new List<string>(_pirGainType.Values);
			PirPulseList = new List<string>(_pirPulseType.Values);
			_magnetLogicType = new Dictionary<uint, string>
			{
				{0, Languages.Language.LogicOr},
				{1, Languages.Language.LogicAnd}
			};
			MagnetLogicList = new List<string>(_magnetLogicType.Values);
			_glassVibrationType = new Dictionary<uint, string>
			{
				{0, "0 (" + Languages.Language.NotUse + ")"},
				{1, "1 (" + Languages.Language.Low + ")"},
				{2, "2"},
				{3, "3 (" + Languages.Language.High + ")"}
			};
			_glassFallType = new Dictionary<uint, string>
			{
				{0, "0 (" + Languages.Language.NotUse + ")"},
				{1, "1 (" + Languages.Language.Low + ")"},
				{2, "2"},
				{3, "3 (" + Languages.Language.High + ")"}
			};
			_glassBreakType = new Dictionary<uint, string>
			{
				{0, "0 (" + Languages.Language.NotUse + ")"},
				{1, "1 (" + Languages.Language.Low + ")"},
				{2, "2"},
				{3, "3 (" + Languages.Language.High + ")"}
			};
			_glassLogicType = new Dictionary<uint, string>
			{
				{0, Languages.Language.LogicOr},
				{1, Languages.Language.LogicAnd}
			};
			GlassVibrationList = new List<string>(_glassVibrationType.Values);
			GlassFallList = new List<string>(_glassFallType.Values);
			GlassBreakList = new List<string>(_glassBreakType.Values);
			GlassLogicList = new List<string>(_glassLogicType.Values);

			// Key -1 sits first, so the label for no camera is the first entry of the camera
			// choices.
			_crowVideoNumDictionary = new Dictionary<int, string>
			{
				{-1, Languages.Language.NotUse},
				{0,  "1"},
				{1,  "2"},
				{2,  "3"},
				{3,  "4"},
				{4,  "5"},
				{5,  "6"},
				{6,  "7"},
				{7,  "8"},
				{8,  "9"},
				{9,  "10"},
				{10, "11"},
				{11, "12"},
				{12, "13"},
				{13, "14"},
				{14, "15"},
				{15, "16"}
			};
			_crowNumList = new List<string>(_crowVideoNumDictionary.Values);
			// 193 entries: the NotUse label at position 0, followed by "1" to "192".
			ZonesNumbers = new List<string>(Enumerable.Range(1, 192).Select(x => x.ToString(CultureInfo.InvariantCulture)));
			ZonesNumbers.Insert(0, Languages.Language.NotUse);

			//--
			_wrlsSensorTypeLunR = new Dictionary<byte, string>
			{
				{0, Languages.Language.Other1},
				{1, "PIR"},
			};
			WrlsSensorTypeLunRList = new List<string>(_wrlsSensorTypeLunR.Values);

			_pirR_LunR_StabilityType = new Dictionary<uint, string>
			{
				{0, "1 - " + Languages.Language.Off},
				{1, "2 - " + Languages.Language.UpTo10kg},
				{2, "3 - " + Languages.Language.UpTo20kg},
				{3, "4 - " + Languages.Language.UpTo40kg}
			};
			PirR_LunR_StabilityList = new List<string>(_pirR_LunR_StabilityType.Values);


			//-- Lun-Air
			_sensorTypeLunAir[(int)WrlsSensorType.Pir] = 0x40;
			_sensorTypeLunAir[(int)WrlsSensorType.Magnet] = 0x30;

			_sensorSetLunAirDefault[0] = PirSetLunAirDefault;
			_sensorSetLunAirDefault[1] = MagnetSetLunAirDefault;


			//--Wireless Sensor

			_wrlsSensorTypeLunAir = new Dictionary<byte, string>
			{
				{(byte) WrlsSensorType.Pir, "PIR"},
				{(byte) WrlsSensorType.Magnet, "Magnet"},
			};
			WrlsSensorTypeLunAirList = new List<string>(_wrlsSensorTypeLunAir.Values);
			_pirGainTypeLunAir = new Dictionary<uint, string>
			{
				{0, "1 (" + Languages.Language.Low + ")"},
				{1, "2"},
				{2, "3"},
				{3, "4"},
				{4, "5"},
				{5, "6"},
				{6, "7"},
				{7, "8 (" + Languages.Language.High + ")"}
			};

			PirGainLunAirList = new List<string>(_pirGainTypeLunAir.Values);
			//--

			_originalWirelessZoneCount = _wrlsZoneCount;
			_model.CloneWireless();
			// Derives the zone count, zone view models and the first selection from the working
			// configuration.
			Update();
		}

		#endregion

		/// <summary>
		/// Shows a green mark when at least one wireless zone is enabled and a red one otherwise.
		/// </summary>
		protected override void ChangeImagePath()
		{
			ImagePath = _enable ? "ok-green.png" : "ko-red.png";
		}
		#region prop

		#region RecieverType

		public Dictionary<byte, string> WirelesRecieverType
		{
			get { return _wrlsRecieverType; }
			set { _wrlsRecieverType = value; }
		}

		public List<string> WirelesRecieverTypeList { get; set; }

		public List<string> WirelesZonesNumbers { get; set; }

		#region TestTimeoutWrlsConnect

		/// <summary>
		/// The configuration stores seconds and this property shows minutes. 150 seconds read as 2
		/// through integer division, writing 3 stores 180, and uint.MaxValue in the configuration
		/// reads as 0.
		/// </summary>
		public uint TestTimeoutWrlsConnect
		{
			get { return (uint) (ConfigProxy != null ? FromSecondsToMinutes(ConfigProxy.Configuration.TestTimeoutWrlsConnect) : 0); }
			set
			{
				if (ConfigProxy != null)
					ConfigProxy.Configuration.TestTimeoutWrlsConnect = FromMinutesToSeconds(value);
				OnPropertyChanged("IsChangedTestTimeoutWrlsConnect");
			}
		}

		public uint OriginalTestTimeoutWrlsConnect
		{
			get { return (uint) (ConfigProxyOrig != null ? FromSecondsToMinutes(ConfigProxyOrig.Configuration.TestTimeoutWrlsConnect) : 0); }
		}

		public bool IsChangedTestTimeoutWrlsConnect
		{
			get { return !TestTimeoutWrlsConnect.Equals(OriginalTestTimeoutWrlsConnect); }
		}

		#endregion

		#region WirelesZonesCount

		/// <summary>
		/// Text form of the zone count for the count selector.
		/// </summary>
		public string WirelesZonesCount
		{
			get
			{
				return _wrlsZoneCount.ToString(CultureInfo.InvariantCulture);
			}
			set
			{
				// The setter needs an integer string, because int.Parse throws on anything else.
				_wrlsZoneCount = int.Parse(value);
				OnPropertyChanged("IsChangedWirelesZonesCount");
				if (IsCrowSettings)
				{
					OnPropertyChanged("CrowNumbersList");
				}
				// Rewrites the enable mask to the new count, rebuilds the zones, then lets Update
				// recount from the mask. With receiver code 0 that recount gives 0, so the chosen
				// count does not stay.
				EnableWirelesZones();
				CalculateWirelesZoneCount();

				Update();
			}
		}

		/// <summary>
		/// Counts consecutive enabled zones in the original mask from zone 0 and stops at the first
		/// clear bit. With zones 0, 1, 2 and 4 enabled, it returns "3". An empty or missing
		/// original mask gives "0".
		/// </summary>
		public string OriginalWirelesZonesCount
		{
			get
			{
				_originalWirelessZoneCount = 0;
				for (int i = 0; i < 48; i++)
				{
					if (ConfigProxyOrig != null
						&& ConfigProxyOrig.Configuration.EnableWirelesZones != null
						&& ConfigProxyOrig.Configuration.EnableWirelesZones.Count() != 0
						&& ((ConfigProxyOrig.Configuration.EnableWirelesZones[i.zoneOffset16()] & (1 << i.zoneIndex16())) > 0))
					{
						_originalWirelessZoneCount++;
					}
					else
					{
						break;
					}
				}
				return _originalWirelessZoneCount.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// This flag is only current after OriginalWirelesZonesCount has been read, since that
		/// getter refreshes the cached original count.
		/// </summary>
		public bool IsChangedWirelesZonesCount
		{
			get { return !_wrlsZoneCount.Equals(_originalWirelessZoneCount); }
		}

		#endregion

		#region ReceiverType
		/// <summary>
		/// Label for the receiver caption; an unknown code or a missing proxy shows the unused
		/// label.
		/// </summary>
		public string StrReceiverType
		{
			get
			{
				string strReceiverType = string.Empty;
				if (ConfigProxy != null)
					WirelesRecieverType.TryGetValue(ConfigProxy.Configuration.WirelessZonesRecieverType, out strReceiverType);
				if (string.IsNullOrEmpty(strReceiverType))
					strReceiverType = Languages.Language.WirelesZones_Unused;
				return Languages.Language.TransmitterType + ": " + strReceiverType;
			}
		}

		public string ReciverType
		{
			// This getter is not read-only; every read may change the configuration and raises a
			// batch of notifications for receiver-dependent properties.
			get
			{
				string reciverType = string.Empty;
				Lun11M3Configuration config = ConfigProxy.Configuration;
				if (ConfigProxy != null)
					WirelesRecieverType.TryGetValue(config.WirelessZonesRecieverType, out reciverType);
				if (string.IsNullOrEmpty(reciverType))
					reciverType = Languages.Language.WirelesZones_Unused;
				// For an Astra receiver, each read sets the timeout to 70 minutes, which is stored
				// as 4200 seconds.
				if (reciverType == Languages.Language.WirelesReciver_Astra)
					TestTimeoutWrlsConnect = 70;
				// For any receiver other than Crow, each read resets all 16 camera entries to
				// fresh models with four zone slots and an unlinked zone field (0x3F).
				if (reciverType != Languages.Language.WirelesReciver_Crow)
				{
					for (int i = 0; i < 16; i++)
					{
						config.CrowVideoConfiguration[i] = new Lun11MCrowVideoModel
						{
							cameraEventSettings = {zone_num = new byte[4]}
						};
						config.CrowVideoConfiguration[i].StateMode =
							(byte) config.CrowVideoConfiguration[i].StateMode.setBitfield(1, 6, 0x3F);
					}
				}
				OnPropertyChanged("TestTimeoutWrlsConnect");
				OnPropertyChanged("IfNotAstraReciverType");
				OnPropertyChanged("IfAstraReciverType");

				OnPropertyChanged("IsRieltaSettings");

				OnPropertyChanged("ShowAjaxColumns");

				OnPropertyChanged("ShowCrowColumns");

				OnPropertyChanged("ShowRieltaRkiСolumn");
				OnPropertyChanged("IsCrowReciver");
				OnPropertyChanged("IsNotCrowReciver");
				OnPropertyChanged("HeaderName");
				return reciverType;
			}
			// Applies a new receiver by label and resets the data that depend on the receiver
			// type.
			set
			{
				try
				{
					// Rielta_network is set to 1 on every receiver change before anything else
					// runs.
					ConfigProxy.Configuration.Rielta_network = 1;
					// The old label is captured through the getter before the new code is written,
					// so the getter's side effects run for the previous receiver type.
					string oldReciverType = ReciverType;
					byte type = WirelesRecieverType.KeyByValue(value);
					if (ConfigProxy != null)
						ConfigProxy.Configuration.WirelessZonesRecieverType = type;

					// Receivers outside these four lose all 16 wireless siren IDs, set to
					// uint.MaxValue, and both siren masks are set to 0xFFFF.
					if (type != (byte) Resources.Crow
						&& type != (byte) Resources.PironR2
						&& type != (byte) Resources.Pro4kOhrDuo
						&& type != (byte) Resources.Lun14v5)
					{
						if (ConfigProxy != null)
						{
							for (int i = 0; i < 16; i++)
							{
								ConfigProxy.Configuration.WirelessSirens.wid[i] = uint.MaxValue;
							}
							ConfigProxy.Configuration.WirelessSirens.enabledMask = 0xFFFF;
							ConfigProxy.Configuration.WirelessSirens.armAckEnabled = 0xFFFF;
						}
					}

					// For the Rielta family the network number is kept in 1 to 254 (0 becomes 1,
					// 255 becomes 127) and Rielta_user_conf_on becomes 255, which
					// RieltaUserConfigEnabled reads as false.
					if (type == (byte) Resources.Rielta
						|| type == (byte) Resources.Lun14v5
						|| type == (byte) Resources.PironR2)
					{
						if (ConfigProxy != null)
						{
							if (ConfigProxy.Configuration.Rielta_network == 0) ConfigProxy.Configuration.Rielta_network = 1;
							if (ConfigProxy.Configuration.Rielta_network == 255) ConfigProxy.Configuration.Rielta_network = 127;
							ConfigProxy.Configuration.Rielta_user_conf_on = 255;
						}
					}

					// Sensor IDs are cleared only when the receiver label actually changes, but
					// zone types are checked against the new receiver on every set.
					if (value != oldReciverType)
					{
						ResetWrlsID();
					}
					ResetWrlsZoneTypeToUnused(type);

					// When DozorEnable is 1, any receiver change also switches Wi-Fi off and sets
					// its UART to 255.
					if (ConfigProxy != null && ConfigProxy.Configuration.DozorEnable == 1)
					{
						ConfigProxy.Configuration.WifiConfig.Enable = 0;
						ConfigProxy.Configuration.WifiConfig.Uart = 255;
					}

					// The timeout is reset to the receiver's minimum. Code 10 gives 25 minutes,
					// stored as 1500 seconds, and a code without an entry gives 0.
					MinSensorLossToutRulesDictionary.TryGetValue(type, out _minSensorLossTout);
					ConfigProxy.Configuration.TestTimeoutWrlsConnect = (uint) (MinSensorLossTout*60);
					OnPropertyChanged("IsChangedReciverType");
					base.RaiseUpdated();
				}
				catch (Exception ex)
				{
					// The message is logged for debugging, and the exception is rethrown
					// unchanged.
					Debug.Print(ex.Message);
					throw;
				}
			}

		}

		/// <summary>
		/// Label of the original receiver; an unknown code or a missing original proxy gives the
		/// unused label.
		/// </summary>
		public string OriginalReciverType
		{
			get
			{
				string originalReciverType = string.Empty;
				if (ConfigProxyOrig != null)
					_wrlsRecieverType.TryGetValue(ConfigProxyOrig.Configuration.WirelessZonesRecieverType, out originalReciverType);
				if (string.IsNullOrEmpty(originalReciverType))
					originalReciverType = Languages.Language.WirelesZones_Unused;
				return originalReciverType;
			}
		}

		/// <summary>
		/// Reading this flag runs the ReciverType getter, with all its side effects.
		/// </summary>
		public bool IsChangedReciverType
		{
			get { return !ReciverType.Equals(OriginalReciverType); }
		}

		#endregion

		#region sendInterferenceCode
		/// <summary>
		/// Any stored value other than 1 reads as false; the setter writes only 0 or 1.
		/// </summary>
		public bool sendInterferenceCode
		{
			get
			{
				return ConfigProxy.Configuration.SendInterferenceCode == 1;
			}
			set
			{
				if (!value)
					ConfigProxy.Configuration.SendInterferenceCode = 0;
				else
				{
					ConfigProxy.Configuration.SendInterferenceCode = 1;
				}
				OnPropertyChanged("IsChangedsendInterferenceCode");
			}
		}
		/// <summary>
		/// Compares the raw stored bytes, so a 2 in one configuration and a 0 in the other counts
		/// as changed even though both read as false.
		/// </summary>
		public bool IsChangedsendInterferenceCode
		{
			get
			{
				return ConfigProxy != null && (!ConfigProxy.Configuration.SendInterferenceCode.Equals(ConfigProxyOrig.Configuration.SendInterferenceCode));
			}
		}

		#endregion

		#region WrlsZones

		/// <summary>
		/// Each zone view model is hooked to the terminal-change handler, which rebuilds the whole
		/// list through CalculateWirelesZoneCount.
		/// </summary>
		private void AddToWirelesZonesList(byte number)
		{
			var wrlsStrZone = new WirelesZoneGroupViewModel(_model, number);
			wrlsStrZone.EventTerminalChanged += OnCurrentWrlsZoneTerminalChanged;
			wrlsStrZone.EventVerifyId += OnEventVerifyId;
			WirelesZones.Add(wrlsStrZone);
		}

		public ObservableCollection<WirelesZoneGroupViewModel> WirelesZones
		{
			get { return _wirelesZoneGroup; }
		}

		/// <summary>
		/// Recounts enabled zones as a run of set bits from zone 0, stopping at the first clear
		/// bit. Receiver code 0 always gives a count of 0, and a missing proxy leaves the count
		/// untouched.
		/// </summary>
		private void GetWirelessZoneCountFromModel()
		{
			if (ConfigProxy == null)
				return;
			_wrlsZoneCount = 0;
			Lun11M3Configuration config = ConfigProxy.Configuration;
			if (config.WirelessZonesRecieverType != 0)
			{
				for (int i = 0; i < 48; i++)
				{
					if (config.EnableWirelesZones != null
						&& config.EnableWirelesZones.Count() != 0
						&& ((config.EnableWirelesZones[i.zoneOffset16()] & (1 << i.zoneIndex16())) > 0))
						_wrlsZoneCount++;
					else
						break;
				}
			}
		}

		/// <summary>
		/// Integer division, so 119 seconds give 1 minute; uint.MaxValue is treated as unset and
		/// gives 0.
		/// </summary>
		public static uint FromSecondsToMinutes(uint value)
		{
			return value == uint.MaxValue ? 0 : value/60;
		}

		public static uint FromMinutesToSeconds(uint value)
		{
			return value*60;
		}
		#endregion

		#region ShowRieltaRkiСolumn

		/// <summary>
		/// True for receiver codes 15, 9 and 13 and for the PironR2, Lun14v5 and Pro4kOhrDuo codes.
		/// </summary>
		public bool ShowRieltaRkiСolumn
		{
			get
			{
				byte recieverType = ConfigProxy.Configuration.WirelessZonesRecieverType;
				bool show =
					recieverType == 15 ||
					recieverType ==
					(byte) Resources.PironR2
					|| recieverType == 9
					|| recieverType == 13
					|| recieverType ==
					(byte) Resources.Lun14v5
					|| recieverType ==
					(byte) Resources.Pro4kOhrDuo;
				return show;
			}
		}

		#endregion

		/// <summary>
		/// Replaces the mask with three fresh 16-bit words (48 zone bits), then sets bits for zones
		/// 0 to count-1, so no bit above the count survives. Each zone's word and bit come from
		/// zoneOffset16 and zoneIndex16.
		/// </summary>
		private void EnableWirelesZones()
		{
			if (ConfigProxy != null) ConfigProxy.Configuration.EnableWirelesZones = new ushort[3];
			for (int i = 0; i < _wrlsZoneCount; i++)
			{
				if (ConfigProxy != null) ConfigProxy.Configuration.EnableWirelesZones[i.zoneOffset16()] |= (ushort) (1 << i.zoneIndex16());
			}
		}
		
		#endregion

		#region IfNotAstraReciverType

		/// <summary>
		/// Compares labels rather than codes, so an unknown code is treated as not Astra.
		/// </summary>
		public bool IfNotAstraReciverType
		{
			get {
				string reciverType = string.Empty;
				if (ConfigProxy != null)
					_wrlsRecieverType.TryGetValue(ConfigProxy.Configuration.WirelessZonesRecieverType, out reciverType);
				if (string.IsNullOrEmpty(reciverType))
					reciverType = Languages.Language.WirelesZones_Unused;
				return reciverType != Languages.Language.WirelesReciver_Astra;
			} 
		}
		#endregion

		#region IfAstraReciverType
		public bool IfAstraReciverType
		{
			get { return !IfNotAstraReciverType; }
		}
		#endregion

		#region CalculateWirelesZoneCount
		/// <summary>
		/// Cleans camera links and terminal links against the current count before the zone list is
		/// rebuilt, so no zone at or beyond the count keeps a link.
		/// </summary>
		private void CalculateWirelesZoneCount()
		{
			ResetCrowVideoForUnusedZones();
			UnlinkUnusedTerminalZones();
			WirelesZones.Clear();

			// For all 16 groups, visits the ZonesMask bits of zones 128 to 175. The operator is &=
			// with the inverted bit, so each pass clears only that bit within its 32-bit word.
			for (int i = 128; i < 176; i++)
			{
				// The 48 slots cleared here match the size of the wireless zone table.
				if (ConfigProxy != null)
				{
					for (int j = 0; j < 16; j++)
					{
						ConfigProxy.Configuration.Groups[j].ZonesMask[i.zoneOffset32()] &= ~(1u << i.zoneIndex32());
					}
				}
			}
			// Count is at most 48, so a byte counter is enough.
			for (byte i = 0; i < _wrlsZoneCount; i++)
			{
				AddToWirelesZonesList(i);
			}
			// setDefaults resets the zones beyond the count, and the image flag follows the new
			// count.
			setDefaults();
			_enable = _wrlsZoneCount > 0;
		}

		/// <summary>
		/// For every zone from the count up to 47, clears the sensor ID and group and sets bit 7 of
		/// the zone type byte, which ResetWrlsID tests before touching a type.
		/// </summary>
		private void setDefaults()
		{
			for (int i = _wrlsZoneCount; i < 48; i++)
			{
				if (ConfigProxy != null)
				{
					ConfigProxy.Configuration.WirelessZones[i].SensorId = uint.MaxValue;
					ConfigProxy.Configuration.WirelessZones[i].Group = 0;
					// Group 0's type decides for every unused zone: unless it is a Crow group, the
					// type byte first becomes 1.
					if (!(ConfigProxy.Configuration.Groups[0].GroupType == (byte) GroupsType.Crow))
					{
						ConfigProxy.Configuration.WirelessZones[i].ZoneTypeAndSilentAndKeyFob = 1;
					}
					ConfigProxy.Configuration.WirelessZones[i].ZoneTypeAndSilentAndKeyFob |= 0x80;
				}
			}
		}
		#endregion

		#region RieltaSettings
#region RieltaNetwork

		/// <summary>
		/// The getter normalises the stored value and writes it back: 0 reads as 1 and 255 as 127.
		/// </summary>
		public string RieltaNetwork
		{
			get
			{
				if (ConfigProxy.Configuration.Rielta_network == 0) ConfigProxy.Configuration.Rielta_network = 1;
				if (ConfigProxy.Configuration.Rielta_network == 255) ConfigProxy.Configuration.Rielta_network = 127;
				return ConfigProxy.Configuration.Rielta_network.ToString(CultureInfo.InvariantCulture);
			}
			set
			{
				// Convert.ToByte throws for text outside 0 to 255 or for non-numeric text; no
				// narrower range is enforced here.
				ConfigProxy.Configuration.Rielta_network = Convert.ToByte(value);
				OnPropertyChanged("IsChangedRieltaNetwork");
			}
		}

		/// <summary>
		/// Also normalises the original configuration in place; with no original proxy it reports
		/// "1".
		/// </summary>
		public string OriginalRieltaNetwork
		{
			get
			{
				if (ConfigProxyOrig != null && ConfigProxyOrig.Configuration.Rielta_network == 0) ConfigProxyOrig.Configuration.Rielta_network = 1;
				if (ConfigProxyOrig != null && ConfigProxyOrig.Configuration.Rielta_network == 255) ConfigProxyOrig.Configuration.Rielta_network = 127;
				return ConfigProxyOrig != null ? ConfigProxyOrig.Configuration.Rielta_network.ToString(CultureInfo.InvariantCulture) : "1";
			}
		}

		public bool IsChangedRieltaNetwork
		{
			get { return !RieltaNetwork.Equals(OriginalRieltaNetwork); }
		}

		#endregion

		#region RieltaKey

		/// <summary>
		/// The key is shown as uppercase hex; 0 and 0xFFFF both mean no key and show as empty.
		/// </summary>
		public string RieltaKey
		{
			get
			{
				var key = ConfigProxy.Configuration.Rielta_key;
				return key == ushort.MaxValue || key == 0 ? string.Empty : key.ToString("X");
			}
			set
			{
				// Empty text stores 0xFFFF, and other text is parsed as hex. In the default
				// unchecked context only the low 16 bits are kept, so "12AB" stores 0x12AB and
				// "1FFFF" stores 0xFFFF, which then shows as empty.
				ConfigProxy.Configuration.Rielta_key = (ushort) (string.IsNullOrEmpty(value)
					? uint.MaxValue
					: uint.Parse(value, NumberStyles.AllowHexSpecifier));
				OnPropertyChanged("IsChangedRieltaKey");
			}
		}

		public string OriginalRieltaKey
		{
			get
			{
				var key = ConfigProxyOrig.Configuration.Rielta_key;
				return key == ushort.MaxValue || key == 0 ? string.Empty : key.ToString("X");
			}
		}

		public bool IsChangedRieltaKey
		{
			get { return !RieltaKey.Equals(OriginalRieltaKey); }
		}

		#endregion

		#region RieltaUserConfigEnabled

		/// <summary>
		/// Only a stored 1 reads as enabled; the 255 written by the ReciverType setter reads as
		/// disabled.
		/// </summary>
		public bool RieltaUserConfigEnabled
		{
			get { return ConfigProxy.Configuration.Rielta_user_conf_on == 1; }
			set
			{
				ConfigProxy.Configuration.Rielta_user_conf_on = (byte) (value ? 1 : 0);
				OnPropertyChanged("IsChangedRieltaUserConfigEnabled");
			}
		}

		public bool OriginalRieltaUserConfigEnabled
		{
			get { return ConfigProxyOrig.Configuration.Rielta_user_conf_on == 1; }
		}

		public bool IsChangedRieltaUserConfigEnabled
		{
			get { return !RieltaUserConfigEnabled.Equals(OriginalRieltaUserConfigEnabled); }
		}

		#endregion

		/// <summary>
		/// These three flags each show the column set for one receiver: Rielta, code 10 and Crow.
		/// </summary>
		public bool IsRieltaSettings
		{
			get { return ConfigProxy.Configuration.WirelessZonesRecieverType == (byte) Resources.Rielta; }
		}

		public bool ShowAjaxColumns
		{
			get { return ConfigProxy.Configuration.WirelessZonesRecieverType == 10; }
		}

		public bool ShowCrowColumns
		{
			get { return ConfigProxy.Configuration.WirelessZonesRecieverType == (byte) Resources.Crow; }
		}
		#endregion

		#region IsCrowReciver
		/// <summary>
		/// Same test as ShowCrowColumns, exposed under a second name along with its negation.
		/// </summary>
		public bool IsCrowReciver
		{
			get { return ConfigProxy.Configuration.WirelessZonesRecieverType == (byte) Resources.Crow; }
		}

		public bool IsNotCrowReciver
		{
			get { return !IsCrowReciver; }
		}
		#endregion

		#region Else
		/// <summary>
		/// For each used zone, sets the sensor ID to uint.MaxValue, and for zones whose type byte
		/// has bit 7 clear, sets its low seven bits. A type of 0x03 becomes 0x7F, and 0x81 is left
		/// as it is.
		/// </summary>
		private void ResetWrlsID()
		{
			int wrlsIdCount = int.Parse(WirelesZonesCount);
			for (int i = 0; i < wrlsIdCount; i++)
			{
				ConfigProxy.Configuration.WirelessZones[i].SensorId = uint.MaxValue;

				if ((ConfigProxy.Configuration.WirelessZones[i].ZoneTypeAndSilentAndKeyFob & 0x80) == 0)
					ConfigProxy.Configuration.WirelessZones[i].ZoneTypeAndSilentAndKeyFob |= 0x7F;
			}
		}
		/// <summary>
		/// Three passes over the used zones clear types the new receiver cannot take: RC_60 unless
		/// the code is 8, Repeater1 unless the receiver is Lun14v5, Pro4kOhrDuo or PironR2, and
		/// ZoneKeyboard unless it is Crow.
		/// </summary>
		private void ResetWrlsZoneTypeToUnused(byte type)
		{
			int length = int.Parse(WirelesZonesCount);

			if (type != 8)
				for (int i = 0; i < length; i++)
				{
					if (ConfigProxy == null) continue;
					// A temporary zone view model is created just to read and set its Type.
					WirelesZoneGroupViewModel wz = new WirelesZoneGroupViewModel(ConfigProxy, i);
					if (wz.Type == Languages.Language.RC_60)
					{
						wz.Type = Languages.Language.NotUsed;
					}
				}

			if (type != (byte)Resources.Lun14v5 && type != (byte)Resources.Pro4kOhrDuo && type != (byte)Resources.PironR2)
			{
				for (int i = 0; i < length; i++)
				{
					var wz = new WirelesZoneGroupViewModel(ConfigProxy, i);
					if (wz.Type == Languages.Language.Repeater1)
					{
						wz.Type = Languages.Language.NotUsed;
					}
				}
			}

			if (type != (byte)Resources.Crow)
			{
				for (int i = 0; i < length; i++)
				{
					var wz = new WirelesZoneGroupViewModel(ConfigProxy, i);
					if (wz.Type == Languages.Language.ZoneKeyboard)
					{
						wz.Type = Languages.Language.NotUsed;
					}
				}
			}
		
		}
		#endregion

		#region MinSensorLossToutRulesDictionary

		/// <summary>
		/// Minimum sensor-loss timeout in minutes per receiver code, filled by
		/// InitializeWirelesRecieverType.
		/// </summary>
		public Dictionary<byte, int> MinSensorLossToutRulesDictionary { get; set; }

		#endregion

		#region else
		/// <summary>
		/// True for every receiver code except the one equal to WirelesRecieverTypeEnum.Unused.
		/// </summary>
		public bool UnusedOff
		{
			get
			{
				var recieverType = (WirelesRecieverTypeEnum)ConfigProxy.Configuration.WirelessZonesRecieverType;
				return recieverType != WirelesRecieverTypeEnum.Unused;
			}
		}
		/// <summary>
		/// True when Wi-Fi is disabled or its UART is anything other than 0.
		/// </summary>
		public bool WifiOff
		{
			get
			{
				var config = ConfigProxy.Configuration;
				return config.WifiConfig.Enable == 0 || config.WifiConfig.Uart != 0;
			}
		}
		#endregion

		#region MinSensorLossTout
		/// <summary>
		/// The getter looks up the current receiver code every time, so it ignores any earlier
		/// setter call; a code without an entry gives 0.
		/// </summary>
		public int MinSensorLossTout
		{
			get
			{
				MinSensorLossToutRulesDictionary.TryGetValue(ConfigProxy.Configuration.WirelessZonesRecieverType, out _minSensorLossTout);
				return _minSensorLossTout;
			}
			set
			{
				_minSensorLossTout = value;
			}
		}
		#endregion

		/// <summary>
		/// Clears the wireless ID of any used zone whose terminal zone number, minus 145, is
		/// greater than the count. With a count of 5, terminal zone 151 gives 6 and is cleared,
		/// while 150 gives 5 and is kept.
		/// </summary>
		private void UnlinkUnusedTerminalZones()
		{
			int wrlsZoneCount = int.Parse(WirelesZonesCount);
			for (int i = 0; i < wrlsZoneCount; i++)
			{
				var zone = new WirelesZoneGroupViewModel(ConfigProxy, i);
				if (zone.TerminalZoneNumber != Languages.Language.NotUse)
				{
					int num;
					if (int.TryParse(zone.TerminalZoneNumber, out num))
					{
						if ((num - 145) > wrlsZoneCount)
						{
							zone.WirelesZoneID = string.Empty;
						}
					}
				}
			}
		}
		/// <summary>
		/// Unlinks every camera whose zone field points at a zone from the count up to 47. With a
		/// count of 10, a camera linked to zone 12 gets its field set back to 0x3F.
		/// </summary>
		private void ResetCrowVideoForUnusedZones()
		{
			int wirelessZones = int.Parse(WirelesZonesCount);
			// Returns early only when there are no zones and Crow settings do not apply; reading
			// IsCrowSettings needs a valid WirelessZones[_index].
			if (wirelessZones <= 0 && !IsCrowSettings)
				return;
			var keys = new Dictionary<uint, int>();
			for (int i = 0; i < 16; i++)
			{
				uint mode = ConfigProxy.Configuration.CrowVideoConfiguration[i].StateMode.getBitfield(1, 6);
				// Field values above 47, including the 0x3F unlinked marker, are skipped. If two
				// cameras hold the same zone number, Dictionary.Add throws.
				if (mode > 47)
					continue;
				keys.Add(mode, i);
			}

			for (int i = wirelessZones; i < 48; i++)
			{
				if (keys.ContainsKey((uint) i))
				{
					int key = keys[(uint) i];
					ConfigProxy.Configuration.CrowVideoConfiguration[key].StateMode =
						(byte) ConfigProxy.Configuration.CrowVideoConfiguration[key].StateMode.setBitfield(1, 6, 0x3F);
				}
			}
		}


		/// <summary>
		/// Runs when a zone's terminal changes: it rebuilds the zone list, moves the selection to
		/// the reported zone, and then refreshes every per-zone property.
		/// </summary>
		private void OnCurrentWrlsZoneTerminalChanged(object sender, GenericEventArgs<int> e)
		{
			CalculateWirelesZoneCount();
			int i = 0;
			// Publishes each rebuilt zone as the selected item in turn, so the last zone is the
			// one left selected.
			foreach (var wrlsStrZone in WirelesZones)
			{
				_selectedIndex = i;
				_lstSelectedItem = wrlsStrZone;
				OnPropertyChanged("lstSelectedItem");
				i++;
			}
			// The view gets the raw value, -1 included, while _index uses 0 in that case.
			_selectedIndex = e.Value;
			OnPropertyChanged("ListSelectedIndex");
			_index = e.Value == -1 ? 0 : e.Value;
			Lun11M3Configuration config = ConfigProxy.Configuration;
			// For Lun-Air receivers the sensor type follows the zone type byte, tested in this
			// order: bit 0x20 gives 0x50, low bits 7 give 0x10, low bits 6 give 0x20, and anything
			// else gives the PIR type. A byte of 0x27 therefore gives 0x50.
			if (config.WirelessZonesRecieverType == (byte) Resources.LumAir)
			{
				var isAddZone = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x20) == 0x20;
				var isKeyFobOrKeyPad = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x07) == 0x07;
				var isSos = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x07) == 0x06;


				// Settings are reset to the Lun-Air default on every terminal change, whatever
				// type follows.
				config.crowWrlsSensors[_index].settings = PirSetLunAirDefault;
				if (isAddZone)
					config.crowWrlsSensors[_index].type = 0x50;
				else if (isKeyFobOrKeyPad)
					config.crowWrlsSensors[_index].type = 0x10;
				else if (isSos)
					config.crowWrlsSensors[_index].type = 0x20;
				else
					config.crowWrlsSensors[_index].type = _sensorTypeLunAir[(int)WrlsSensorType.Pir];
			}
			

			OnPropertyChanged("SensorType");
			OnPropertyChanged("IsChangedSensorType");
			OnPropertyChanged("IsCrowSettings");

			//--lun R
			OnPropertyChanged("SensorTypeLunR");
			OnPropertyChanged("IsChangedSensorTypeLunR");
			OnPropertyChanged("IsLunRSettings");
			//--lun air
			OnPropertyChanged("IsLunAirSettings");
			OnLunAirPropertyChanged();
			OnPropertyChanged("IsChangedSensorTypeLunAir");
			OnPropertyChanged("IsPirSensorTypeLunAir");
			OnPropertyChanged("IsMagnetSensorTypeLunAir");
			//--
			OnPropertyChanged("IsPirSensorType");
			OnPropertyChanged("IsMagnetSensorType");
			OnPropertyChanged("IsSmokeSensorType");
			OnPropertyChanged("IsGlassSensorType");
			OnPropertyChanged("IsVideoSensorType");
			OnCrowPropertyChanged();
			OnPropertyChanged("CrowNumbersList");
			OnPropertyChanged("CrowNumber");
			//--Lun R
			OnPropertyChanged("IsPirR_LunR_SensorType");

			OnPropertyChanged("IsExternalSettingsSensors");
		}
		/// <summary>
		/// Subscribed for every zone but does nothing.
		/// </summary>
		private void OnEventVerifyId(object sender, GenericEventArgs<int> e)
		{
		}

		/// <summary>
		/// Switches the zone every per-zone property reads and refreshes them all; -1 selects zone
		/// 0.
		/// </summary>
		public int ListSelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				_index = value == -1 ? 0 : value;
				_selectedIndex = _index;

				OnPropertyChanged("SensorType");
				OnPropertyChanged("IsChangedSensorType");
				OnPropertyChanged("IsCrowSettings");
				//--lun R
				OnPropertyChanged("SensorTypeLunR");
				OnPropertyChanged("IsChangedSensorTypeLunR");
				OnPropertyChanged("IsLunRSettings");
				//--lun Air
				OnPropertyChanged("IsLunAirSettings");
				//--

				OnPropertyChanged("IsPirSensorType");
				OnPropertyChanged("IsMagnetSensorType");
				OnPropertyChanged("IsSmokeSensorType");
				OnPropertyChanged("IsGlassSensorType");
				OnPropertyChanged("IsVideoSensorType");
				OnCrowPropertyChanged();
				OnPropertyChanged("CrowNumbersList");
				OnPropertyChanged("CrowNumber");
				//--Lun R
				OnPropertyChanged("IsPirR_LunR_SensorType");
				// Refreshes all bindings after the notifications above.
				base.UpdateBinding(this);
			}
		}

		/// <summary>
		/// The setter stores the item without raising a notification.
		/// </summary>
		public WirelesZoneGroupViewModel lstSelectedItem
		{
			get { return _lstSelectedItem; }
			set { _lstSelectedItem = value; }
		}

		#region Crow

		/// <summary>
		/// Refreshes every Crow sensor, camera-zone and camera-group property, but only while
		/// IsCrowSettings is true.
		/// </summary>
		private void OnCrowPropertyChanged()
		{
			if (!IsCrowSettings)
				return;
			OnPropertyChanged("PirPulse");
			OnPropertyChanged("PirGain");
			OnPropertyChanged("PirPetImmune");
			OnPropertyChanged("IsChangedPirPulse");
			OnPropertyChanged("IsChangedPirGain");
			OnPropertyChanged("IsChangedPirPetImmune");

			OnPropertyChanged("MagnetLogic");
			OnPropertyChanged("MagnetInternal");
			OnPropertyChanged("MagnetExternal");
			OnPropertyChanged("IsChangedMagnetLogic");
			OnPropertyChanged("IsChangedMagnetInternal");
			OnPropertyChanged("IsChangedMagnetExternal");

			OnPropertyChanged("SmokeCheck");
			OnPropertyChanged("HeatCheck");
			OnPropertyChanged("IsChangedSmokeCheck");
			OnPropertyChanged("IsChangedHeatCheck");

			OnPropertyChanged("GlassVibration");
			OnPropertyChanged("GlassFall");
			OnPropertyChanged("GlassBreak");
			OnPropertyChanged("GlassLogic");
			OnPropertyChanged("IsChangedGlassVibration");
			OnPropertyChanged("IsChangedGlassFall");
			OnPropertyChanged("IsChangedGlassBreak");
			OnPropertyChanged("IsChangedGlassLogic");

			OnPropertyChanged("IsChangedCrowNumber");
			OnPropertyChanged("ZoneAlarm");
			OnPropertyChanged("IsChangedZoneAlarm");
			OnPropertyChanged("Zone1");
			OnPropertyChanged("IsChangedZone1");
			OnPropertyChanged("Zone2");
			OnPropertyChanged("IsChangedZone2");
			OnPropertyChanged("Zone3");
			OnPropertyChanged("IsChangedZone3");
			OnPropertyChanged("Zone4");
			OnPropertyChanged("IsChangedZone4");

			// Raises Group1 to Group16 and their IsChanged flags by building the names.
			for (int i = 1; i < 17; i++)
			{
				OnPropertyChanged("Group" + i);
				OnPropertyChanged("IsChangedGroup" + i);
			}

			OnPropertyChanged("GroupAlarm");
			OnPropertyChanged("IsChangedGroupAlarm");
			OnPropertyChanged("GroupArmed");
			OnPropertyChanged("IsChangedGroupArmed");
			OnPropertyChanged("GroupOpen");
			OnPropertyChanged("IsChangedGroupOpen");
			OnPropertyChanged("GroupFire");
			OnPropertyChanged("IsChangedGroupFire");
		}

		#region WrlsSensorType

		#region

		public List<string> WrlsSensorTypeList { get; set; }

		public Dictionary<byte, string> WrlsSensorTypes
		{
			get { return _wrlsSensorType; }
			set { _wrlsSensorType = value; }
		}

		#endregion

		#region BtnInCrow

		/// <summary>
		/// Together with BtnOutCrow, this acts as a pair of radio buttons over
		/// crowWirelessSensorsExtSettingsEnable: setting this one to true stores 0 and clears the
		/// other. Setting it to false only updates the cache.
		/// </summary>
		public bool BtnInCrow
		{
			get
			{
				_btnInCrow = ConfigProxy.Configuration.crowWirelessSensorsExtSettingsEnable == 0;
				return _btnInCrow;
			}
			set
			{
				_btnInCrow = value;
				if (_btnInCrow)
				{
					BtnOutCrow = false;
					ConfigProxy.Configuration.crowWirelessSensorsExtSettingsEnable = 0;
					OnPropertyChanged("IsCrowSettings");
				}
			}
		}

		#endregion

		#region BtnOutCrow

		/// <summary>
		/// Setting this one to true stores 1 and clears BtnInCrow, which enables IsCrowSettings;
		/// setting it to false changes nothing stored.
		/// </summary>
		public bool BtnOutCrow
		{
			get
			{
				_btnOutCrow = ConfigProxy.Configuration.crowWirelessSensorsExtSettingsEnable == 1;
				return _btnOutCrow;
			}
			set
			{
				_btnOutCrow = value;
				if (_btnOutCrow)
				{
					BtnInCrow = false;
					ConfigProxy.Configuration.crowWirelessSensorsExtSettingsEnable = 1;
					OnPropertyChanged("IsCrowSettings");
				}
			}
		}

		#endregion
		#region IsCrowSettings

		/// <summary>
		/// True only for a Crow receiver with the stored external-settings flag at 1, at least one
		/// zone, and a selected zone whose type byte passes all four tests below.
		/// </summary>
		public bool IsCrowSettings
		{
			get
			{
				Lun11M3Configuration config = ConfigProxy.Configuration;
				var isOutCrowSetting = config.crowWirelessSensorsExtSettingsEnable == 1;
				var isCrowReciver = config.WirelessZonesRecieverType == (byte) Resources.Crow;
				var isNotZoneTypeProtectSecurity =
					(config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x0F) != 13;
				var isNotAdditionalSettings =
					(config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x20) == 0;
				var isNotZoneTypeSpecial = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x07) != 0x07;
				// The mask 0x06 already rejects low bits 6 and 7, so a type byte of 0x05 passes,
				// while 0x06 and 0x0D fail.
				var isNotZoneTypeEmergency = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x06) != 0x06;
				return isNotZoneTypeSpecial && isNotAdditionalSettings && isNotZoneTypeProtectSecurity && isCrowReciver && isNotZoneTypeEmergency && isOutCrowSetting && _wrlsZoneCount > 0;
			}
		}

		/// <summary>
		/// Gives "Auto" when Crow settings apply, "96" when Lun-R or Lun-Air settings apply, and
		/// "0" otherwise.
		/// </summary>
		public string IsExternalSettingsSensors
		{
			get
			{
				return (IsCrowSettings || IsLunRSettings || IsLunAirSettings) ? IsCrowSettings ? "Auto" : "96" : "0";
			}
		}
		#endregion

		#region SensorType

		/// <summary>
		/// Name of the selected zone's sensor type; a code outside the table gives null.
		/// </summary>
		public string SensorType
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var sensorType = ConfigProxy.Configuration.crowWrlsSensors[_index].type;
					WrlsSensorTypes.TryGetValue(sensorType, out type);
				}
				return type;
			}
			// Changing the type replaces the zone's settings with that type's default and unlinks
			// any camera tied to the zone.
			set
			{
				byte k = WrlsSensorTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					
					var sensorSet = _sensorSetDefault[k];
					Lun11M3Configuration config = ConfigProxy.Configuration;
					config.crowWrlsSensors[_index].settings = sensorSet;
					// The same default is written to the original configuration, so the
					// per-setting IsChanged flags read false right after a type change.
					ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings = sensorSet;
					config.crowWrlsSensors[_index].type = k;

					// Only the first camera found on this zone is unlinked: its zone field goes to
					// 0x3F and bit 0 is cleared.
					for (int i = 0; i < 16; i++)
					{
						if ((uint) config.CrowVideoConfiguration[i].StateMode.getBitfield(1, 6) == _index)
						{
							config.CrowVideoConfiguration[i].StateMode =
								(byte) config.CrowVideoConfiguration[i].StateMode.setBitfield(1, 6, 0x3F);
							config.CrowVideoConfiguration[i].StateMode &= 0xFE;
							break;
						}
					}
					OnCrowPropertyChanged();
				}
				OnPropertyChanged("IsChangedSensorType");
				OnPropertyChanged("IsPirSensorType");
				OnPropertyChanged("IsMagnetSensorType");
				OnPropertyChanged("IsSmokeSensorType");
				OnPropertyChanged("IsGlassSensorType");
				OnPropertyChanged("IsVideoSensorType");
				OnPropertyChanged("CrowNumbersList");
				OnPropertyChanged("CrowNumber");
			}
		}

		public string OriginalSensorType
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var sensorType = ConfigProxyOrig.Configuration.crowWrlsSensors[_index].type;
					_wrlsSensorType.TryGetValue(sensorType, out type);
				}
				return type;
			}
		}

		/// <summary>
		/// A null original counts as changed. Otherwise the current name is compared with the
		/// original, so a null current name with a known original cannot be compared.
		/// </summary>
		public bool IsChangedSensorType
		{
			get { if (OriginalSensorType == null) return true; return !SensorType.Equals(OriginalSensorType); }
		}

		/// <summary>
		/// These five flags choose which settings group the view shows for the selected zone.
		/// </summary>
		public bool IsPirSensorType
		{
			get { return ConfigProxy.Configuration.crowWrlsSensors[_index].type == (byte) WrlsSensorType.Pir; }
		}

		public bool IsMagnetSensorType
		{
			get { return ConfigProxy.Configuration.crowWrlsSensors[_index].type == (byte) WrlsSensorType.Magnet; }
		}

		public bool IsSmokeSensorType
		{
			get { return ConfigProxy.Configuration.crowWrlsSensors[_index].type == (byte) WrlsSensorType.Smoke; }
		}

		public bool IsGlassSensorType
		{
			get { return ConfigProxy.Configuration.crowWrlsSensors[_index].type == (byte) WrlsSensorType.Glass; }
		}

		public bool IsVideoSensorType
		{
			get { return ConfigProxy.Configuration.crowWrlsSensors[_index].type == (byte) WrlsSensorType.Video; }
		}

		#endregion

		#region PirPulse

		public List<string> PirPulseList { get; set; }

		public Dictionary<uint, string> PirPulseTypes
		{
			get { return _pirPulseType; }
			set { _pirPulseType = value; }
		}

		/// <summary>
		/// Pulse count uses bits 4 and 5. A word of 0x2010 gives field 1, shown as "2" with the
		/// time filter.
		/// </summary>
		public string PirPulse
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x30) >> 4;
					PirPulseTypes.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = PirPulseTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					// Clears bits 4 and 5 and puts the new key in them. Choosing the instant
					// option (key 3) on 0x2010 gives 0x2030.
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0x30;
					long setting = oldValue | k << 4;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint) setting;
				}
				OnPropertyChanged("IsChangedPirPulse");
			}
		}

		public string OriginalPirPulse
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x30) >> 4;
					_pirPulseType.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedPirPulse
		{
			get { return !PirPulse.Equals(OriginalPirPulse); }
		}

		#endregion

		#region PirGain

		public List<string> PirGainList { get; set; }

		public Dictionary<uint, string> PirGainTypes
		{
			get { return _pirGainType; }
			set { _pirGainType = value; }
		}

		/// <summary>
		/// Gain uses bits 0 to 2; only keys 0 to 4 have labels, so 5 to 7 read as null.
		/// </summary>
		public string PirGain
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x07;
					PirGainTypes.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = PirGainTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0x07;
					long setting = oldValue | k;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint) setting;
				}
				OnPropertyChanged("IsChangedPirGain");
			}
		}

		public string OriginalPirGain
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x07;
					_pirGainType.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedPirGain
		{
			get { return !PirGain.Equals(OriginalPirGain); }
		}

		#endregion

		#region PirPetImmune

		/// <summary>
		/// Pet immunity is bit 3 of the PIR settings.
		/// </summary>
		public bool PirPetImmune
		{
			get { return (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x08) != 0; }
			set
			{
				if (value)
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings |= 0x08;
				else
				{
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings &= ~0x08U;
				}
				OnPropertyChanged("IsChangedPirPetImmune");
			}
		}

		public bool OriginalPirPetImmune
		{
			get { return (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x08) != 0; }
		}

		public bool IsChangedPirPetImmune
		{
			get { return !PirPetImmune.Equals(OriginalPirPetImmune); }
		}

		#endregion

		#region MagnetLogic

		public List<string> MagnetLogicList { get; set; }

		public Dictionary<uint, string> MagnetLogicTypes
		{
			get { return _magnetLogicType; }
			set { _magnetLogicType = value; }
		}

		/// <summary>
		/// Bit 0 means OR when clear and AND when set; GlassLogic reads the same bit for glass
		/// sensors.
		/// </summary>
		public string MagnetLogic
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x01;
					MagnetLogicTypes.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = MagnetLogicTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0x01;
					long setting = oldValue | k;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint) setting;
				}
				OnPropertyChanged("IsChangedMagnetLogic");
			}
		}

		public string OriginalMagnetLogic
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x01;
					_magnetLogicType.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedMagnetLogic
		{
			get { return !MagnetLogic.Equals(OriginalMagnetLogic); }
		}

		#endregion

		#region MagnetInternal

		/// <summary>
		/// Bit 2; the same bit is SmokeCheck for smoke sensors. Each read also raises
		/// IsEnableMagnetLogic.
		/// </summary>
		public bool MagnetInternal
		{
			get
			{
				OnPropertyChanged("IsEnableMagnetLogic");
				return (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x04) != 0;
			}
			set
			{
				if (value)
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings |= 0x04;
				else
				{
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings &= ~0x04U;
				}
				OnPropertyChanged("IsChangedMagnetInternal");
			}
		}

		public bool OriginalMagnetInternal
		{
			get { return (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x04) != 0; }
		}

		public bool IsChangedMagnetInternal
		{
			get { return !MagnetInternal.Equals(OriginalMagnetInternal); }
		}

		#endregion

		#region MagnetExternal

		/// <summary>
		/// Bit 1; the same bit is HeatCheck for smoke sensors.
		/// </summary>
		public bool MagnetExternal
		{
			get
			{
				OnPropertyChanged("IsEnableMagnetLogic");
				return (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x02) != 0;
			}
			set
			{
				if (value)
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings |= 0x02;
				else
				{
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings &= ~0x02U;
				}
				OnPropertyChanged("IsChangedMagnetExternal");
			}
		}

		public bool OriginalMagnetExternal
		{
			get { return (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x02) != 0; }
		}

		public bool IsChangedMagnetExternal
		{
			get { return !MagnetExternal.Equals(OriginalMagnetExternal); }
		}

		/// <summary>
		/// The logic choice applies only when both contacts, bits 1 and 2, are on.
		/// </summary>
		public bool IsEnableMagnetLogic
		{
			get { return (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x06) == 0x06; }
		}

		#endregion

		#region SmokeCheck

		/// <summary>
		/// Bit 2 of the smoke sensor settings.
		/// </summary>
		public bool SmokeCheck
		{
			get { return (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x04) != 0; }
			set
			{
				if (value)
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings |= 0x04;
				else
				{
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings &= ~0x04U;
				}
				OnPropertyChanged("IsChangedSmokeCheck");
			}
		}

		public bool OriginalSmokeCheck
		{
			get { return (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x04) != 0; }
		}

		public bool IsChangedSmokeCheck
		{
			get { return !SmokeCheck.Equals(OriginalSmokeCheck); }
		}

		#endregion

		#region HeatCheck

		/// <summary>
		/// Bit 1 of the smoke sensor settings.
		/// </summary>
		public bool HeatCheck
		{
			get { return (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x02) != 0; }
			set
			{
				if (value)
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings |= 0x02;
				else
				{
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings &= ~0x02U;
				}
				OnPropertyChanged("IsChangedHeatCheck");
			}
		}

		public bool OriginalHeatCheck
		{
			get { return (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x02) != 0; }
		}

		public bool IsChangedHeatCheck
		{
			get { return !HeatCheck.Equals(OriginalHeatCheck); }
		}

		#endregion

		#region GlassVibration

		public List<string> GlassVibrationList { get; set; }

		public Dictionary<uint, string> GlassVibrationTypes
		{
			get { return _glassVibrationType; }
			set { _glassVibrationType = value; }
		}

		/// <summary>
		/// Vibration level uses bits 7 and 8; 0x20A5 gives field 1 (low).
		/// </summary>
		public string GlassVibration
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x180) >> 7;
					GlassVibrationTypes.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = GlassVibrationTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0x180;
					long setting = oldValue | k << 7;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint) setting;
				}
				OnPropertyChanged("IsChangedGlassVibration");
			}
		}

		public string OriginalGlassVibration
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x180) >> 7;
					_glassVibrationType.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedGlassVibration
		{
			get { return !GlassVibration.Equals(OriginalGlassVibration); }
		}

		#endregion

		#region GlassFall

		public List<string> GlassFallList { get; set; }

		public Dictionary<uint, string> GlassFallTypes
		{
			get { return _glassFallType; }
			set { _glassFallType = value; }
		}

		/// <summary>
		/// Fall level uses bits 5 and 6; 0x20A5 gives field 1 (low).
		/// </summary>
		public string GlassFall
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x60) >> 5;
					GlassFallTypes.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = GlassFallTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0x60;
					long setting = oldValue | k << 5;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint) setting;
				}
				OnPropertyChanged("IsChangedGlassFall");
			}
		}

		public string OriginalGlassFall
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x60) >> 5;
					_glassFallType.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedGlassFall
		{
			get { return !GlassFall.Equals(OriginalGlassFall); }
		}

		#endregion

		#region GlassBreak

		public List<string> GlassBreakList { get; set; }

		public Dictionary<uint, string> GlassBreakTypes
		{
			get { return _glassBreakType; }
			set { _glassBreakType = value; }
		}

		/// <summary>
		/// Break level uses bits 1 and 2; 0x20A5 gives field 2.
		/// </summary>
		public string GlassBreak
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x06) >> 1;
					GlassBreakTypes.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = GlassBreakTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0x06;
					long setting = oldValue | k << 1;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint) setting;
				}
				OnPropertyChanged("IsChangedGlassBreak");
			}
		}

		public string OriginalGlassBreak
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x06) >> 1;
					_glassBreakType.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedGlassBreak
		{
			get { return !GlassBreak.Equals(OriginalGlassBreak); }
		}

		#endregion

		#region GlassLogic

		public List<string> GlassLogicList { get; set; }

		public Dictionary<uint, string> GlassLogicTypes
		{
			get { return _glassLogicType; }
			set { _glassLogicType = value; }
		}

		/// <summary>
		/// Bit 0, shared with MagnetLogic; 0x20A5 gives AND.
		/// </summary>
		public string GlassLogic
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x01;
					GlassLogicTypes.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = GlassLogicTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0x01;
					long setting = oldValue | k;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint) setting;
				}
				OnPropertyChanged("IsChangedGlassLogic");
			}
		}

		public string OriginalGlassLogic
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x01;
					_glassLogicType.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedGlassLogic
		{
			get { return !GlassLogic.Equals(OriginalGlassLogic); }
		}

		#endregion
		#endregion

		#region Numbers

		public List<string> ZonesNumbers { get; set; }

		/// <summary>
		/// Each read rebuilds the list, so cameras linked or unlinked elsewhere show up at once.
		/// </summary>
		public List<string> CrowNumbersList
		{
			get
			{
				RefreshCrowNumberList();
				return _crowNumList;
			}
			private set { _crowNumList = value; }
		}

		/// <summary>
		/// Starts from all 17 choices and removes each camera tied to a zone other than the
		/// selected one. If camera 3 is linked to zone 5 while zone 2 is selected, "3" is removed;
		/// the selected zone's own camera stays available.
		/// </summary>
		private void RefreshCrowNumberList()
		{
			_crowNumList = new List<string>(_crowVideoNumDictionary.Values);
			for (int i = 0; i < 16; i++)
			{
				uint mode = ConfigProxy.Configuration.CrowVideoConfiguration[i].StateMode.getBitfield(1, 6);
				if (mode > 47)
					continue;
				if (mode == _index)
					continue;
				_crowNumList.Remove((i + 1).ToString());
			}
		}

		/// <summary>
		/// Returns the one-based number of the first camera tied to the selected zone, or the
		/// NotUse label if none is.
		/// </summary>
		private string GetNumVideo()
		{
			for (int i = 0; i < 16; i++)
			{
				uint mode = ConfigProxy.Configuration.CrowVideoConfiguration[i].StateMode.getBitfield(1, 6);
				if (mode > 47)
					continue;
				if (mode == _index)
				{
					return (i + 1).ToString();
				}
			}
			return Languages.Language.NotUse;
		}

		/// <summary>
		/// True when Crow settings apply and the selected zone has a camera.
		/// </summary>
		public bool ShadingVideGroupBox
		{
			get
			{
				if (!IsCrowSettings) return false;
				return GetNumVideo() != Languages.Language.NotUse;
			}
		}

		public string ShadingVideoText
		{
			get
			{
				if (!IsCrowSettings)
					return Languages.Language.NotUse;
				// Reading the text also refreshes the group box flag; CrowNumber's getter in turn
				// refreshes this text.
				OnPropertyChanged("ShadingVideGroupBox");
				return GetNumVideo();
			}
		}

		public string CrowNumber
		{
			get
			{
				if (!IsCrowSettings)
					return Languages.Language.NotUse;
				OnPropertyChanged("ShadingVideoText");
				return GetNumVideo();
			}
			// Moves the selected zone to another camera: it unlinks the first camera now tied to
			// the zone, then ties the chosen one. Picking "4" for zone 7 writes 7 into camera 3's
			// zone field through setBitfield(1, 6, ...) and sets its bit 0; the NotUse choice (key
			// -1) leaves the zone without a camera.
			set
			{
				if (value != null)
				{
					Lun11M3Configuration config = ConfigProxy.Configuration;
					//обнуление старого 
					for (int i = 0; i < 16; i++)
					{
						if ((uint) config.CrowVideoConfiguration[i].StateMode.getBitfield(1, 6) == _index)
						{
							config.CrowVideoConfiguration[i].StateMode =
								(byte) config.CrowVideoConfiguration[i].StateMode.setBitfield(1, 6, 0x3F);
							config.CrowVideoConfiguration[i].StateMode &= 0xFE;
							break;
						}
					}

					var num = _crowVideoNumDictionary.KeyByValue(value);
					if (num >= 0)
					{
						//добавляем новое
						config.CrowVideoConfiguration[num].StateMode =
							(byte) config.CrowVideoConfiguration[num].StateMode.setBitfield(1, 6, (uint)_index); 
						config.CrowVideoConfiguration[num].StateMode |= 0x01;
					}

					OnPropertyChanged("IsChangedCrowNumber");
					OnPropertyChanged("Zone1");
					OnPropertyChanged("Zone2");
					OnPropertyChanged("Zone3");
					OnPropertyChanged("Zone4");
				}
			}
		}

		/// <summary>
		/// Looks up which camera the original configuration tied to the selected zone.
		/// </summary>
		public string OriginalCrowNumber
		{
			get
			{
				for (int i = 0; i < 16; i++)
				{
					uint mode = ConfigProxyOrig.Configuration.CrowVideoConfiguration[i].StateMode.getBitfield(1, 6);
					if (mode > 47)
						continue;
					if (mode == _index)
					{
						return (i + 1).ToString();
					}
				}
				return Languages.Language.NotUse;
			}
		}

		public bool IsChangedCrowNumber
		{
			get { return !CrowNumber.Equals(OriginalCrowNumber); }
		}

		#endregion



		#region ZoneAlarm

		/// <summary>
		/// Alarm flag of the camera tied to the selected zone; false when Crow settings do not
		/// apply or no camera is tied.
		/// </summary>
		public bool ZoneAlarm
		{
			get
			{
				if (!IsCrowSettings)
					return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return CameraEventSettingsHelper.GetCameraGroupState(
					ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.ZonesAlarm);
			}
			// The setters of this and the following camera properties need a camera tied to the
			// zone, because they parse GetNumVideo without the check the getters make.
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				CameraEventSettingsHelper.SetCameraGroupState(
					ref ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.ZonesAlarm, value);
				OnPropertyChanged("IsChangedZoneAlarm");
			}
		}

		public bool OriginalZoneAlarm
		{
			get
			{
				if (!IsCrowSettings)
					return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return CameraEventSettingsHelper.GetCameraGroupState(
					ConfigProxyOrig.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.ZonesAlarm);
			}
		}

		public bool IsChangedZoneAlarm
		{
			get { return !ZoneAlarm.Equals(OriginalZoneAlarm); }
		}

		#endregion

		#region Zone1

		/// <summary>
		/// Finds the camera through the current links, then reads that camera's zone slot from the
		/// original configuration. A stored 255 means no zone; other values are zero-based, so 4 is
		/// shown as "5".
		/// </summary>
		private string GetOriginZone(int zoneIndex)
		{
			string num = GetNumVideo();
			if (num == Languages.Language.NotUse) return Languages.Language.NotUse;
			int index = int.Parse(num) - 1;
			if (ConfigProxyOrig.Configuration.CrowVideoConfiguration[index].cameraEventSettings.zone_num[zoneIndex] ==
				byte.MaxValue)
				return Languages.Language.NotUse;
			return (ConfigProxyOrig.Configuration.CrowVideoConfiguration[index].cameraEventSettings.zone_num[zoneIndex] + 1)
				.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Zone1 to Zone4 read and write slots 0 to 3 of the tied camera's zone list through
		/// getZone and setZone.
		/// </summary>
		public string Zone1
		{
			get
			{
				if (!IsCrowSettings)
					return Languages.Language.NotUse;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return Languages.Language.NotUse;
				int index = int.Parse(num) - 1;
				return ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.getZone(0);
			}
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.setZone(0, value);
				OnPropertyChanged("IsChangedZone1");
			}
		}

		public string OriginalZone1
		{
			get { return GetOriginZone(0); }
		}

		public bool IsChangedZone1
		{
			get { return !Zone1.Equals(OriginalZone1); }
		}

		#endregion

		#region Zone2

		public string Zone2
		{
			get
			{
				if (!IsCrowSettings)
					return Languages.Language.NotUse;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return Languages.Language.NotUse;
				int index = int.Parse(num) - 1;
				return ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.getZone(1);
			}
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.setZone(1, value);
				OnPropertyChanged("IsChangedZone2");
			}
		}

		public string OriginalZone2
		{
			get { return GetOriginZone(1); }
		}

		public bool IsChangedZone2
		{
			get { return !Zone2.Equals(OriginalZone2); }
		}

		#endregion

		#region Zone3

		public string Zone3
		{
			get
			{
				if (!IsCrowSettings)
					return Languages.Language.NotUse;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return Languages.Language.NotUse;
				int index = int.Parse(num) - 1;
				return ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.getZone(2);
			}
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.setZone(2, value);
				OnPropertyChanged("IsChangedZone3");
			}
		}

		public string OriginalZone3
		{
			get { return GetOriginZone(2); }
		}

		public bool IsChangedZone3
		{
			get { return !Zone3.Equals(OriginalZone3); }
		}

		#endregion

		#region Zone4

		public string Zone4
		{
			get
			{
				if (!IsCrowSettings)
					return Languages.Language.NotUse;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return Languages.Language.NotUse;
				int index = int.Parse(num) - 1;
				return ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.getZone(3);
			}
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.setZone(3, value);
				OnPropertyChanged("IsChangedZone4");
			}
		}

		public string OriginalZone4
		{
			get { return GetOriginZone(3); }
		}

		public bool IsChangedZone4
		{
			get { return !Zone4.Equals(OriginalZone4); }
		}

		#endregion

		#region GroupAlarm

		public bool GroupAlarm
		{
			get
			{
				if (!IsCrowSettings) return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return CameraEventSettingsHelper.GetCameraGroupState(
					ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.GroupsAlarm);
			}
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				CameraEventSettingsHelper.SetCameraGroupState(
					ref ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.GroupsAlarm, value);
				OnPropertyChanged("IsChangedGroupAlarm");
			}
		}

		/// <summary>
		/// The original flags read SettingsEvent bits directly: 0x02 here, 0x04 for armed, 0x08 for
		/// open and 0x10 for fire.
		/// </summary>
		public bool OriginalGroupAlarm
		{
			get
			{
				if (!IsCrowSettings)
					return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return ConfigProxyOrig != null &&
					   ((ConfigProxyOrig.Configuration.CrowVideoConfiguration[index].cameraEventSettings.SettingsEvent & 0x02) >
						0);
			}
		}

		public bool IsChangedGroupAlarm
		{
			get { return !GroupAlarm.Equals(OriginalGroupAlarm); }
		}

		#endregion

		#region GroupArmed

		public bool GroupArmed
		{
			get
			{
				if (!IsCrowSettings) return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return CameraEventSettingsHelper.GetCameraGroupState(
					ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.GroupsArm);
			}
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				CameraEventSettingsHelper.SetCameraGroupState(
					ref ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.GroupsArm, value);
				OnPropertyChanged("IsChangedGroupArmed");
			}
		}

		public bool OriginalGroupArmed
		{
			get
			{
				if (!IsCrowSettings)
					return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return ConfigProxyOrig != null &&
					   ((ConfigProxyOrig.Configuration.CrowVideoConfiguration[index].cameraEventSettings.SettingsEvent & 0x04) >
						0);
			}
		}

		public bool IsChangedGroupArmed
		{
			get { return !GroupArmed.Equals(OriginalGroupArmed); }
		}

		#endregion

		#region GroupOpen

		public bool GroupOpen
		{
			get
			{
				if (!IsCrowSettings) return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return CameraEventSettingsHelper.GetCameraGroupState(
					ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.GroupsDisarm);
			}
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				CameraEventSettingsHelper.SetCameraGroupState(
					ref ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.GroupsDisarm, value);
				OnPropertyChanged("IsChangedGroupOpen");
			}
		}

		public bool OriginalGroupOpen
		{
			get
			{
				if (!IsCrowSettings)
					return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return ConfigProxyOrig != null &&
					   ((ConfigProxyOrig.Configuration.CrowVideoConfiguration[index].cameraEventSettings.SettingsEvent & 0x08) >
						0);
			}
		}

		public bool IsChangedGroupOpen
		{
			get { return !GroupOpen.Equals(OriginalGroupOpen); }
		}

		#endregion

		#region GroupFire

		public bool GroupFire
		{
			get
			{
				if (!IsCrowSettings) return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return CameraEventSettingsHelper.GetCameraGroupState(
					ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.GroupsFire);
			}
			set
			{
				int index = int.Parse(GetNumVideo()) - 1;
				CameraEventSettingsHelper.SetCameraGroupState(
					ref ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings, EventsSettings.GroupsFire, value);
				OnPropertyChanged("IsChangedGroupFire");
			}
		}

		public bool OriginalGroupFire
		{
			get
			{
				if (!IsCrowSettings)
					return false;
				string num = GetNumVideo();
				if (num == Languages.Language.NotUse) return false;
				int index = int.Parse(num) - 1;
				return ConfigProxyOrig != null &&
					   ((ConfigProxyOrig.Configuration.CrowVideoConfiguration[index].cameraEventSettings.SettingsEvent & 0x10) >
						0);
			}
		}

		public bool IsChangedGroupFire
		{
			get { return !GroupFire.Equals(OriginalGroupFire); }
		}

		#endregion

		#region Group
		/// <summary>
		/// Bit groupNumber of the tied camera's 16-bit group mask; false when Crow settings do not
		/// apply or no camera is tied.
		/// </summary>
		private bool GetGroupValue(int groupNumber)
		{
			if (!IsCrowSettings)
				return false;
			string num = GetNumVideo();
			if (num == Languages.Language.NotUse) return false;
			int index = int.Parse(num) - 1;
			return
				0 < (ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.group_mask & (ushort)(1 << groupNumber));
		}

		/// <summary>
		/// Does nothing when Crow settings do not apply or no camera is tied, and raises no
		/// notification; the GroupN setters raise their own.
		/// </summary>
		public void SetGroupValue(ushort groupNumber, bool value)
		{
			if (!IsCrowSettings)
				return;
			string num = GetNumVideo();
			if (num == Languages.Language.NotUse) return;
			int index = int.Parse(num) - 1;
			if (value)
			{
				ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.group_mask |= (ushort)(1 << groupNumber);
			}
			else
			{
				ConfigProxy.Configuration.CrowVideoConfiguration[index].cameraEventSettings.group_mask &= (ushort)~(1 << groupNumber);
			}
		}
		/// <summary>
		/// The camera is found through the current links, and its group mask is read from the
		/// original configuration.
		/// </summary>
		private bool GetOriginalGroup(int ofset)
		{
			if (!IsCrowSettings) return false;
			string num = GetNumVideo();
			if (num == Languages.Language.NotUse) return false;
			int index = int.Parse(num) - 1;
			return 0 < (ConfigProxyOrig.Configuration.CrowVideoConfiguration[index].cameraEventSettings.group_mask & (1 << ofset));
		}
		#region Group1
		/// <summary>
		/// GroupN maps to bit N-1 of the mask, so Group1 is bit 0 and Group16 is bit 15.
		/// </summary>
		public bool Group1
		{
			get
			{
				return GetGroupValue(0);
			}
			set
			{
				SetGroupValue(0, value);
				OnPropertyChanged("IsChangedGroup1");
			}
		}

		public bool OriginalGroup1
		{
			get
			{
				return GetOriginalGroup(0);
			}
		}

		public bool IsChangedGroup1
		{
			get { return !Group1.Equals(OriginalGroup1); }
		}
		#endregion

		#region Group2
		public bool Group2
		{
			get
			{
				return GetGroupValue(1);
			}
			set
			{
				SetGroupValue(1, value);
				OnPropertyChanged("IsChangedGroup2");
			}
		}

		public bool OriginalGroup2
		{
			get
			{
				return GetOriginalGroup(1);
			}
		}

		public bool IsChangedGroup2
		{
			get { return !Group2.Equals(OriginalGroup2); }
		}
		#endregion

		#region Group3
		public bool Group3
		{
			get
			{
				return GetGroupValue(2);
			}
			set
			{
				SetGroupValue(2, value);
				OnPropertyChanged("IsChangedGroup3");
			}
		}

		public bool OriginalGroup3
		{
			get
			{
				return GetOriginalGroup(2);
			}
		}

		public bool IsChangedGroup3
		{
			get { return !Group3.Equals(OriginalGroup3); }
		}
		#endregion

		#region Group4
		public bool Group4
		{
			get
			{
				return GetGroupValue(3);
			}
			set
			{
				SetGroupValue(3, value);
				OnPropertyChanged("IsChangedGroup4");
			}
		}

		public bool OriginalGroup4
		{
			get
			{
				return GetOriginalGroup(3);
			}
		}

		public bool IsChangedGroup4
		{
			get { return !Group4.Equals(OriginalGroup4); }
		}
		#endregion

		#region Group5
		public bool Group5
		{
			get
			{
				return GetGroupValue(4);
			}
			set
			{
				SetGroupValue(4, value);
				OnPropertyChanged("IsChangedGroup5");
			}
		}

		public bool OriginalGroup5
		{
			get
			{
				return GetOriginalGroup(4);
			}
		}

		public bool IsChangedGroup5
		{
			get { return !Group5.Equals(OriginalGroup5); }
		}
		#endregion

		#region Group6
		public bool Group6
		{
			get
			{
				return GetGroupValue(5);
			}
			set
			{
				SetGroupValue(5, value);
				OnPropertyChanged("IsChangedGroup6");
			}
		}

		public bool OriginalGroup6
		{
			get
			{
				return GetOriginalGroup(5);
			}
		}

		public bool IsChangedGroup6
		{
			get { return !Group6.Equals(OriginalGroup6); }
		}
		#endregion

		#region Group7
		public bool Group7
		{
			get
			{
				return GetGroupValue(6);
			}
			set
			{
				SetGroupValue(6, value);
				OnPropertyChanged("IsChangedGroup7");
			}
		}

		public bool OriginalGroup7
		{
			get
			{
				return GetOriginalGroup(6);
			}
		}

		public bool IsChangedGroup7
		{
			get { return !Group7.Equals(OriginalGroup7); }
		}
		#endregion

		#region Group8
		public bool Group8
		{
			get
			{
				return GetGroupValue(7);
			}
			set
			{
				SetGroupValue(7, value);
				OnPropertyChanged("IsChangedGroup8");
			}
		}

		public bool OriginalGroup8
		{
			get
			{
				return GetOriginalGroup(7);
			}
		}

		public bool IsChangedGroup8
		{
			get { return !Group8.Equals(OriginalGroup8); }
		}
		#endregion

		#region Group9
		public bool Group9
		{
			get
			{
				return GetGroupValue(8);
			}
			set
			{
				SetGroupValue(8, value);
				OnPropertyChanged("IsChangedGroup9");
			}
		}

		public bool OriginalGroup9
		{
			get
			{
				return GetOriginalGroup(8);
			}
		}

		public bool IsChangedGroup9
		{
			get { return !Group9.Equals(OriginalGroup9); }
		}
		#endregion

		#region Group10
		public bool Group10
		{
			get
			{
				return GetGroupValue(9);
			}
			set
			{
				SetGroupValue(9, value);
				OnPropertyChanged("IsChangedGroup10");
			}
		}

		public bool OriginalGroup10
		{
			get
			{
				return GetOriginalGroup(9);
			}
		}

		public bool IsChangedGroup10
		{
			get { return !Group10.Equals(OriginalGroup10); }
		}
		#endregion

		#region Group11
		public bool Group11
		{
			get
			{
				return GetGroupValue(10);
			}
			set
			{
				SetGroupValue(10, value);
				OnPropertyChanged("IsChangedGroup11");
			}
		}

		public bool OriginalGroup11
		{
			get
			{
				return GetOriginalGroup(10);
			}
		}

		public bool IsChangedGroup11
		{
			get { return !Group11.Equals(OriginalGroup11); }
		}
		#endregion

		#region Group12
		public bool Group12
		{
			get
			{
				return GetGroupValue(11);
			}
			set
			{
				SetGroupValue(11, value);
				OnPropertyChanged("IsChangedGroup12");
			}
		}

		public bool OriginalGroup12
		{
			get
			{
				return GetOriginalGroup(11);
			}
		}

		public bool IsChangedGroup12
		{
			get { return !Group12.Equals(OriginalGroup12); }
		}
		#endregion

		#region Group13
		public bool Group13
		{
			get
			{
				return GetGroupValue(12);
			}
			set
			{
				SetGroupValue(12, value);
				OnPropertyChanged("IsChangedGroup13");
			}
		}

		public bool OriginalGroup13
		{
			get
			{
				return GetOriginalGroup(12);
			}
		}

		public bool IsChangedGroup13
		{
			get { return !Group13.Equals(OriginalGroup13); }
		}
		#endregion

		#region Group14
		public bool Group14
		{
			get
			{
				return GetGroupValue(13);
			}
			set
			{
				SetGroupValue(13, value);
				OnPropertyChanged("IsChangedGroup14");
			}
		}

		public bool OriginalGroup14
		{
			get
			{
				return GetOriginalGroup(13);
			}
		}

		public bool IsChangedGroup14
		{
			get { return !Group14.Equals(OriginalGroup14); }
		}
		#endregion

		#region Group15
		public bool Group15
		{
			get
			{
				return GetGroupValue(14);
			}
			set
			{
				SetGroupValue(14, value);
				OnPropertyChanged("IsChangedGroup15");
			}
		}

		public bool OriginalGroup15
		{
			get
			{
				return GetOriginalGroup(14);
			}
		}

		public bool IsChangedGroup15
		{
			get { return !Group15.Equals(OriginalGroup15); }
		}
		#endregion

		#region Group16
		public bool Group16
		{
			get
			{
				return GetGroupValue(15);
			}
			set
			{
				SetGroupValue(15, value);
				OnPropertyChanged("IsChangedGroup16");
			}
		}

		public bool OriginalGroup16
		{
			get
			{
				return GetOriginalGroup(15);
			}
		}

		public bool IsChangedGroup16
		{
			get { return !Group16.Equals(OriginalGroup16); }
		}
		#endregion
		#endregion

		#endregion
		#region LunR

		#region IsLunRSettings

		/// <summary>
		/// Uses the same zone-type filter as IsCrowSettings, but for the Lun14v5 and Pro4kOhrDuo
		/// receivers and without the external-settings flag.
		/// </summary>
		public bool IsLunRSettings
		{
			get
			{
				Lun11M3Configuration config = ConfigProxy.Configuration;
				var isLun14SettingsReciver =
					config.WirelessZonesRecieverType ==
					(byte) Resources.Lun14v5
					|| config.WirelessZonesRecieverType ==
					(byte) Resources.Pro4kOhrDuo;
				var isNotZoneTypeProtectSecurity =
					(config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x0F) != 13;
				var isNotAdditionalSettings =
					(config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x20) == 0;
				var isNotZoneTypeSpecial = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x07) != 0x07;
				var isNotZoneTypeEmergency = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x06) != 0x06;
				 
				return isNotZoneTypeSpecial && isNotAdditionalSettings && isNotZoneTypeProtectSecurity && isLun14SettingsReciver && isNotZoneTypeEmergency && _wrlsZoneCount > 0;
			}
		}

		/// <summary>
		/// Any receiver other than Lun14v5 gets the second header.
		/// </summary>
		public string HeaderName
		{
			get
			{
				Lun11M3Configuration config = ConfigProxy.Configuration;
				return config.WirelessZonesRecieverType == (byte) Resources.Lun14v5 ? "PIR-R" : "Piron-4RK";
			}
		}

		#endregion

		#region SensorType

		public List<string> WrlsSensorTypeLunRList { get; set; }

		public Dictionary<byte, string> WrlsSensorTypesLunR
		{
			get { return _wrlsSensorTypeLunR; }
			set { _wrlsSensorTypeLunR = value; }
		}

		/// <summary>
		/// A code outside the two-entry table gives null.
		/// </summary>
		public string SensorTypeLunR
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var sensorType = ConfigProxy.Configuration.crowWrlsSensors[_index].type;
					WrlsSensorTypesLunR.TryGetValue(sensorType, out type);
				}
				return type;
			}
			set
			{
				byte k = WrlsSensorTypesLunR.KeyByValue(value);
				if (ConfigProxy != null)
				{
					
					// Changing the Lun-R type zeroes the settings in both configurations, so
					// stability reads as level 1 and is not flagged as changed.
					var sensorSet = (uint)0;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = sensorSet;
					ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings = sensorSet;
					ConfigProxy.Configuration.crowWrlsSensors[_index].type = k;
					OnPropertyChanged("PirR_LunR_Stability");
					OnPropertyChanged("IsChangedPirR_LunR_Stability");
				}
				OnPropertyChanged("IsChangedSensorTypeLunR");
				OnPropertyChanged("IsPirR_LunR_SensorType");
			}
		}

		public string OriginalSensorTypeLunR
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var sensorType = ConfigProxyOrig.Configuration.crowWrlsSensors[_index].type;
					_wrlsSensorTypeLunR.TryGetValue(sensorType, out type);
				}
				return type;
			}
		}

		public bool IsChangedSensorTypeLunR
		{
			get { if (OriginalSensorTypeLunR == null) return true; return !SensorTypeLunR.Equals(OriginalSensorTypeLunR); }
		}
		
		/// <summary>
		/// Code 1 is the PIR entry of the Lun-R type table.
		/// </summary>
		public bool IsPirR_LunR_SensorType
		{
			get { return ConfigProxy.Configuration.crowWrlsSensors[_index].type == 1; }
		}

		#endregion

		#region PirR_LunR_Stability

		public List<string> PirR_LunR_StabilityList { get; set; }

		public Dictionary<uint, string> PirR_LunR_StabilityTypes
		{
			get { return _pirR_LunR_StabilityType; }
			set { _pirR_LunR_StabilityType = value; }
		}

		/// <summary>
		/// Stability uses bits 0 to 2 with four labelled levels; field values 4 to 7 read as null.
		/// </summary>
		public string PirR_LunR_Stability
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x07;
					PirR_LunR_StabilityTypes.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = PirR_LunR_StabilityTypes.KeyByValue(value);
				if (ConfigProxy != null)
				{
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0x07;
					long setting = oldValue | k;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint)setting;
				}
				OnPropertyChanged("IsChangedPirR_LunR_Stability");
			}
		}

		public string OriginalPirR_LunR_Stability
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x07;
					_pirR_LunR_StabilityType.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedPirR_LunR_Stability
		{
			get { return !PirR_LunR_Stability.Equals(OriginalPirR_LunR_Stability); }
		}

		#endregion
		#endregion

		#region LunAir
		#region IsLunAirSettings

		/// <summary>
		/// Uses the same zone-type filter as IsCrowSettings, but for the Lun-Air receiver.
		/// </summary>
		public bool IsLunAirSettings
		{
			get
			{
				Lun11M3Configuration config = ConfigProxy.Configuration;
				var isLunAir =
					config.WirelessZonesRecieverType ==
					(byte)Resources.LumAir;
				var isNotZoneTypeProtectSecurity =
					(config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x0F) != 13;
				var isNotAdditionalSettings =
					(config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x20) == 0;
				var isNotZoneTypeSpecial = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x07) != 0x07;
				var isNotZoneTypeEmergency = (config.WirelessZones[_index].ZoneTypeAndSilentAndKeyFob & 0x06) != 0x06;

				return isNotZoneTypeSpecial && isNotAdditionalSettings && isNotZoneTypeProtectSecurity && isLunAir && isNotZoneTypeEmergency && _wrlsZoneCount > 0;
			}
		}

		#endregion

		/// <summary>
		/// Refreshes the Lun-Air settings and their change flags.
		/// </summary>
		private void OnLunAirPropertyChanged()
		{
			OnPropertyChanged("AddZoneLunAir");
			OnPropertyChanged("PirGainLunAir");
			OnPropertyChanged("IsChangedAddZoneLunAir");
			OnPropertyChanged("IsChangedPirGainLunAir");
		}
		#region SensorType

		public List<string> WrlsSensorTypeLunAirList { get; set; }

		public Dictionary<byte, string> WrlsSensorTypesLunAir
		{
			get { return _wrlsSensorTypeLunAir; }
			set { _wrlsSensorTypeLunAir = value; }
		}

		/// <summary>
		/// The stored type 0x40 maps to table key 0 and any other type to key 1, so the special
		/// types 0x10, 0x50 and 0x20 read as the second entry.
		/// </summary>
		public string SensorTypeLunAir
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var sensorType = ConfigProxy.Configuration.crowWrlsSensors[_index].type == _sensorTypeLunAir[(int)WrlsSensorType.Pir] ? 0 : 1;
					WrlsSensorTypesLunAir.TryGetValue((byte)sensorType, out type);
				}
				return type;
			}
			// The chosen key selects both the default settings and the stored type byte (0x40 or
			// 0x30), and the default is written to the original configuration too.
			set
			{
				byte k = WrlsSensorTypesLunAir.KeyByValue(value);
				if (ConfigProxy != null)
				{

					var sensorSet = _sensorSetLunAirDefault[k];
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = sensorSet;
					ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings = sensorSet;
					ConfigProxy.Configuration.crowWrlsSensors[_index].type = _sensorTypeLunAir[k];
					OnLunAirPropertyChanged();
				}
				OnPropertyChanged("IsChangedSensorTypeLunAir");
				OnPropertyChanged("IsPirSensorTypeLunAir");
				OnPropertyChanged("IsMagnetSensorTypeLunAir");
				
			}
		}

		public string OriginalSensorTypeLunAir
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var sensorType = ConfigProxyOrig.Configuration.crowWrlsSensors[_index].type == _sensorTypeLunAir[(int)WrlsSensorType.Pir] ? 0 : 1;
					_wrlsSensorTypeLunAir.TryGetValue((byte)sensorType, out type);
				}
				return type;
			}
		}

		public bool IsChangedSensorTypeLunAir
		{
			get { return !SensorTypeLunAir.Equals(OriginalSensorTypeLunAir); }
		}
		public bool IsPirSensorTypeLunAir
		{
			get { return ConfigProxy.Configuration.crowWrlsSensors[_index].type == _sensorTypeLunAir[(int)WrlsSensorType.Pir]; }
		}

		public bool IsMagnetSensorTypeLunAir
		{
			get { return ConfigProxy.Configuration.crowWrlsSensors[_index].type == _sensorTypeLunAir[(int)WrlsSensorType.Magnet]; }
		}

		#endregion

		#region PirGainLunAir

		public List<string> PirGainLunAirList { get; set; }

		public Dictionary<uint, string> PirGainTypesLunAir
		{
			get { return _pirGainTypeLunAir; }
			set { _pirGainTypeLunAir = value; }
		}

		/// <summary>
		/// Gain uses bits 5 to 7, eight levels. Choosing key 3 on 0xFF02 gives 0xFF62.
		/// </summary>
		public string PirGainLunAir
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxy != null)
				{
					var setting = (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0xE0) >> 5;
					PirGainTypesLunAir.TryGetValue(setting, out type);
				}
				return type;
			}
			set
			{
				var k = PirGainTypesLunAir.KeyByValue(value);
				if (ConfigProxy != null)
				{
					var oldValue = ConfigProxy.Configuration.crowWrlsSensors[_index].settings & ~0xE0;
					long setting = oldValue | k << 5;
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings = (uint)setting;
				}
				OnPropertyChanged("IsChangedPirGainLunAir");
			}
		}

		public string OriginalPirGainLunAir
		{
			get
			{
				var type = string.Empty;
				if (ConfigProxyOrig != null)
				{
					var setting = (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0xE0) >> 5;
					_pirGainTypeLunAir.TryGetValue(setting, out type);
				}
				return type;
			}
		}

		public bool IsChangedPirGainLunAir
		{
			get { return !PirGainLunAir.Equals(OriginalPirGainLunAir); }
		}

		#endregion

		#region AddZoneLunAir

		/// <summary>
		/// Bit 4 of the Lun-Air settings.
		/// </summary>
		public bool AddZoneLunAir
		{
			get
			{
				var addZoneLunAir = (ConfigProxy.Configuration.crowWrlsSensors[_index].settings & 0x10) != 0;
				return addZoneLunAir;
			}
			set
			{
				if (value)
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings |= 0x10;
				else
				{
					ConfigProxy.Configuration.crowWrlsSensors[_index].settings &= ~0x10U;
				}
				OnPropertyChanged("IsChangedAddZoneLunAir");
			}
		}

		public bool OriginalAddZoneLunAir
		{
			get { return (ConfigProxyOrig.Configuration.crowWrlsSensors[_index].settings & 0x10) != 0; }
		}

		public bool IsChangedAddZoneLunAir
		{
			get { return !AddZoneLunAir.Equals(OriginalAddZoneLunAir); }
		}

		#endregion

		#endregion
		#endregion
		#region else

		#region CalculateZoneCount
		/// <summary>
		/// For the Lun14v5, Pro4kOhrDuo and PironR2 receivers, caps the zone-count choices at 48
		/// minus the wireless outputs and sirens in use. Other receivers get back the full 0 to 48
		/// list.
		/// </summary>
		private void CalculateZoneCount()
		{
			if (ConfigProxy == null) 
				return;
			Lun11M3Configuration config = ConfigProxy.Configuration;

			if (config.WirelessZonesRecieverType == (byte) Resources.Lun14v5 ||
				config.WirelessZonesRecieverType == (byte) Resources.Pro4kOhrDuo || config.WirelessZonesRecieverType == (byte) Resources.PironR2)
			{
				int countZoneOut = 0, countZoneSiren = 0;
				for (int i = 0; i < 16; i++)
				{
					// Counts how many low bits of the mask are clear before the first set bit, up
					// to 16; the siren loop does the same with enabledMask.
					if ((config.WirelessOutDisabledMask & (1 << i)) == 0)
						countZoneOut++;
					else
						break;
				}
				for (int i = 0; i < 16; i++)
				{
					if ((config.WirelessSirens.enabledMask & (1 << i)) == 0)
						countZoneSiren++;
					else
						break;
				}
				// With 4 outputs and 2 sirens counted, the limit is 42, so the choices run from
				// "0" to "42". Both counts stop at 16, so the result never drops below 16.
				var num = 48 - (countZoneOut + countZoneSiren);

				num = num > 48 || num < 0
					? 48
					: num;
				_numNew = num;
				// The choice list and the zone list are rebuilt only when the limit changes.
				if (_numNew != _numOld)
				{
					_numOld = _numNew;
					WirelesZonesNumbers.Clear();
					WirelesZonesNumbers = new List<string>(Enumerable.Range(0, 1 + num).Select(x => x.ToString(CultureInfo.InvariantCulture)));

					CalculateWirelesZoneCount();
				}
			}
			else
			{
				_numOld = -1;
				_numNew = -1;
				// A shortened list from a limited receiver is replaced with the full 0 to 48 list.
				if (WirelesZonesNumbers.Count < 48)
				{
					WirelesZonesNumbers.Clear();
					WirelesZonesNumbers = new List<string>(Enumerable.Range(0, 49).Select(x => x.ToString(CultureInfo.InvariantCulture)));
				}
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// The order matters: the count is read from the model first, the limit may rebuild the
		/// lists, the mask is rewritten to a contiguous run, and the zones are rebuilt from it.
		/// </summary>
		public override void Update()
		{
			GetWirelessZoneCountFromModel();

			CalculateZoneCount();
			EnableWirelesZones();
			CalculateWirelesZoneCount();

			// Selects the first rebuilt zone, if there is one.
			foreach (var wrlsStrZone in WirelesZones)
			{
				_lstSelectedItem = wrlsStrZone;
				OnPropertyChanged("lstSelectedItem");
				break;
			}
			base.UpdateBinding(this);
			base.Update();
		}
	}
}
