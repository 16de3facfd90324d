/*
 * Maps a pair of device type and view-model name to a Type taken from a fixed table, and returns
 * null when the pair is not listed. The static constructor fills a private list with a little over
 * a hundred entries, grouped by device type. GetActivityByDeviceTypeAndClassName scans that list
 * on each call. The runtime runs the static constructor before the first lookup, so callers need
 * no setup call. To add a screen for a device, add one entry with its DeviceType, the view-model
 * name and the Type to return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorbeRex.SharedResources.Enums;

namespace Configurator.AndroidMobile.Dictionary
{
    /// <summary>
    /// A static holder for the lookup table, so no instance is ever created. Its only public member
    /// is the lookup method, so callers can read the table but cannot change it.
    /// </summary>
    static class ActivityViewModelDict
    {
        /// <summary>
        /// Both the device type and the name must match the same entry, because one name is often
        /// listed under several device types with a different Type for each. For example,
        /// (LUN_11_MOD5, "tk17viewmodel") matches the entry that returns Lun11m5Tk17Fragment.
        /// (LUN_11_MOD8, "VoiceViewModel") finds no entry and returns null, because the LUN_11_MOD8
        /// block has no Voice entry. Each call lowercases every name it compares and walks the list
        /// from the start, so the cost grows with the table size.
        /// </summary>
        public static Type GetActivityByDeviceTypeAndClassName(DeviceType deviceType, string className)
        {
            // The name comparison ignores case because both sides go through ToLower, which uses
            // the current culture's rules. Several keys rely on this: the table has
            // "TK17ViewModel" for LUN_11_MOD3 but "Tk17ViewModel" for LUN_11_MOD5, and
            // "MRV8ViewModel" for LUN_11_MOD3 but "Mrv8ViewModel" for the others. Apart from case, the name
            // must match exactly, with no trimming and no partial matching. A null className
            // throws NullReferenceException when ToLower is called on it. FirstOrDefault scans the
            // whole list in insertion order and stops at the first entry with both the same device
            // type and the same name. If an entry is ever duplicated, the earlier Add wins and the
            // later one is never reached.
            var el = _activityViewModelDict.FirstOrDefault(a => a.GetDeviceType == deviceType && a.GetViewModel.ToLower() == className.ToLower());
            // The null-conditional turns "no matching entry" into a null result instead of an
            // exception. Callers have to handle null for any pair that is not in the table,
            // including a DeviceType value with no entries at all.
            return el?.GetActivity;
        }

        /// <summary>
        /// Set once, at the end of the static constructor, and only read afterwards in this class.
        /// Entry order matters, because the lookup returns the first match.
        /// </summary>
        static List<ActivityViewModelItem> _activityViewModelDict;

        /// <summary>
        /// Builds the whole table in a local list and only then stores it in the field. The field
        /// therefore refers to a complete list by the time any lookup reads it.
        /// </summary>
        static ActivityViewModelDict()
        {
            List<ActivityViewModelItem> activities = new List<ActivityViewModelItem>();
            #region Lun11Mod3
            // The keys must be spelled exactly as written here, apart from case. Some use a single
            // "s", as in "WirelesZonesViewModel" and "WirelesSirensViewModel", while others use
            // "Wireless". A caller passing "WirelessZonesViewModel" finds nothing and gets null.
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "GroupsViewModel", typeof(Lun11m3GroupsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "StageGroupsViewModel", typeof(Lun11m3StageGroupsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "ExtendersViewModel", typeof(Lun11m3ExtendersFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "ZonesViewModel", typeof(Lun11m3ZonesFragment)));
            // The key and the type name need not agree in spelling. Here the key
            // "WirelessSystemViewModel" returns a type spelled with "Wireles". Only the key string
            // takes part in the match.
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "WirelessSystemViewModel", typeof(Lun11m3WirelesSystemFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "WirelesZonesViewModel", typeof(Lun11m3WirelesZonesFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "WirelesSirensViewModel", typeof(Lun11m3WirelesSirensFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "WirelessOutputsViewModel", typeof(Lun11m3WirelessOutputsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "KeyboardsViewModel", typeof(Lun11m3KeyboardsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "LindsViewModel", typeof(Lun11m3LindsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "GprsViewModel", typeof(Lun11m3GprsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "VoiceViewModel", typeof(Lun11m3VoiceFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "LanComViewModel", typeof(Lun11m3LanComFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "TK17ViewModel", typeof(Lun11m3Tk17Fragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "DozorViewModel", typeof(Lun11m3DozorFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "DozorCameraViewModel", typeof(Lun11m3DozorCameraFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "FireViewModel", typeof(Lun11m3FireFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "OutsViewModel", typeof(Lun11m3OutsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "MRV8ViewModel", typeof(Lun11m3Mrv8Fragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "FtpSettingsViewModel", typeof(Lun11m3FtpSettingsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD3, "AdditionalViewModel", typeof(Lun11m3AdditionalFragment)));

            #endregion
            #region Lun11Mod5
            // The LUN_11_MOD5 block lists the same names as LUN_11_MOD3 and adds
            // "KeysPasswordsViewModel", so that name returns null for LUN_11_MOD3.
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "GroupsViewModel", typeof(Lun11m5GroupsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "StageGroupsViewModel", typeof(Lun11m5StageGroupsFragment)));
            // The table does not require any naming pattern for the stored types. This one has no
            // "Fragment" suffix, and it is returned just like the others.
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "KeysPasswordsViewModel", typeof(Lun11m5KeysPasswords)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "ExtendersViewModel", typeof(Lun11m5ExtendersFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "ZonesViewModel", typeof(Lun11m5ZonesFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "WirelessSystemViewModel", typeof(Lun11m5WirelesSystemFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "WirelesZonesViewModel", typeof(Lun11m5WirelesZonesFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "WirelesSirensViewModel", typeof(Lun11m5WirelesSirensFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "WirelessOutputsViewModel", typeof(Lun11m5WirelessOutputsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "KeyboardsViewModel", typeof(Lun11m5KeyboardsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "LindsViewModel", typeof(Lun11m5LindsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "GprsViewModel", typeof(Lun11m5GprsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "VoiceViewModel", typeof(Lun11m5VoiceFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "LanComViewModel", typeof(Lun11m5LanComFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "Tk17ViewModel", typeof(Lun11m5Tk17Fragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "DozorViewModel", typeof(Lun11m5DozorFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "DozorCameraViewModel", typeof(Lun11m5DozorCameraFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "FireViewModel", typeof(Lun11m5FireFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "OutsViewModel", typeof(Lun11m5OutsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "Mrv8ViewModel", typeof(Lun11m5Mrv8Fragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "FtpSettingsViewModel", typeof(Lun11m5FtpSettingsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD5, "AdditionalViewModel", typeof(Lun11m5AdditionalFragment)));

            #endregion
            #region Lun11Mod8
            // The LUN_11_MOD8 block is shorter than the LUN_11_MOD5 block. It has no Linds, Gprs,
            // Voice, Dozor, DozorCamera, Fire or Outs entries, so lookups for those names with
            // LUN_11_MOD8 return null.
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "GroupsViewModel", typeof(Lun11m8GroupsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "StageGroupsViewModel", typeof(Lun11m8StageGroupsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "KeysPasswordsViewModel", typeof(Lun11m8KeysPasswords)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "ExtendersViewModel", typeof(Lun11m8ExtendersFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "ZonesViewModel", typeof(Lun11m8ZonesFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "WirelessSystemViewModel", typeof(Lun11m8WirelesSystemFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "WirelesZonesViewModel", typeof(Lun11m8WirelesZonesFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "WirelesSirensViewModel", typeof(Lun11m8WirelesSirensFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "WirelessOutputsViewModel", typeof(Lun11m8WirelessOutputsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "KeyboardsViewModel", typeof(Lun11m8KeyboardsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "LanComViewModel", typeof(Lun11m8LanComFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "Tk17ViewModel", typeof(Lun11m8Tk17Fragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "Mrv8ViewModel", typeof(Lun11m8Mrv8Fragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "FtpSettingsViewModel", typeof(Lun11m8FtpSettingsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_11_MOD8, "AdditionalViewModel", typeof(Lun11m8AdditionalFragment)));

            #endregion
            #region Lun27C
            // Region names play no part in the lookup. These entries match only DeviceType.PRO_2G,
            // whatever the region label says.
            activities.Add(new ActivityViewModelItem(DeviceType.PRO_2G, "CentralViewModel", typeof(Lun27CCentralFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.PRO_2G, "PasswordsViewModel", typeof(Lun27CPasswordsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.PRO_2G, "ZonesViewModel", typeof(Lun27CZonesFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.PRO_2G, "GprsViewModel", typeof(Lun27CGprsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.PRO_2G, "OutsViewModel", typeof(Lun27COutsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.PRO_2G, "FtpSettingsViewModel", typeof(Lun27CFtpSettingsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.PRO_2G, "AdditionalViewModel", typeof(Lun27CAdditionalFragment)));

            #endregion
            #region Lun25
            // Lun25 and LUN_25_MOD2 are separate enum values with separate entries. A name listed
            // under one does not match a lookup made with the other.
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "GroupsViewModel", typeof(Lun25GroupsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "ZonesViewModel", typeof(Lun25ZonesFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "WirelessSystemViewModel", typeof(Lun25WirelesSystemFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "LindsViewModel", typeof(Lun25LindsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "GprsViewModel", typeof(Lun25GprsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "FireViewModel", typeof(Lun25FireFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "OutsViewModel", typeof(Lun25OutsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "FtpSettingsViewModel", typeof(Lun25FtpSettingsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun25, "AdditionalViewModel", typeof(Lun25AdditionalFragment)));

            #endregion
            #region Lun25Mod2
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "GroupsViewModel", typeof(Lun25m2GroupsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "KeysPasswordsViewModel", typeof(Lun25m2KeysPasswordsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "ZonesViewModel", typeof(Lun25m2ZonesFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "WirelessSystemViewModel", typeof(Lun25m2WirelesSystemFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "WirelesSirensViewModel", typeof(Lun25m2WirelesSirensFragment)));
            // The key uses "Wireless", as in the other blocks, while the returned type name uses
            // "Wireles". Callers must still pass "WirelessOutputsViewModel".
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "WirelessOutputsViewModel", typeof(Lun25m2WirelesOutputsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "LindsViewModel", typeof(Lun25m2LindsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "GprsViewModel", typeof(Lun25m2GprsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "VoiceViewModel", typeof(Lun25m2VoiceFragment)));
            // "WifiViewModel" appears only under LUN_25_MOD2, so it returns null for every other
            // device type.
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "WifiViewModel", typeof(Lun25m2WifiFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "FireViewModel", typeof(Lun25m2FireFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "OutsViewModel", typeof(Lun25m2OutsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "FtpSettingsViewModel", typeof(Lun25m2FtpSettingsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LUN_25_MOD2, "AdditionalViewModel", typeof(Lun25m2AdditionalFragment)));

            #endregion
            #region Lun29C
            // Lun29C has no "PasswordsViewModel" entry. PRO_2G and Lun29C_4G do have one, so the
            // same name resolves for those two device types and returns null here.
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C, "CentralViewModel", typeof(Lun29CCentralFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C, "GprsViewModel", typeof(Lun29CGprsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C, "OutsViewModel", typeof(Lun29COutsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C, "FtpSettingsViewModel", typeof(Lun29CFtpSettingsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C, "AdditionalViewModel", typeof(Lun29CAdditionalFragment)));

            #endregion
            #region Lun29C_4G
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C_4G, "CentralViewModel", typeof(Lun29C4GCentralFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C_4G, "PasswordsViewModel", typeof(Lun29C4GPasswordsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C_4G, "GprsViewModel", typeof(Lun29C4GGprsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C_4G, "FtpSettingsViewModel", typeof(Lun29C4GFtpSettingsFragment)));
            // The key is "TextsSmsViewModel", with "Texts", and only Lun29C_4G lists it. A caller
            // must pass that spelling, apart from case, to get this type.
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C_4G, "TextsSmsViewModel", typeof(Lun29C4GTextSmsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.Lun29C_4G, "AdditionalViewModel", typeof(Lun29C4GAdditionalFragment)));

            #endregion
            #region LunTK
            // LunTK has only three entries. Any other name with this device type returns null.
            activities.Add(new ActivityViewModelItem(DeviceType.LunTK, "GprsViewModel", typeof(LunTKGprsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LunTK, "FtpSettingsViewModel", typeof(LunTKFtpSettingsFragment)));
            activities.Add(new ActivityViewModelItem(DeviceType.LunTK, "AdditionalViewModel", typeof(LunTKAdditionalFragment)));

            #endregion
            #region General
            // The single "OperatorViewModel" entry is keyed to DeviceType.OHRANA. A lookup for
            // that name with any other device type returns null.
            activities.Add(new ActivityViewModelItem(DeviceType.OHRANA, "OperatorViewModel", typeof(OperatorsFragment)));
            #endregion

            // Assigned only after every Add above has run. If you insert entries, put them before
            // this line and before any existing entry with the same device type and name if they
            // are meant to win.
            _activityViewModelDict = activities;
        }
    }
}
