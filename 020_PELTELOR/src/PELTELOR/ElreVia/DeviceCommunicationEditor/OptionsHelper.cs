/*
 * Persists editor settings in the option storage and reads them back, with defaults when nothing
 * of the expected type is stored. User settings live under one sub key of the Common root, license
 * tickets under the same sub key of the Machine root, and communication page settings under a
 * second sub key of the Common root. Each access opens its key afresh through a property, so
 * nothing is cached here except the IsFirstTime flag, which the page mode getters set as a side
 * effect. ComPageMode resolves its value from the stored setting, OEM customization, a page
 * customizer and UseClassicComPage, in that order.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Commands;

using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal abstract class OptionsHelper
	{
		/// <summary>
		/// Value names inside the sub keys; renaming one orphans settings already stored under the
		/// old name.
		/// </summary>
		private static readonly string RESOURCE_EDITOR_SIZE = "ResourceEditorSize";
		private static readonly string RESOURCE_EDITOR_ACTIVE_TAB = "ResourceEditorActiveTab";
		private static readonly string GATEWAY_SIZE = "GatewaySize";
		private static readonly string LAST_ACTIVE_DEVICE_NAME = "LastActiveDeviceName";
		private static readonly string LAST_ACTIVE_DEVICE_ADDRESS = "LastActiveDeviceAddress";
		private static readonly string COMMUNICATION_FAVORITES = "CommunicationFavorites";
		private static readonly string GATEWAY_FAVORITES = "GatewayFavorites";
		private static readonly string FILTER_BY_TARGET_ID = "FilterByTargetID";
		private static readonly string TICKET_STORAGE = "TicketStorage";
		private static readonly string SUB_KEY = "{7317CCB9-0F5F-4100-A108-9C6B2BE560B4}";
        /// <summary>
        /// Converts Size to and from an invariant string, so a stored size reads back the same
        /// under any UI culture.
        /// </summary>
        private static readonly TypeConverter SIZE_CONVERTER = TypeDescriptor.GetConverter(typeof(Size));
        private static readonly string GROUP_COLUMN_WIDTH = "GroupColumnWidth";
        private static readonly string ADDREMOVE_COLUMN_WIDTH = "AddRemoveColumnWidth";
        private static readonly string MODIFY_COLUMN_WIDTH = "ModifyColumnWidth";
        private static readonly string VIEW_COLUMN_WIDTH = "ViewColumnWidth";
        private static readonly string EXECUTE_COLUMN_WIDTH = "ExecuteColumnWidth";

        private static readonly string SUB_KEY_DEVICE_EDITOR = "{5F370A46-A40D-41dd-9B9E-8094E2158F4C}";
        private static readonly string USE_CLASSIC_COM_PAGE = "UseClassicComPageMode";
        private static readonly string COM_PAGE_MODE = "ComPageMode";
        private static readonly string SHOW_ALL_SYNC_FILES = "ShowAllSyncFiles";
        private static readonly string SHOW_ACCESS_RIGHTS_PAGE = "ShowAccessRightsPage";

        /// <summary>
        /// Set by UseClassicComPage and ComPageMode when no stored or OEM choice exists; only the
        /// IsFirstTime property reads or clears it.
        /// </summary>
        private static bool _bIsFirstTime = false;


        #region group column handling
        /// <summary>
        /// A stored value counts only if its type is Int32; otherwise the default width is
        /// returned: 128 here and for AddRemove, 100 for the other three columns.
        /// </summary>
        internal static int GroupColumnWidth
        {
            get
            {
                if (OptionKeyUser.HasValue(GROUP_COLUMN_WIDTH, typeof(Int32)))
                {
                    return (Int32)OptionKeyUser[GROUP_COLUMN_WIDTH];
                }
                return 128;
            }
            set
            {
                OptionKeyUser[GROUP_COLUMN_WIDTH] = value;
            }
        }
        internal static int AddRemoveColumnWidth
        {
            get
            {
                if (OptionKeyUser.HasValue(ADDREMOVE_COLUMN_WIDTH, typeof(Int32)))
                {
                    return (Int32)OptionKeyUser[ADDREMOVE_COLUMN_WIDTH];
                }
                return 128;
            }
            set
            {
                OptionKeyUser[ADDREMOVE_COLUMN_WIDTH] = value;
            }
        }
        internal static int ModifyColumnWidth
        {
            get
            {
                if (OptionKeyUser.HasValue(MODIFY_COLUMN_WIDTH, typeof(Int32)))
                {
                    return (Int32)OptionKeyUser[MODIFY_COLUMN_WIDTH];
                }
                return 100;
            }
            set
            {
                OptionKeyUser[MODIFY_COLUMN_WIDTH] = value;
            }
        }
        internal static int ViewColumnWidth
        {
            get
            {
                if (OptionKeyUser.HasValue(VIEW_COLUMN_WIDTH, typeof(Int32)))
                {
                    return (Int32)OptionKeyUser[VIEW_COLUMN_WIDTH];
                }
                return 100;
            }
            set
            {
                OptionKeyUser[VIEW_COLUMN_WIDTH] = value;
            }
        }
        internal static int ExecuteColumnWidth
        {
            get
            {
                if (OptionKeyUser.HasValue(EXECUTE_COLUMN_WIDTH, typeof(Int32)))
                {
                    return (Int32)OptionKeyUser[EXECUTE_COLUMN_WIDTH];
                }
                return 100;
            }
            set
            {
                OptionKeyUser[EXECUTE_COLUMN_WIDTH] = value;
            }
        }
        #endregion
        /// <summary>
        /// Name and address of the last active device are stored as two separate strings; either
        /// one reads as String.Empty until it is stored.
        /// </summary>
        public static string LastActiveDeviceName
        {
            get
            {
                if (OptionKeyUser.HasValue(LAST_ACTIVE_DEVICE_NAME, typeof(string)))
                {
                    return (string)OptionKeyUser[LAST_ACTIVE_DEVICE_NAME];
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                OptionKeyUser[LAST_ACTIVE_DEVICE_NAME] = value;
            }
        }
        public static string LastActiveDeviceAddress
        {
            get
            {
                if (OptionKeyUser.HasValue(LAST_ACTIVE_DEVICE_ADDRESS, typeof(string)))
                {
                    return (string)OptionKeyUser[LAST_ACTIVE_DEVICE_ADDRESS];
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                OptionKeyUser[LAST_ACTIVE_DEVICE_ADDRESS] = value;
            }
        }

        /// <summary>
        /// Stored as the converter's invariant string and read back as Size.Empty when absent; a
        /// malformed stored string makes the converter throw.
        /// </summary>
        public static Size ResourceEditorSize
        {
            get
            {
                if (OptionKeyUser.HasValue(RESOURCE_EDITOR_SIZE, typeof(string)))
                {
                    return (Size)SIZE_CONVERTER.ConvertFromInvariantString((string)OptionKeyUser[RESOURCE_EDITOR_SIZE]);
                }
                else
                {
                    return Size.Empty;
                }
            }
            set
            {
                OptionKeyUser[RESOURCE_EDITOR_SIZE] = SIZE_CONVERTER.ConvertToInvariantString(value);
            }
        } // ResourceEditorSize

        public static int ResourceEditorActiveTab
        {
            get
            {
                if (OptionKeyUser.HasValue(RESOURCE_EDITOR_ACTIVE_TAB, typeof(Int32)))
                {
                    return (Int32)OptionKeyUser[RESOURCE_EDITOR_ACTIVE_TAB];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                OptionKeyUser[RESOURCE_EDITOR_ACTIVE_TAB] = value;
            }
        }

        /// <summary>
        /// Defaults to true, so filtering stays on unless a Boolean false has been stored.
        /// </summary>
        public static bool FilterByTargetID
        {
            get
            {
                return !OptionKeyUser.HasValue(FILTER_BY_TARGET_ID, typeof(Boolean)) || (Boolean)OptionKeyUser[FILTER_BY_TARGET_ID];
            }
            set
            {
                OptionKeyUser[FILTER_BY_TARGET_ID] = value;
            }
        }

        public static Size GatewaySize
        {
            get
            {
                if (OptionKeyUser.HasValue(GATEWAY_SIZE, typeof(string)))
                {
                    return (Size)SIZE_CONVERTER.ConvertFromInvariantString((string)OptionKeyUser[GATEWAY_SIZE]);
                }
                else
                {
                    return Size.Empty;
                }
            }
            set
            {
                OptionKeyUser[GATEWAY_SIZE] = SIZE_CONVERTER.ConvertToInvariantString(value);
            }
        } // GatewaySize

        /// <summary>
        /// Unlike the other settings, tickets are stored per machine, as an ArrayList of
        /// StoreTicket items; an empty LList is returned when none are stored.
        /// </summary>
        public static System.Collections.Generic.IList<ISingleLicenseStoreTicket> TicketStorage
        {
            get
            {
                if (OptionKeyMachine.HasValue(TICKET_STORAGE, typeof(ArrayList)))
                {
                    ArrayList values = (ArrayList)OptionKeyMachine[TICKET_STORAGE];
                    return values.ToList<StoreTicket>().Cast<ISingleLicenseStoreTicket>().ToList<ISingleLicenseStoreTicket>();
                }
                else
                {
                    return new LList<ISingleLicenseStoreTicket>();
                }
            }
            set
            {
                // A null value leaves the stored tickets untouched. Every item must be a
                // StoreTicket, or the foreach cast throws before anything is written.
                if (value != null)
                {
                    ArrayList lst = new ArrayList();
                    foreach (StoreTicket item in value)
                    {
                        lst.Add(item);
                    }
                    OptionKeyMachine[TICKET_STORAGE] = lst;
                }
            }
        } // TicketStorage

        /// <summary>
        /// Called on every access, so each read or write opens the key again; nothing is cached.
        /// </summary>
        private static IOptionKey OptionKeyUser
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Common).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Same sub key as OptionKeyUser but under the Machine root; only TicketStorage uses it.
        /// </summary>
        private static IOptionKey OptionKeyMachine
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Favorites are kept as one string, stored and returned unchanged, empty when absent.
        /// </summary>
        public static string CommunicationFavorites
        {
            get
            {
                if (OptionKeyUser.HasValue(COMMUNICATION_FAVORITES, typeof(string)))
                {
                    return (string)OptionKeyUser[COMMUNICATION_FAVORITES];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                OptionKeyUser[COMMUNICATION_FAVORITES] = value;
            }
        } // CommunicationFavorites

        /// <summary>
        /// Gateway favorites are stored as an ArrayList of Guid values; a null value in the setter
        /// changes nothing, and an absent value reads as an empty LList.
        /// </summary>
        public static System.Collections.Generic.IList<Guid> GatewayFavorites
        {
            get
            {
                if (OptionKeyUser.HasValue(GATEWAY_FAVORITES, typeof(ArrayList)))
                {
                    ArrayList values = (ArrayList)OptionKeyUser[GATEWAY_FAVORITES];
                    return values.ToList<Guid>();
                }
                else
                {
                    return new LList<Guid>();
                }
            }
            set
            {
                if (value != null)
                {
                    ArrayList lst = new ArrayList();
                    foreach (var item in value)
                    {
                        lst.Add(item);
                    }
                    OptionKeyUser[GATEWAY_FAVORITES] = lst;
                }
            }
        } // GatewayFavorites

        internal static bool IsFirstTime { get => _bIsFirstTime; set => _bIsFirstTime = value; } // IsFirstTime

        public static bool UseClassicComPage
        {
            get
            {
                // A stored bool wins. Otherwise an OEM DeviceEditor/UseClassicComPage value that
                // is a bool becomes the result without being stored.
                if (OptionKeyDeviceEditor.HasValue(USE_CLASSIC_COM_PAGE, typeof(bool)))
                {
                    return (bool)OptionKeyDeviceEditor[USE_CLASSIC_COM_PAGE];
                }
                else
                {
                    bool bDefaultComClassic = false;
                    object oValue = null;
                    if (OptionsHelper.IsOemValueAvailable("DeviceEditor", "UseClassicComPage", out oValue) && oValue is bool)
                    {
                        bDefaultComClassic = (bool)oValue;
                    }
                    else
                    {
                        // With no OEM default either, the first run is flagged and false is
                        // returned.
                        _bIsFirstTime = true;
                    }
                    return bDefaultComClassic;
                }
            }
            set
            {
                OptionKeyDeviceEditor[USE_CLASSIC_COM_PAGE] = value;
            }
        }

        public static AvailableComPageModez ComPageMode
        {
            get
            {
                if (OptionKeyDeviceEditor.HasValue(COM_PAGE_MODE, typeof(int)))
                {
                    int iValue = (int)OptionKeyDeviceEditor[COM_PAGE_MODE];
                    // Only stored values within the enum's index range count: with N members, 0 to
                    // N-1. Anything else falls through to the defaults below.
                    if (iValue >= 0 && iValue < Enum.GetValues(typeof(AvailableComPageModez)).Length)
                    {
                        // A stored COM2 without a page customizer is rewritten as
                        // COM2_WithClassicComPage, both in storage and in the result.
                        if(APEnvironment.ComPageCustomizerOrNull == null && iValue==((int)AvailableComPageModez.COM2))
                        {
                            ComPageMode = AvailableComPageModez.COM2_WithClassicComPage;
                            return AvailableComPageModez.COM2_WithClassicComPage;
                        }

                        else
                            return (AvailableComPageModez)iValue;
                    }
                }


                object oValue = null;
                // An OEM true forces Classic without storing it; an OEM false or a non-bool value
                // moves on to the next rule.
                if (OptionsHelper.IsOemValueAvailable("DeviceEditor", "UseClassicComPage", out oValue))
                {
                    if (oValue is bool)
                    {
                        if ((bool)oValue)
                        {
                            return AvailableComPageModez.Classic;
                        }
                    }
                }

                // Use Customized Com Page
                if (APEnvironment.ComPageCustomizerOrNull != null && !string.IsNullOrEmpty(APEnvironment.ComPageCustomizerOrNull.ComPageName))
                {
                    // A named customizer supplies the default mode. It is persisted, so later
                    // reads take the stored-value path, and the first run is flagged.
                    _bIsFirstTime = true;
                    ComPageMode = APEnvironment.ComPageCustomizerOrNull.DefaultMode;
                    return APEnvironment.ComPageCustomizerOrNull.DefaultMode;
                }

                else if (UseClassicComPage)
                {

                    return AvailableComPageModez.Classic;
                }

                // Final default. Reaching it with neither a stored nor an OEM classic value means
                // UseClassicComPage has already flagged the first run.
                return AvailableComPageModez.COM2_WithClassicComPage;
            }
            set
            {
                // Choosing Classic also stores UseClassicComPage as true. Other modes leave that
                // flag as it was, so it can still be true after switching away.
                OptionKeyDeviceEditor[COM_PAGE_MODE] = (int)value;
                if(value==AvailableComPageModez.Classic)
                    UseClassicComPage = true;
            }
        }

        public static bool ShowAllSyncFiles
        {
            get
            {
                // Off unless a bool true is stored.
                return OptionKeyDeviceEditor.HasValue(SHOW_ALL_SYNC_FILES, typeof(bool)) && (bool)OptionKeyDeviceEditor[SHOW_ALL_SYNC_FILES];
            }
            set
            {
                OptionKeyDeviceEditor[SHOW_ALL_SYNC_FILES] = value;
            }
        }

        public static bool ShowAccessRightsPage
        {
            get
            {
                // On unless a bool false is stored.
                return !OptionKeyDeviceEditor.HasValue(SHOW_ACCESS_RIGHTS_PAGE, typeof(bool)) || (bool)OptionKeyDeviceEditor[SHOW_ACCESS_RIGHTS_PAGE];
            }
            set
            {
                OptionKeyDeviceEditor[SHOW_ACCESS_RIGHTS_PAGE] = value;
            }
        }

        /// <summary>
        /// Device editor settings use their own sub key, separate from SUB_KEY.
        /// </summary>
        private static IOptionKey OptionKeyDeviceEditor
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Common).CreateSubKey(SUB_KEY_DEVICE_EDITOR);
            }
        }

        private static bool IsOemValueAvailable(string stSection, string stKey, out object value)
        {
            value = null;
            // Returns true only when the OEM section holds the key with a non-null value; whenever
            // false is returned, value is null.
            if (APEnvironment.Engine.OEMCustomization.HasValue(stSection, stKey))
            {
                value = APEnvironment.Engine.OEMCustomization.GetValue(stSection, stKey);
                return value != null;
            }

            return false;
        }
    }
} // namespace
