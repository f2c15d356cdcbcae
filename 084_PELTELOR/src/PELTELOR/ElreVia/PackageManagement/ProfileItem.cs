#region Using directives

using System;
using System.ComponentModel;

using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Xml;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;
using vbAccelerator.Components.Shell;
using System.Collections.Generic;
using System.IO;

#endregion

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents a profile item.
	/// </summary>
	[Serializable]
	internal class ProfileItem : AbstractFileBasedItem, IProfileItem2, IItemRequiresEnvironmentPrerequisites2, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileItem"/> class that is initialized from an XML element.
		/// </summary>
		/// <param name="element">The initialization XML element.</param>
		/// <param name="package">The package this item belongs to.</param>
		internal ProfileItem(XmlElement element, Package package)
			: base(element, package)
		{
			// Both shortcut flags default to false when their elements are absent.
			CreateDesktopLink = XmlHelper.GetOptionalBoolElement(element, "CreateDesktopLink", false);
			CreateStartMenuLink = XmlHelper.GetOptionalBoolElement(element, "CreateStartMenuLink", false);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileItem"/> class with default values.
		/// </summary>
		internal ProfileItem()
		{
		}

		/// <summary>
		/// Checks whether an XML element contains at most the expected child elements and has no attributes.
		/// </summary>
		/// <param name="element">The element to be checked.</param>
		protected override void CheckAllowedElements(XmlElement element)
		{
			// The shortcut flags are the only children allowed beyond those of the other file
			// based items.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new [] { "Path", "CreateDesktopLink", "CreateStartMenuLink", "Annotation" });
		}

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.Profile; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Profile"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("ProfileItem"); }
		}

		/// <summary>
		/// Returns a string that describes the kind of this item.
		/// </summary>
		/// <returns>The kind of this item.</returns>
		public override string GetKindText()
		{
			return Properties.Resources.ProfileItem;
		}

		#region IItemRequiresEnvironmentPrerequisites implementation

		/// <summary>
		/// This returns the failure instead of throwing it, so the caller can gather several
		/// failures; null means the profile can be installed.
		/// </summary>
		public Exception AssertEnvironmentPrerequisites(IPackageInstallationContext context)
		{
			#region Precondition checks

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			#endregion

			// The profile can be installed if all PlugIn versions the profile references are installed or (some of) them 
			// will be installed by the same package.

            // This cache prevents repositories to be accessed over the local network often during installation consistency
            // checks.
			Dictionary<string, PlugInInformation> cache = new Dictionary<string, PlugInInformation>();

            // The file is loaded and the profile's entries are checked on every call; only plug-in
            // information from package files is cached.
            Profile profile = Profile.FromFile(Path.ExtractedLocalPath);
            List<string> missingPlugIns = new List<string>();

            foreach (Guid plugInGuid in profile.GetEntries())
            {
                VersionConstraint versionConstraint = profile.GetVersionConstraint(plugInGuid);

                // We assume "true" if the version constraint is null because we cannot distinguish between "no constraint"
                // and "exactly 0 versions match".
                if (versionConstraint != null && IsInstalled(plugInGuid, versionConstraint) == false &&
                    WillBeInstalled(plugInGuid, versionConstraint, context, cache) == false)
                {
                    // The GUID in braces is the fallback label; it is replaced by the title of the
                    // last cached version that has information.
                    string stSuggestedVersion = plugInGuid.ToString("B");
                    IEnumerable<Version> plugInVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
                    foreach (Version version in plugInVersions ?? new Version[0])
                    {
                        try
                        {
                            PlugInName plugInName = new PlugInName(plugInGuid, version);
                            PlugInInformation plugInInformation = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
                            if (plugInInformation != null)
                            {
                                stSuggestedVersion = plugInInformation.Title;
                            }

                        }
                        catch { }
                    }
                    // Example: "My PlugIn (<constraint>)", one line per missing plug-in in the
                    // exception message.
                    stSuggestedVersion = String.Format("{0} ({1})", stSuggestedVersion, versionConstraint);
                    missingPlugIns.Add(stSuggestedVersion);
                }
            }

            if (missingPlugIns.Count > 0)
            {
                ProfileCannotBeInstalledException exception = new ProfileCannotBeInstalledException(System.IO.Path.GetFileNameWithoutExtension(Path.ExtractedLocalPath), missingPlugIns.ToArray());
                return exception;
            }

			return null;
		}

        /// <summary>
        /// This overload has no context to check against, so it never reports a missing
        /// prerequisite.
        /// </summary>
        public Exception AssertEnvironmentPrerequisites()
        {
            return null;
        }

        private bool IsInstalled(Guid plugInGuid, VersionConstraint versionConstraint)
        {
            #region Precondition checks

            Debug.Assert(versionConstraint != null);

            #endregion

            // Null means the plug-in is unknown in the cache and counts as not installed.
            IEnumerable<Version> availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
            if (availableVersions == null)
            {
                return false;
            }

            if (versionConstraint.FindVersionFast(availableVersions) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only components selected for this installation count; plug-in items in unselected
        /// components are ignored.
        /// </summary>
        private bool WillBeInstalled(Guid plugInGuid, VersionConstraint versionConstraint, IPackageInstallationContext context, Dictionary<string, PlugInInformation> cache)
        {
            #region Precondition checks

            Debug.Assert(versionConstraint != null);
            Debug.Assert(context != null);

            #endregion

            foreach (int componentId in context.GetSelectedComponents())
            {
                IComponent component = context.Package.FindComponent(componentId);
                if (component != null)
                {
                    foreach (IItem item in component.Items)
                    {
                        IPlugInItem plugInItem = item as IPlugInItem;
                        if (plugInItem != null)
                        {
                            string plugInPath = plugInItem.Path.ExtractedLocalPath;
                            PlugInInformation plugInInformation;
                            // Null results are cached too, so a plug-in file that yields no
                            // information is not read again during this check.
                            if (cache.TryGetValue(plugInPath, out plugInInformation) == false)
                            {
                                plugInInformation = ComponentManager.Singleton.GetPlugInInformation(plugInPath);
                                cache[plugInPath] = plugInInformation;
                            }

                            if (plugInInformation != null && plugInInformation.Name.Guid == plugInGuid)
                            {
                                // A packaged plug-in file offers exactly one version, so the
                                // constraint is tested against a single element array.
                                Version[] availableVersions = new [] { plugInInformation.Name.Version };
                                if (versionConstraint.FindVersionFast(availableVersions) != null)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion

		/// <summary>
		/// Visually enhances an item's <see cref="PropertyDescriptorCollection"/> with the custom properties/attributes of
		/// <see cref="ProfileItem"/>s.
		/// </summary>
		/// <param name="attributes">An array of attributes to use as a filter.</param>
		/// <returns>The item's properties.</returns>
		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, attributes, true);
			PropertyDescriptorCollection newProps = new PropertyDescriptorCollection(new PropertyDescriptor[0]);

			foreach (PropertyDescriptor prop in props)
			{
				string stDescription = string.Empty;
				if (prop.Name == "Path")
				{
					stDescription = PropertyGridStrings.PropertyGridProfileItemDescriptionAttributePath;
				}

				newProps.Add(new CustomPropertyDescriptor(prop, stDescription));
			}

			return newProps;
		}

		#region IHasAssociatedOnlineHelpTopic implementation

		/// <summary>
		/// Gets the keyword associated with this object.
		/// </summary>
		/// <returns>A string giving the keyword; or <c>null</c> if you do not want to specify a keyword.</returns>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// Gets the URL of the HTML help topic appropriate for the current instance.
		/// </summary>
		/// <returns>A string giving the URL; or <c>null</c> if you do not want to specify a URL.</returns>
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_Profile.htm";
		}

		#endregion

        #region IItem Members

        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridProfileItemDisplayNameCreateStartMenuLink")]
        [LocalizedDescription("PropertyGridProfileItemDescriptionCreateStartMenuLink")]
        public bool CreateStartMenuLink { get; set; }

        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridProfileItemDisplayNameCreateDesktopLink")]
        [LocalizedDescription("PropertyGridProfileItemDescriptionCreateDesktopLink")]
        public bool CreateDesktopLink { get; set; }

		public override string GetDataId(IPackageInstallationContext context)
		{
			// The profile name is the file name without extension, so two profile files with the
			// same base name in different folders map to the same installed profile.
			return System.IO.Path.GetFileNameWithoutExtension(Path.ExtractedLocalPath);
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateProfileChecksum(Profile.FromFile(Path.ExtractedLocalPath));
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			// Any failure, including a profile that is not installed yet, gives a null target
			// checksum rather than an exception.
			try
			{
				string stProfileName = System.IO.Path.GetFileNameWithoutExtension(Path.ExtractedLocalPath);
				return Common.CalculateProfileChecksum(ComponentManager.Singleton.ProfileList.GetProfile(stProfileName));
			}
			catch
			{
				return null;
			}
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// The profile is imported before any shortcuts are made, and shortcut failures are not
			// caught here, so an exception there leaves the profile imported.
			ComponentManager.Singleton.ProfileList.ImportProfile(Path.ExtractedLocalPath);

            if (CreateDesktopLink || CreateStartMenuLink)
            {
                string stIDEExecutable;
                string stStartMenuFolder;
                string stIconFile;
                int? nIconIndex;
                if (GetSetupInfo(out stIDEExecutable, out stStartMenuFolder, out stIconFile, out nIconIndex))
                {
                    if (stIDEExecutable != null)
                    {
                        // The shortcut and --profile argument use the archive path's base name,
                        // while DeleteTarget builds the link name from the extracted path. Both
                        // must give the same name for the shortcuts to be removed.
                        string stArchivePath = System.IO.Path.GetFileNameWithoutExtension(Path.ArchivePath);
                        string stLinkFile = string.Format("{0}.lnk", stArchivePath);

                        string stTargetPath = System.IO.Path.Combine(ComponentManager.Singleton.CommonFolder, stIDEExecutable);

                        using (ShellLink link = new ShellLink())
                        {
                            link.Target = stTargetPath;
                            link.Arguments = String.Format(@"--profile=""{0}""", stArchivePath);
                            link.WorkingDirectory = System.IO.Path.GetDirectoryName(stTargetPath);
                            link.DisplayMode = ShellLink.LinkDisplayMode.edmNormal;

                            // Icon file given.
                            if (stIconFile != null)
                            {
                                string stFullIconFile = System.IO.Path.Combine(ComponentManager.Singleton.CommonFolder, stIconFile);
                                // A missing icon file is skipped, and the shortcut keeps its
                                // default icon.
                                if (AuthFile.Exists(stFullIconFile))
                                {
                                    link.IconPath = stFullIconFile;

                                    // Optional: Explicit icon index given.
                                    if (nIconIndex.HasValue)
                                    {
                                        link.IconIndex = nIconIndex.Value;
                                    }
                                }
                            }

                            if (CreateDesktopLink)
                            {
                                string stDesktopFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), stLinkFile);
                                link.Save(stDesktopFile);
                            }

                            // Without a StartMenuFolder in the setup info, no start menu shortcut
                            // is created even when requested.
                            if (CreateStartMenuLink && stStartMenuFolder != null)
                            {
                                string stStartMenuFile = System.IO.Path.Combine(stStartMenuFolder, stLinkFile);
                                link.Save(stStartMenuFile);
                            }
                        }
                    }
                }
            }

            // A restart is always requested, whether or not shortcuts were created.
            bNeedRestart = true;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string stProfileName = System.IO.Path.GetFileNameWithoutExtension(Path.ExtractedLocalPath);
			ComponentManager.Singleton.ProfileList.DeleteProfile(stProfileName);

            // Delete shortcuts.
            string stIDEExecutable;
            string stStartMenuFolder;
            string stIconFile;
            int? nIconIndex;
            // Shortcuts are removed whether or not they were created; delete failures are
            // swallowed so profile removal still succeeds.
            if (GetSetupInfo(out stIDEExecutable, out stStartMenuFolder, out stIconFile, out nIconIndex))
            {
                string stLinkFile = string.Format("{0}.lnk", stProfileName);

                if (stStartMenuFolder != null)
                {
                    string stStartMenuFile = System.IO.Path.Combine(stStartMenuFolder, stLinkFile);
                    try { DirectoryOperation.DeleteFileSync(stStartMenuFile); }
                    catch { /* Cannot (and will not) do more here. */ }
                }

                string stDesktopFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), stLinkFile);
                try { DirectoryOperation.DeleteFileSync(stDesktopFile); }
	            catch { /* Cannot (and will not) do more here. */ }
            }

			bNeedRestart = true;
		}

        /// <summary>
        /// This returns false and sets every output to null when SetupInfo.xml is missing or cannot
        /// be read or parsed. On true, each output is still null when its element is absent, and
        /// the icon index is null when it is not an integer.
        /// </summary>
        private bool GetSetupInfo(out string ideExecutable, out string startMenuFolder, out string iconFile, out int? iconIndex)
        {
            try
            {
                // Setup information is part of the installation information file.
                string stInstallationInformationFile = System.IO.Path.Combine(ComponentManager.Singleton.CommonFolder, "SetupInfo.xml");
                if (!AuthFile.Exists(stInstallationInformationFile))
                {
                    ideExecutable = null;
                    startMenuFolder = null;
                    iconFile = null;
                    iconIndex = null;
                    return false;
                }
                
                // Read setup information from XML file.
                XmlDocument doc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched.
                doc.XmlResolver = null;
                using (AuthFileStream stm = AuthFile.OpenRead(stInstallationInformationFile))
                {
                    doc.Load(stm);
                }

                // IDE executable.
                if (doc.DocumentElement["IDEExecutable"] != null)
                {
                    ideExecutable = doc.DocumentElement["IDEExecutable"].InnerText;
                }
                else
                {
                    ideExecutable = null;
                }

                // Start menu program group.
                if (doc.DocumentElement["StartMenuFolder"] != null)
                {
                    startMenuFolder = doc.DocumentElement["StartMenuFolder"].InnerText;
                }
                else
                {
                    startMenuFolder = null;
                }

                // Icon file.
                if (doc.DocumentElement["IconFile"] != null)
                {
                    iconFile = doc.DocumentElement["IconFile"].InnerText;
                }
                else
                {
                    iconFile = null;
                }

                // Icon index.
                if (doc.DocumentElement["IconIndex"] != null)
                {
                    int value;
                    if (int.TryParse(doc.DocumentElement["IconIndex"].InnerText, out value))
                    {
                        iconIndex = value;
                    }
                    else
                    {
                        iconIndex = null;
                    }
                }
                else
                {
                    iconIndex = null;
                }

                return true;
            }
            catch
            {
                ideExecutable = null;
                startMenuFolder = null;
                iconFile = null;
                iconIndex = null;
                return false;
            }
        }


		/// <summary>
		/// The <see cref="ProfileItem"/> requires elevation.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			return true;
		}
		
		///	<summary>
		///	The <see cref="ProfileItem"/> usually is not checked for option protection.
		/// </summary>
		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return false;
		}
        #endregion
    }

	/// <summary>
	/// Represents an exception which is thrown if it turned out that a profile cannot be installed because
	/// not all referenced PlugIn versions are installed and will not be installed by the same package.
	/// </summary>
	[Serializable]
	internal class ProfileCannotBeInstalledException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileCannotBeInstalledException"/> class.
		/// </summary>
		/// <param name="profile">The name of the profile.</param>
		/// <param name="missingPlugIns">The PlugIns that caused the exception.</param>
		internal ProfileCannotBeInstalledException(string profile, string[] missingPlugIns)
		{
			#region Precondition checks

			if (profile == null)
			{
				throw new ArgumentNullException("profile");
			}

			if (missingPlugIns == null)
			{
				throw new ArgumentNullException("missingPlugIns");
			}

			#endregion

			_profile = profile;
			_missingPlugIns = missingPlugIns;
		}

		/// <summary>
		/// Gets the message associated with the exception.
		/// </summary>
		public override string Message
		{
			get
			{
				// Missing plug-ins are listed one per line in the message.
				string stMissingPlugIns = string.Join("\r\n", _missingPlugIns);
				return string.Format(Properties.Resources.ProfileCannotBeInstalledException2, _profile, stMissingPlugIns);
			}
		}

		string _profile;
		string[] _missingPlugIns;
	}
}
