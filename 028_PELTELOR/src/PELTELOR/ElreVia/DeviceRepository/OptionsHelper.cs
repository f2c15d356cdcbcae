/*
 * Reads and writes device repository preferences in the option storage, all under one sub key. The
 * selected vendor, the dialog window location and size, and the download server list use the
 * UserNoUser root. The download defaults and the repository list use the NoUser root. Points and
 * sizes are stored as invariant strings, and repositories as a list of three-item lists.
 * DeviceRepositoryExportableOption names the same sub key under the NoUser root for option export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    internal static class OptionsHelper
    {
        #region Private
        private static readonly String
            SELECTED_VENDOR   
               = "SelectedVendor",
            DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION = "DeviceRepositoryDialogWindowLocation",
            DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE = "DeviceRepositoryDialogWindowSize";

        /// <summary>
        /// Resolved again on every property access; the key is never cached.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage
                    .GetRootKey(OptionRoot.UserNoUser)
                    .CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Convert Point and Size to and from culture-invariant strings, so the stored text reads
        /// the same under any UI culture.
        /// </summary>
        private static readonly TypeConverter
            POINT_CONVERTER = TypeDescriptor.GetConverter(typeof(Point)),
            SIZE_CONVERTER = TypeDescriptor.GetConverter(typeof(Size));
        #endregion

        #region Internal
        /// <summary>
        /// Internal so that the exportable option can name the same key path.
        /// </summary>
        internal static readonly String
            SUB_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";
        #endregion


      

        internal static String SelectedVendor
        {
            get
            {
                // Because of the type check, a stored value of another type reads as null instead
                // of failing on the cast.
                if (OptionKey.HasValue(SELECTED_VENDOR, typeof(string)))
                    return (string)OptionKey[SELECTED_VENDOR];
                return null;
            }
            set { OptionKey[SELECTED_VENDOR] = value;  }
        }

        internal static Point DeviceRepositoryDialogWindowLocation
        {
            get
            {
                // Returns Point.Empty, that is (0, 0), when no string is stored.
                if (OptionKey.HasValue(DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION, typeof(string)))
                    return (Point)POINT_CONVERTER.ConvertFromInvariantString(
                        (string)OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION]);
                return Point.Empty;
            }
            set
            {
                OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION]
                    = POINT_CONVERTER.ConvertToInvariantString(value);
            }
        }

        internal static Size DeviceRepositoryDialogWindowSize
        {
            get
            {
                if (OptionKey.HasValue(DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE, typeof(string)))
                    return (Size)SIZE_CONVERTER.ConvertFromInvariantString(
                        (string)OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE]);
                // Default dialog size of 640 by 480 when none is stored.
                return new Size(640, 480);
            }
            set
            {
                OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE]
                    = SIZE_CONVERTER.ConvertToInvariantString(value);
            }
        }


        #region DeviceDownload

        private static readonly String
            DEVICE_DOWNLOAD_NOT_SUPPORTED     = "DeviceDownloadNotSupported",
            DEVICE_DOWNLOAD_DEFAULT_SERVER   = "DeviceDownloadDefaultServer",
            DEVICE_DOWNLOAD_SERVERS          = "DeviceDownloadServers";

        /// <summary>
        /// True only when a Boolean value is present and set; a missing or non-Boolean value reads
        /// as false.
        /// </summary>
        public static Boolean DeviceDownloadNotSupported
        {
            get
            {
                return MachineOptionKey.HasValue(DEVICE_DOWNLOAD_NOT_SUPPORTED, typeof(Boolean)) &&
                    (Boolean)MachineOptionKey[DEVICE_DOWNLOAD_NOT_SUPPORTED];
            }
        }

        public static String DeviceDownloadDefaultServer
        {
            get 
            {
                // A stored string replaces the built-in default server address.
                if (MachineOptionKey.HasValue(DEVICE_DOWNLOAD_DEFAULT_SERVER, typeof(string)))
                    return (string)MachineOptionKey[DEVICE_DOWNLOAD_DEFAULT_SERVER];
                return "https://devicestore.example/DeviceDownloads/";
            }
        }

        /// <summary>
        /// The list is read from the OptionKey root, while the default server comes from the NoUser
        /// root. With no stored list, a new list holding just the default server is returned, or an
        /// empty list if that default is blank. This fallback is not written back.
        /// </summary>
        public static ArrayList DevicesDownloadServers
        {
            get
            {
                if (OptionKey.HasValue(DEVICE_DOWNLOAD_SERVERS, typeof(ArrayList)))
                    return (ArrayList)OptionKey[DEVICE_DOWNLOAD_SERVERS];
                ArrayList servers = new ArrayList();
                String defaultServer = DeviceDownloadDefaultServer;
                if (!string.IsNullOrWhiteSpace(defaultServer))
                    servers.Add(defaultServer);
                return servers;
            }
            set
            {
                OptionKey[DEVICE_DOWNLOAD_SERVERS] = value;
            }

        }
        #endregion
        #region Repositories
        private static readonly String REPOSITORIES = "DeviceRepositories";

        public static LList<IRepositorySource> Repositories
        {
            get
            {
                // Each stored entry is a three-item list of name, location URL and internal flag
                // as text, in the order the setter writes them.
                if (OptionKeyRoot.HasValue(REPOSITORIES, typeof(ArrayList)))
                {
                    ArrayList repositories = (ArrayList)OptionKeyRoot[REPOSITORIES];
               
                    LList<IRepositorySource> ret = new LList<IRepositorySource>();
                    foreach (ArrayList repository in repositories)
                    {
                        // Entries that do not have exactly three items are dropped without notice.
                        if (repository.Count == 3)
                        {
                            Boolean internalValue;
                            // An unparsable flag leaves internalValue false, because TryParse sets
                            // its out value to false on failure.
                            Boolean.TryParse(repository[2].ToString(), out internalValue);
                            RepositorySource repositorySource = new RepositorySource(
                                repository[0].ToString(),
                                repository[1].ToString(),
                                internalValue);
                            ret.Add(repositorySource);
                        }
                    }
                    return ret;
                }
                return new LList<IRepositorySource>();
            }
            set
            {
                    ArrayList ret = new ArrayList();
                    // The foreach casts each item to RepositorySource, so every element must be
                    // that class or an InvalidCastException is thrown.
                    foreach (RepositorySource repositorySource in value)
                    {
                        ArrayList sourceValues = new ArrayList();
                        sourceValues.Add(repositorySource.RepositoryName);
                        sourceValues.Add(repositorySource.LocationUrl);
                        // Stored as text such as "True", which the getter reads back with
                        // Boolean.TryParse.
                        sourceValues.Add(repositorySource.Internal.ToString());
                        ret.Add(sourceValues);
                    }
               
                    OptionKeyRoot[REPOSITORIES] = ret; 
            }
        }

        private static IOptionKey OptionKeyRoot
        {
            get 
            {
                return APEnvironment.OptionStorage
                .GetRootKey(OptionRoot.NoUser)
                .CreateSubKey(SUB_KEY);
            }
        }


        /// <summary>
        /// Same root and sub key as OptionKeyRoot.
        /// </summary>
        private static IOptionKey MachineOptionKey
        {
            get
            {
                return APEnvironment.OptionStorage
                    .GetRootKey(OptionRoot.NoUser)
                    .CreateSubKey(SUB_KEY);
            }
        }

        #endregion

    }

    #region ExportableOption

    /// <summary>
    /// Registers the sub key under the NoUser root as one exportable option, with its display name
    /// taken from resources.
    /// </summary>
    [TypeGuid("{6D55BBDB-9CBB-43A4-AFBB-9A5023230488}")]
    public class DeviceRepositoryExportableOption : IExportableOption
    {
        static readonly String[] PATH = { OptionsHelper.SUB_KEY };

        public string Name
        {
            get {
                return Strings.ExportableOption_Name;
            }
        }

        public IEnumerable<string> Path
        {
            get
            {
                return PATH;
            }
        }

        public OptionRoot Root
        {
            get
            {
                return OptionRoot.NoUser;
            }
        }
    }
    #endregion
}
