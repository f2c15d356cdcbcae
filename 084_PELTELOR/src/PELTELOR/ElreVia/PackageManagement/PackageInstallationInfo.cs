/*
 * Holds the details of one installed package. The constructor receives every value, and the
 * read-only properties return them unchanged. Nothing is validated or defaulted, so any null
 * argument comes back as null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PackageManagement
{
    class PackageInstallationInfo : IPackageInstallationInfo4
    {
        private Guid _id;
        private Version _version;
        private ILocalizedString _lstName;
        private ILocalizedString _lstVendor;
        private ILocalizedString _lstCopyright;
        private ILocalizedString _lstDescription;
        private System.Drawing.Icon _icon;
        private Version _requiredInstallerVersion;
        private DateTime _dtTimestamp;
        private string _url;
        private IStoreInfo _storeInfo;
        private bool _storePackage;
        private IUpdateInfo _updateInfo;
        private IList<IPluginInfo> _pluginInfos;
        private IList<ILibraryInfo> _libraryInfos;
        private bool _bHideInUI;
        private string _stBuild;

        /// <summary>
        /// Arguments are stored as given. Both lists are kept by reference, so later changes the
        /// caller makes to them show through PluginInfos and LibraryInfos.
        /// </summary>
        internal PackageInstallationInfo(
            Guid id, Version version, ILocalizedString lstName, ILocalizedString lstVendor, ILocalizedString lstCopyright,
            ILocalizedString lstDescription, Icon icon, Version requiredInstallerVersion,
            DateTime dtTimestamp, string url, IStoreInfo storeInfo, bool storePackage, IUpdateInfo updateInfo,IList<IPluginInfo> pluginInfos, IList<ILibraryInfo> libraryInfos, bool bHideInUI, string stBuild)
        {
            _id = id;
            _version = version;
            _lstName = lstName;
            _lstVendor = lstVendor;
            _lstCopyright = lstCopyright;
            _lstDescription = lstDescription;
            _icon = icon;
            _requiredInstallerVersion = requiredInstallerVersion;
            _dtTimestamp = dtTimestamp;
            _url = url;
            _storeInfo = storeInfo;
            _storePackage = storePackage;
            _updateInfo = updateInfo;
            _pluginInfos = pluginInfos;
            _libraryInfos = libraryInfos;
            _bHideInUI = bHideInUI;
            _stBuild = stBuild;
        }

        public Guid Id
        {
            get
            {
                return _id;
            }
        }
        public Version Version
        {
            get 
            {
                return _version;
            }
        }
        public ILocalizedString Name
        {
            get
            {
                return _lstName;
            }
        }
        public ILocalizedString Vendor
        {
            get
            {
                return _lstVendor;
            }
        }
        public ILocalizedString Copyright
        {
            get
            {
                return _lstCopyright;
            }
        }
        public ILocalizedString Description
        {
            get
            {
                return _lstDescription;
            }
        }
        public System.Drawing.Icon Icon
        {
            get
            {
                return _icon;
            }
        }
        public Version RequiredInstallerVersion
        {
            get
            {
                return _requiredInstallerVersion;
            }
        }
        public DateTime Timestamp
        {
            get
            {
                return _dtTimestamp;
            }
        }
        public string URL
        {
            get
            {
                return _url;
            }
        }
        public IStoreInfo StoreInfo
        {
            get
            {
                return _storeInfo;
            }
        }
        /// <summary>
        /// Kept separately from StoreInfo; nothing here ties this flag to whether StoreInfo is
        /// null.
        /// </summary>
        public bool StorePackage
        {
            get
            {
                return _storePackage;
            }
        }
        public IUpdateInfo UpdateInfo
        {
            get 
            {
                return _updateInfo;
            }
        }

        public IList<IPluginInfo> PluginInfos
        {
            get
            {
                return _pluginInfos;
            }
        }

        public IList<ILibraryInfo> LibraryInfos
        {
            get
            {
                return _libraryInfos;
            }
        }

        public bool HideInUI
        {
            get
            {
                return _bHideInUI;
            }
        }

        /// <summary>
        /// Combines the neutral name with the version: name "Tools" and version 1.2 give "Tools
        /// (1.2)". A null Name throws NullReferenceException, while a null Version prints as "Tools
        /// ()".
        /// </summary>
        public override string ToString()
        {
            return Name.NeutralString + " (" + Version + ")";
        }

        /// <summary>
        /// Returned exactly as passed; no empty-string substitution happens here, so a null build
        /// stays null.
        /// </summary>
        public string Build
        {
            get
            {
                return _stBuild;
            }

        }
    }
}
