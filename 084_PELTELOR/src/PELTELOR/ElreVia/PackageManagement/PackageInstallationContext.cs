/*
 * Holds the state of one package install or uninstall run: the package, which components and
 * target profiles are selected, target directories, result flags, a queue of deferred finalization
 * steps and the events through which progress and log entries reach the caller. Component
 * selection is kept consistent by recursive select/deselect rules, and every change is checked
 * against the components' required-component lists. Profile filtering and elevation checks both
 * walk the selected components' items and dependencies. During those walks the context temporarily
 * sets CurrentTargetProfile and CurrentCallDataValue, so item callbacks can read them, and
 * restores them afterwards. Installation code reports progress through the Report methods and
 * drains the finalization queue at the end.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// The installation constructor derives its selection from the package defaults. The uninstall
    /// constructor instead restores a selection, directories, timestamp, key and log that were
    /// stored earlier. Both constructors reject a null package, so _package is never null
    /// afterwards.
    /// </summary>
    internal class PackageInstallationContext : IPackageInstallationContext7
	{
		#region Generic context data

		private IPackage _package;

		// Set to string.Empty when not in profile-dependent mode.
		private string _stCurrentTargetProfile;

        /// <summary>
        /// Set only around per-call elevation queries in RequiresElevationOuter and restored
        /// afterwards; items read it through CurrentCallDataValue.
        /// </summary>
        private string _stCurrentCallDataValue;

		// For package hotfixes:
		// Set directly in the actual installation logic.
		// If null, it is computed before returning.
		private string _stInstallationKey;

		// For package hotfixes:
		// Fill package.opm file with it before actual installation.
		private string _stInstallationLog;


        #region Results data (flag-type, can be set during installation)
		
		/// <summary>
		/// Both result flags only ever go from false to true through the Flag methods; nothing in
		/// this class clears them.
		/// </summary>
		private bool _bNeedRestart;
        private bool _bNeedOptionProtection;

        #endregion

		#endregion


		#region Installation parameters

		private bool _bHideInUI;
		private InstallationMode _mode;

		#endregion


		#region Selected components and target installation directories

		/// <summary>
		/// These two dictionaries serve as sets: only the keys matter, and every stored value is
		/// null.
		/// </summary>
		private Dictionary<int, object> _selectedComponentIds = new Dictionary<int, object>();
		private Dictionary<string, object> _selectedTargetProfiles = new Dictionary<string, object>();
		/// <summary>
		/// Maps target directory ids to unexpanded values; environment variables are expanded only
		/// on read, in GetTargetDirectory.
		/// </summary>
		private Dictionary<int, string> _targetDirectories = new Dictionary<int, string>();
		/// <summary>
		/// Captured when the context is created; the uninstall constructor overwrites it with the
		/// stored installation timestamp.
		/// </summary>
		private readonly DateTime _dtTimestamp = DateTime.Now;

		#endregion


		#region Finalization queue

		/// <summary>
		/// Stores the item's display text rather than the item itself, so later progress and error
		/// reports need only the name.
		/// </summary>
		private class FinalizationQueueItem
		{
			internal readonly string Name;
			internal readonly FinalizationDelegate Delegate;
			internal readonly object Data;

			internal FinalizationQueueItem(string stName, FinalizationDelegate dlgt, object data)
			{
				Name = stName;
				Delegate = dlgt;
				Data = data;
			}
		}
		/// <summary>
		/// Processed first-in, first-out by DequeueAllFinalizations.
		/// </summary>
		private Queue<FinalizationQueueItem> _finalizationQueue = new Queue<FinalizationQueueItem>();

        #endregion


        #region User logging

        private string _stUserLogFile;

        #endregion

		#region Constructor

		// Create new context for installation
		internal PackageInstallationContext(IPackage package, InstallationMode mode, bool bHideInUI, string stPackagePath = null)
		{
			// The package is checked first because SelectTypical and SetDefaultTargetDirectories
			// below both dereference it.
			if (package == null)
			{
				throw new ArgumentNullException("package");
			}

			_package = package;
            _mode = mode;
			_bHideInUI = bHideInUI;

			// A null or empty path makes ComputeHash return string.Empty, so PackageHash ends up
			// empty and PackagePath keeps the null or empty value.
			if (string.IsNullOrEmpty(stPackagePath))
			{
                PackageHash = ComputeHash(stPackagePath);
                PackagePath = stPackagePath;
            }
			else 
			{
				if (DirectoryOperation.IsDirectory(stPackagePath))
				{
                    PackageHash = ComputeHash(stPackagePath);
                    PackagePath = stPackagePath;
				}
				else
				{
                    // For a file path, the hash covers the file's content and PackagePath becomes
                    // its containing directory. Example: "C:\pkgs\a.package" gives PackagePath
                    // "C:\pkgs".
                    PackageHash = ComputeHash(stPackagePath);
                    PackagePath = Path.GetDirectoryName(stPackagePath);
				}
			}

			// This order matters: typical selection is derived from each component's
			// SelectedByDefault, and every declared target directory starts at its default value.
			SelectTypical();
            SetDefaultTargetDirectories();

            CachesToRebuild = null;
        }


        // Create new context for uninstall
        internal PackageInstallationContext(IPackage package, bool bHideInUI, int[] selectedComponentIds, string[] selectedTargetProfiles, IDictionary<int, string> targetDirectories, DateTime dtTimestamp, string stInstallationKey, string stInstallationLog, string stPackagePath = null)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (selectedComponentIds == null)
            {
                throw new ArgumentNullException("selectedComponentIds");
            }

            if (selectedTargetProfiles == null)
            {
                throw new ArgumentNullException("selectedTargetProfiles");
            }

            if (targetDirectories == null)
            {
                throw new ArgumentNullException("targetDirectories");
            }

            if (stInstallationKey == null)
            {
                throw new ArgumentNullException("stInstallationKey");
            }

            if (stInstallationLog == null)
            {
                throw new ArgumentNullException("stInstallationLog");
            }

            // _mode is not assigned here, so an uninstall context reports the enum's default
            // InstallationMode.
            _package = package;
            _bHideInUI = bHideInUI;
            _dtTimestamp = dtTimestamp;
            _stInstallationKey = stInstallationKey;
            _stInstallationLog = stInstallationLog;


			if (string.IsNullOrEmpty(stPackagePath))
			{
				PackagePath = PackagePath = stPackagePath;
			}
			else 
			{
				if (DirectoryOperation.IsDirectory(stPackagePath))
				{
					PackagePath = PackagePath = stPackagePath;
				}
				else
				{
					PackagePath = PackagePath = Path.GetDirectoryName(stPackagePath);
				}
			}

            // The hash is not recomputed from the path. It is read from the package database,
            // using the installation key stored for this package id and version.
            using (AbstractPackageDatabase db = new EffectivePackageDatabase())
            {
                string stInstInPkgKey = db.GetInstallationKey(_package.Id, _package.Version);
                PackageHash = db.GetHash(stInstInPkgKey);
            }


            // Select components
            foreach (int nComponentId in selectedComponentIds)
            {
                // Restored ids are taken as given. They are not expanded to child or required
                // components and are not checked against the package.
                _selectedComponentIds[nComponentId] = null;
            }

            // Select target profiles
            foreach (string stProfile in selectedTargetProfiles)
            {
                _selectedTargetProfiles[stProfile] = null;
            }

            // Set reasonable default target directories (important if value are not set explicitly below)
            SetDefaultTargetDirectories();

            // Set target directories explicitly
            foreach (KeyValuePair<int, string> kvp in targetDirectories)
            {
                // Ids missing from targetDirectories keep the defaults set just above, and ids the
                // package does not define are added as extra entries.
                _targetDirectories[kvp.Key] = kvp.Value;
            }

            CachesToRebuild = null;
        }

		#endregion


		#region Helpers

		/// <summary>
		/// Produces the upper-case hex SHA-1 of the file's contents, two hex digits per byte, so 20
		/// hash bytes become a 40-character string. Any exception makes it return the localized
		/// Strings.ErrorDuringCreatingCheckSum text instead, so PackageHash can hold that message
		/// rather than a hash.
		/// </summary>
		private string ComputeHash(string stPath)
		{
            if (string.IsNullOrEmpty(stPath))
            {
                return string.Empty;
            }

#pragma warning disable 168
			try
			{
				using (Stream st = AuthFile.OpenRead(stPath))
				using (SHA1Managed sha1 = new SHA1Managed())
				{
					byte[] sha1Hash = sha1.ComputeHash(st);

					// Compute string representation (1 byte -> 2 hex digits).
					StringBuilder sb = new StringBuilder(sha1Hash.Length * 2);
					foreach (byte b in sha1Hash) 
					{
						sb.Append(b.ToString("X2"));
					}

					return sb.ToString();
				}
			}
			catch (Exception)
			{
				return Strings.ErrorDuringCreatingCheckSum;
			}
#pragma warning restore 168
		}

		#endregion


		#region Implementation of IPackageInstallationContext
		
		public IPackage Package
		{
			get
			{
				return _package;
			}
		}


		#region Selecting of components

		public bool IsComponentSelected(int nComponentId)
		{
			return _selectedComponentIds.ContainsKey(nComponentId);
		}


        private bool IsComponentSelectedByDefault(int nComponentId)
        {
            // Only reached from the SelectIfSelectedByDefault branch, after _SelectComponent has
            // already verified that the component exists.
            IComponent comp = _package.FindComponent(nComponentId);
            Debug.Assert(comp != null);
            return comp.SelectedByDefault;
        }


		/// <summary>
		/// Returns a copy of the keys, so callers may change the selection while looping over the
		/// result.
		/// </summary>
		public int[] GetSelectedComponents()
		{
			return new List<int>(_selectedComponentIds.Keys).ToArray();
		}


		/// <summary>
		/// Selecting needs no validation, because SelectAlways also pulls in every required
		/// component. Deselecting can strand a selected component whose requirement is now missing.
		/// In that case the snapshot taken beforehand is restored and the exception is thrown.
		/// </summary>
		public void SelectComponent(int nComponentId, bool bSelect)
        {
            // Save selection state first (to be able to rollback)
            int[] selectedComponents = GetSelectedComponents();

            _SelectComponent(nComponentId, bSelect ? SelectionState.SelectAlways : SelectionState.Deselect);

			// Check whether the component can be deselected with respect
			// to parent components requesting it explicitly.
			if (!bSelect)
			{
				Exception ex = CheckComponentRequirementsFulfilled();
				if (ex != null)
				{
					// Rollback selection
					_selectedComponentIds.Clear();
					foreach (int id in selectedComponents)
					{
						_selectedComponentIds[id] = null;
					}
					throw ex;
				}
			}
        }


		private enum SelectionState
		{
			Deselect,
			SelectAlways,
			SelectIfSelectedByDefault
		}

        /// <summary>
        /// Replaces the whole selection with exactly the given ids, without cascading to children
        /// or required components. If any selected component's requirement is not also selected,
        /// the previous selection is restored and the exception is thrown.
        /// </summary>
        public void SetSelectedComponents(int[] componentIds)
        {
            if (componentIds == null)
            {
                throw new ArgumentNullException("componentIds");
            }

            // Save selection state first (to be able to rollback)
            int[] selectedComponents = GetSelectedComponents();

            _selectedComponentIds.Clear();

            foreach (int n in componentIds)
            {
                _selectedComponentIds[n] = null;
            }

			// Check whether the component can be deselected with respect
			// to parent components requesting it explicitly.
			Exception ex = CheckComponentRequirementsFulfilled();
			if (ex != null)
			{
				// Rollback selection.
				_selectedComponentIds.Clear();
				foreach (int id in selectedComponents)
				{
					_selectedComponentIds[id] = null;
				}
				throw ex;
			}
        }


		/// <summary>
		/// Returns an exception for the first violation found while walking all components.
		/// Deselected is the missing required id and RequiredBy is the selected component that
		/// needs it. Returns null when the selection is consistent.
		/// </summary>
		private Exception CheckComponentRequirementsFulfilled()
		{
			foreach (IComponent component in _package.GetComponentsRecursively())
			{
				if (IsComponentSelected(component.Id))
				{
					if (component.RequiredComponents != null)
					{
						foreach (IComponent requiredComponent in component.RequiredComponents)
						{
							if(!IsComponentSelected(requiredComponent.Id))
							{
								return new ComponentRequirementNotFulfilledExceptionImpl(this, requiredComponent.Id, component.Id);
							}
						}
					}
				}
			}

			return null;
		}


        /// <summary>
        /// Each branch acts only when the component's state actually changes. That check also stops
        /// the recursion from looping when components require each other. An unknown id throws
        /// ArgumentException.
        /// </summary>
        private void _SelectComponent(int nComponentId, SelectionState state)
        {
            IComponent comp = _package.FindComponent(nComponentId);
			if (comp == null)
			{
				throw new ArgumentException("nComponentId");
			}

            switch (state)
            {
                // Deselection cascades to child components only. Components that were selected
                // because this one required them stay selected.
                case SelectionState.Deselect:
                    if (IsComponentSelected(nComponentId))
                    {
                        _selectedComponentIds.Remove(nComponentId);
                        if (comp.ChildComponents != null)
                        {
                            foreach (IComponent subComp in comp.ChildComponents)
                            {
                                _SelectComponent(subComp.Id, SelectionState.Deselect);
                            }
                        }
                    }
                    break;


                // Selecting pulls in all children and every required component. Example: selecting
                // A, which has child B and requires C, selects A, B and C.
                case SelectionState.SelectAlways:
                    if (!IsComponentSelected(nComponentId))
                    {
                        _selectedComponentIds[nComponentId] = null;
                        if (comp.ChildComponents != null)
                        {
                            foreach (IComponent subComp in comp.ChildComponents)
                            {
                                _SelectComponent(subComp.Id, SelectionState.SelectAlways);
                            }
                        }
						if (comp.RequiredComponents != null)
						{
							foreach (IComponent requiredComp in comp.RequiredComponents)
							{
								_SelectComponent(requiredComp.Id, SelectionState.SelectAlways);
							}
						}
                    }
                    break;


                // Children are selected only if they are themselves default-selected, but required
                // components are forced in with SelectAlways. So a default component A requiring a
                // non-default C still selects C.
                case SelectionState.SelectIfSelectedByDefault:
                    if (!IsComponentSelected(nComponentId) && IsComponentSelectedByDefault(nComponentId) == true)
                    {
                        _selectedComponentIds[nComponentId] = null;
                        if (comp.ChildComponents != null)
                        {
                            foreach (IComponent subComp in comp.ChildComponents)
                            {
                                _SelectComponent(subComp.Id, SelectionState.SelectIfSelectedByDefault);
                            }
                        }
						if (comp.RequiredComponents != null)
						{
							foreach (IComponent requiredComp in comp.RequiredComponents)
							{
								_SelectComponent(requiredComp.Id, SelectionState.SelectAlways);
							}
						}
                    }
                    break;
            }
        }


        /// <summary>
        /// Clears first and then walks every component, nested ones included, so the result does
        /// not depend on the earlier selection.
        /// </summary>
        public void SelectComplete()
		{
			_selectedComponentIds.Clear(); 
			foreach (IComponent component in _package.GetComponentsRecursively())
			{
				_SelectComponent(component.Id, SelectionState.SelectAlways);
			}
        }


        /// <summary>
        /// Clearing first means a component that is not default-selected ends up selected only if
        /// some selected component requires it.
        /// </summary>
        public void SelectTypical()
		{
			_selectedComponentIds.Clear();
			foreach (IComponent component in _package.GetComponentsRecursively())
			{
				_SelectComponent(component.Id, SelectionState.SelectIfSelectedByDefault);
			}
		}


		/// <summary>
		/// Returns true as soon as any item of any selected component implements
		/// IItemRequiresTargetProfile; returns false when nothing is selected.
		/// </summary>
		public bool RequiresTargetProfile()
		{
			foreach (int nComponentId in GetSelectedComponents())
			{
                IComponent comp = _package.FindComponent(nComponentId);
                Debug.Assert(comp != null);

				if (comp.Items != null)
				{
					foreach (IItem item in comp.Items)
					{
						if (item is IItemRequiresTargetProfile)
						{
							return true;
						}
					}
				}
			}

			return false;
		}


        /// <summary>
        /// True only when at least one selected component has a ProfileSelectionList and every such
        /// list is marked Hide. Example: two lists, one with Hide false, gives false. When no
        /// selected component has a list, the result is false.
        /// </summary>
        public bool HideProfileSelectionList
        {
            get
            {
                bool bTotalHide = true;
                int nCountProfilesCfgs = 0;
                
                foreach (int nComponentId in GetSelectedComponents())
                {
                    IComponent2 comp = _package.FindComponent(nComponentId) as IComponent2;
                    if (comp != null && comp.ProfileSelectionList != null)
                    {
                        ++nCountProfilesCfgs;
                        if (!comp.ProfileSelectionList.Hide)
                        {
                            bTotalHide = false;
                        }
                    }
                }
                // no component with ProfileSelectioList, so no dialog with profiles should be shown
                if (nCountProfilesCfgs == 0)
                    return false;

                return bTotalHide;
            }
        }


        /// <summary>
        /// Builds a pool of candidate profiles: those known to the target system plus those shipped
        /// in the package. Selected components' ProfileSelectionLists can narrow the pool. Every
        /// remaining candidate is then kept only if it satisfies the dependencies of all selected
        /// components. The result holds profile names.
        /// </summary>
        public string[] CalculatePossibleTargetProfiles()
        {
            // start with all available target profiles from the target system
            Dictionary<string, Profile> allAvailableProfiles = new Dictionary<string, Profile>();
            foreach (string stProfileName in ComponentManager.Singleton.ProfileList.GetProfiles())
            {
                Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
                allAvailableProfiles[stProfileName] = profile;
            }

            // make sure that all target profiles delivered together with components in the package
            // are contained in allAvailableProfiles, too
            foreach (int nComponentId in GetSelectedComponents())
            {
                IComponent comp = _package.FindComponent(nComponentId);
                Debug.Assert(comp != null);

                if (comp.Items != null)
                {
                    foreach (IItem item in comp.Items)
                    {
                        if (item is IProfileItem)
                        {
                            // Package-shipped profiles are keyed by file name without extension
                            // and overwrite a same-named system profile in the pool. Example:
                            // "...\Std.profile" becomes key "Std".
                            string stName = Path.GetFileNameWithoutExtension(((IFileBasedItem)((IProfileItem)item)).Path.ExtractedLocalPath);
                            Profile profile = Profile.FromFile(((IFileBasedItem)((IProfileItem)item)).Path.ExtractedLocalPath);
                            allAvailableProfiles[stName] = profile;
                        }
                    }
                }
            }

            bool bComponentsWithProfileListExists = false;
            // now collect all profiles described in ProfileSelectionLists of components
            Dictionary<string, Profile> requiredProfiles = new Dictionary<string, Profile>();
            foreach (int nComponentId in GetSelectedComponents())
            {
                IComponent2 comp = _package.FindComponent(nComponentId) as IComponent2;
                if (comp != null && comp.ProfileSelectionList != null)
                {
                    // ActiveProfileOnly restricts the candidates to the currently active profile,
                    // looked up on the target system.
                    if (comp.ProfileSelectionList.ActiveProfileOnly)
                    {
                        // Only the active profile is allowed.
                        string stActiveProfileName = APEnvironment.ProfileName;
                        Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stActiveProfileName);

                        requiredProfiles[stActiveProfileName] = profile;

                        bComponentsWithProfileListExists = true;
                    }
                    else if (comp.ProfileSelectionList.Profiles != null && comp.ProfileSelectionList.Profiles.Length != 0)
                    {
                        // Try to get profile by name from target system. If the profile is
                        // known on target system, take that profile with its presumably newer
                        // constraints. If not, take the profile delivered with the current package.
                        foreach (string stProfileName in comp.ProfileSelectionList.Profiles)
                        {
                            // If the target system lookup throws, the profile shipped in the
                            // package, found in allAvailableProfiles, is used instead. If the
                            // lookup returns null, the name is skipped with no fallback.
                            try
                            {
                                Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
                                if (profile != null)
                                {
                                    requiredProfiles[stProfileName] = profile;
                                }
                            }
                            catch
                            {
                                Profile profile;
                                if (allAvailableProfiles.TryGetValue(stProfileName, out profile))
                                {
                                    requiredProfiles[stProfileName] = profile;
                                }
                            }
                            // Set for each listed name even when no profile was found for it. One
                            // list naming only unknown profiles therefore yields an empty
                            // candidate set rather than falling back to all profiles.
                            bComponentsWithProfileListExists = true;
                        }
                    }
                }
            }

            Dictionary<string, Profile> profilesToCheck = new Dictionary<string, Profile>();
            // Without any selection list, every profile in the pool is a candidate; otherwise only
            // the profiles named by the lists are.
            if (!bComponentsWithProfileListExists)
            {
                profilesToCheck = allAvailableProfiles;
            }
            else
            {
                profilesToCheck = requiredProfiles;
            }

            // Check dependencies of selected components with respect to profiles collected above.
            List<string> possibleProfiles = new List<string>();
            foreach (KeyValuePair<string, Profile> nameProfilePair in profilesToCheck)
            {
                string stProfileName = nameProfilePair.Key;
                Profile profile = nameProfilePair.Value;
                // Despite its name, this flag becomes true when a dependency check fails. A true
                // value drops the profile.
                bool validProfileFound = false;

                // All selected components must be acceptable with respect to their dependency items.
                foreach (int nComponentId in GetSelectedComponents())
                {
                    IComponent comp = _package.FindComponent(nComponentId);
                    Debug.Assert(comp != null);

                    if (comp.Dependencies != null)
                    {
                        foreach (IDependency d in comp.Dependencies)
                        {
                            if (d is IMinimumProfileDependency)
                            {
                                if (!this.CheckMinimumProfile(profile, ((IMinimumProfileDependency)d).Path))
                                {
                                    validProfileFound = true;
                                    // This break leaves only the dependency loop; the check after
                                    // the loop then leaves the component loop.
                                    break;
                                }

                            }
                            if (d is IMinimumPlugInVersionDependency)
                            {
                                if (!this.CheckMinimumPlugInVersion(profile, ((IMinimumPlugInVersionDependency)d).PlugInGuid, ((IMinimumPlugInVersionDependency)d).MinimumVersion))
                                {
                                    validProfileFound = true;
                                    break;
                                }
                            }
                            if (d is IExternalDependency)
                            {
                                if (!this.CheckExternalDependency(profile, (IExternalDependency)d))
                                {
                                    validProfileFound = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (validProfileFound)
                    {
                        break;
                    }
                }

                if (!validProfileFound)
                {
                    possibleProfiles.Add(stProfileName);
                }
            }

            return possibleProfiles.ToArray();
        }
 

        public bool IsTargetProfileSelected(string stProfile)
        {
            if (stProfile == null)
            {
                throw new ArgumentNullException("stProfile");
            }


            // The lookup uses the dictionary's default string comparer, so profile names are
            // matched case-sensitively.
            return _selectedTargetProfiles.ContainsKey(stProfile);
        }


        public string[] GetSelectedTargetProfiles()
        {
            return new List<string>(_selectedTargetProfiles.Keys).ToArray();
        }


        /// <summary>
        /// Selecting a profile twice or deselecting one that is not selected has no effect.
        /// </summary>
        public void SelectTargetProfile(string stProfile, bool bSelect)
        {
            if (stProfile == null)
            {
                throw new ArgumentNullException("stProfile");
            }

            if (bSelect)
            {
                _selectedTargetProfiles[stProfile] = null;
            }
            else
            {
                _selectedTargetProfiles.Remove(stProfile);
            }
        }


        public string CurrentTargetProfile
        {
			set
			{
                _stCurrentTargetProfile = value;
            }
            get
            {
                return _stCurrentTargetProfile;
            }

        }


        public string CurrentCallDataValue
        {
            set
            {
                _stCurrentCallDataValue = value;
            }
            get
            {
                return _stCurrentCallDataValue;
            }
        }

		#endregion


		#region Target directories

		/// <summary>
		/// Collects the distinct target directory ids that selected items use and whose definitions
		/// have PromptUser set. Negative ids and ids with no definition are skipped. The dictionary
		/// removes duplicates when several items share one directory.
		/// </summary>
		public int[] GetRequiredTargetDirectoryIdsToConfigure()
		{
			Dictionary<int, object> targetDirs = new Dictionary<int, object>();
			foreach (int nComponentId in GetSelectedComponents())
			{
                IComponent comp = _package.FindComponent(nComponentId);
                Debug.Assert(comp != null);

				if (comp.Items != null)
				{
					foreach (IItem item in comp.Items)
					{
						if (item is IItemRequiresTargetDirectory)
						{
							int nTargetDirId = ((IItemRequiresTargetDirectory)item).TargetDirectoryId;
							if (nTargetDirId >= 0)
							{
								ITargetDirectoryDefinition def = _package.FindTargetDirectoryDefinition(nTargetDirId);
								if (def != null)
								{
									if (def.PromptUser)
									{
										targetDirs[nTargetDirId] = null;
									}
								}
							}
						}
					}
				}
			}

			return new List<int>(targetDirs.Keys).ToArray();
		}


		/// <summary>
		/// Returns null for an unknown id or a null stored value. Otherwise environment variables
		/// are expanded each time, so "%TEMP%\x" is stored unchanged and returned expanded.
		/// </summary>
		public string GetTargetDirectory(int nTargetDirectoryId)
		{
			string stValue;
			
			_targetDirectories.TryGetValue(nTargetDirectoryId, out stValue);

			if (stValue != null)
			{
				stValue = Common.ExpandEnvironmentVariables(stValue);
			}

			return stValue;
		}


		/// <summary>
		/// Stores the value unexpanded; expansion happens only in GetTargetDirectory.
		/// </summary>
		public void SetTargetDirectory(int nTargetDirectoryId, string stValue)
		{
			_targetDirectories[nTargetDirectoryId] = stValue;
		}


		/// <summary>
		/// Clears first, so any value set earlier is discarded in favour of the package defaults.
		/// </summary>
		private void SetDefaultTargetDirectories()
		{
			_targetDirectories.Clear();
			foreach (ITargetDirectoryDefinition definition in _package.GetTargetDirectoryDefinitions())
			{
				_targetDirectories[definition.Id] = definition.DefaultValue;
			}
		}

		#endregion


		#region Installation state, Log

		/// <summary>
		/// Stops at the first item that reports a reason and returns false with that component's
		/// id. Items implementing the context-aware IItemRequiresEnvironmentPrerequisites2 are
		/// checked through it in preference to the older interface. On success the out values stay
		/// -1 and null.
		/// </summary>
		public bool AssertEnvironmentPrerequisites(out int nFailedComponentId, out Exception reason)
		{
			nFailedComponentId = -1;
			reason = null;

			foreach (int nComponentId in GetSelectedComponents())
			{
				IComponent comp = _package.FindComponent(nComponentId);
				Debug.Assert(comp != null);

				if (comp.Items != null)
				{
					foreach (IItem item in comp.Items)
					{
						if (item is IItemRequiresEnvironmentPrerequisites2)
						{
							reason = ((IItemRequiresEnvironmentPrerequisites2)item).AssertEnvironmentPrerequisites(this);
						}
						else if (item is IItemRequiresEnvironmentPrerequisites)
                        {
							reason = ((IItemRequiresEnvironmentPrerequisites)item).AssertEnvironmentPrerequisites();
						}

						if (reason != null)
						{
							nFailedComponentId = nComponentId;
							return false;
						}
					}
				}
			}

			return true;
		}


        public DateTime Timestamp
        {
            get 
            {
                return _dtTimestamp;
            }
        }
        #region Hotfix v2.1.0.0
        /// <summary>
        /// In the uninstall constructor this is restored from storage and must not be null; for a
        /// fresh installation it stays null until the installation logic sets it.
        /// </summary>
        public string InstallationKey
        {
            get
            {
                return _stInstallationKey;
            }

            internal set
            {
                _stInstallationKey = value;
            }
        }


        public string Log
        {
            get
            {
                return _stInstallationLog;
            }

            internal set
            {
                _stInstallationLog = value;
            }
        }
        #endregion

        #region Code reused from QuickInstallationDialog

        /// <summary>
        /// For each known plug-in, resolves the minimum profile's constraint, skipping null and
        /// "Newest", to a concrete installed version. The candidate profile must then resolve to at
        /// least that version. An exact constraint is replaced by an OldestAfterVersionConstraint
        /// built from its version before resolving. Any missing file, versions list or match makes
        /// the check fail.
        /// </summary>
        private bool CheckMinimumProfile(Profile profile, IPath minimumProfilePath)
        {
            Profile minimumProfile = Profile.FromFile(minimumProfilePath.ExtractedLocalPath);
            if (minimumProfile == null)
            {
                return false;
            }


            // For each plug-in not set to "Newest" in the minimum profile,
            // check whether the profile meets the minimum requirement.
            foreach (Guid plugInGuid in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
            {
                VersionConstraint vc = minimumProfile.GetVersionConstraint(plugInGuid);
                if (!(vc is NewestVersionConstraint) && vc != null)
                {
                    // #SYS_FREI_0011694: If the minimum profile contains an "exact" constraint,
                    // check whether the version test profile contains an "exact" constraint, too.
                    Version minimumVersion = null;
                    if (vc is ExactVersionConstraint)
                    {
                        minimumVersion = ((ExactVersionConstraint)vc).Version;
                    }

                    VersionConstraint vcEffective;
                    if (minimumVersion != null)
                    {
                        vcEffective = new OldestAfterVersionConstraint(minimumVersion);
                    }
                    else
                    {
                        vcEffective = vc;
                    }


                    IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
                    if (versions == null)
                    {
                        return false;
                    }


                    // Find matching version
                    Version version = vcEffective.FindVersionFast(versions);
                    if (version == null)
                    {
                        return false;
                    }

                    if (!this.CheckMinimumPlugInVersion(profile, plugInGuid, version))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fails when the profile has no constraint for the plug-in, when no versions are known,
        /// when nothing matches, or when the match is below the minimum. Example: a constraint
        /// resolving to 2.1 against minimum 2.0 passes; resolving to 1.9 fails.
        /// </summary>
        private bool CheckMinimumPlugInVersion(Profile profile, Guid plugInGuid, Version minimumVersion)
        {
            VersionConstraint vc = profile.GetVersionConstraint(plugInGuid);
            if (vc == null)
            {
                return false;
            }


            IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
            if (versions == null)
            {
                return false;
            }


            // Find matching version
            Version version = vc.FindVersionFast(versions);
            if (version == null || version < minimumVersion)
            {
                return false;

            }

            return true;
        }


        private bool CheckExternalDependency(Profile profile, IExternalDependency externalDependency)
        {
            // Currently, there are no *defined* external dependencies.
			return false;
        }

        #endregion

        public bool NeedRestart
        {
            get
            {
                return _bNeedRestart;
            }
        }

        /// <summary>
        /// Also called from DequeueAllFinalizations when a finalization delegate reports that it
        /// needs a restart.
        /// </summary>
        internal void FlagNeedRestart()
        {
            _bNeedRestart = true;
        }

        public bool NeedOptionProtection
        {
            get
            {
                return _bNeedOptionProtection;
            }
        }

        internal void FlagNeedOptionProtection()
        {
            _bNeedOptionProtection = true;
        }

        /// <summary>
        /// The data object is kept as given and passed back unchanged to the delegate when the
        /// queue is drained.
        /// </summary>
        public void EnqueueFinalization(IItem item, FinalizationDelegate finalizationDelegate, object finalizationData)
        {
            _finalizationQueue.Enqueue(new FinalizationQueueItem(Common.GetDisplayText(item), finalizationDelegate, finalizationData));
        }


        /// <summary>
        /// Runs every queued finalization in order, reporting progress before each one. Cancelling
        /// the progress report returns false; the item just dequeued then does not run and the rest
        /// stay queued. An exception from an item is reported as a handled item exception and
        /// processing continues.
        /// </summary>
        internal bool DequeueAllFinalizations()
        {
            int nTotalItemCount = _finalizationQueue.Count;
            int nFinishedItemCount = 0;
			while (_finalizationQueue.Count > 0)
			{
				FinalizationQueueItem fqi = null;
				try
				{
					fqi = _finalizationQueue.Dequeue();

                    // The post-increment passes the count before this item, so with three items
                    // the reports show 0, 1 and 2 of 3.
                    if (!ReportItemProgress(Resources.Finalizing, fqi.Name, nFinishedItemCount++, nTotalItemCount))
					{
						return false;
					}

                    bool bNeedsRestart;
                    fqi.Delegate(fqi.Data, out bNeedsRestart);

                    if (bNeedsRestart)
                    {
                        FlagNeedRestart();
                    }
				}
                catch (Exception ex)
                {
					// fqi is null only if Dequeue itself threw. Without a LogHandledItemException
					// subscriber, the exception is dropped silently.
					if (fqi != null)
					{
						ReportLogHandledItemException(fqi.Name, ex);
					}
                }
			}

			return true;
        }


        public event EventHandler<ComponentProgressEventArgs> ComponentProgress;
        public event EventHandler<ItemProgressEventArgs> ItemProgress;
		public event EventHandler<PostInstallActionProgressEventArgs> PostInstallActionProgress;
        public event EventHandler<LogItemEventArgs> LogItem;
        public event EventHandler<LogItemInfoEventArgs> LogItemInfo;
        public event EventHandler<LogItemExceptionEventArgs> LogItemException;
        public event EventHandler<LogHandledItemExceptionEventArgs> LogHandledItemException;


        /// <summary>
        /// Each Report method returns false only when a subscriber set Cancel; with no subscriber
        /// the operation always continues.
        /// </summary>
        internal bool ReportComponentProgress(string stCurrentComponent, int nFinishedComponents, int nTotalComponents)
        {
            if (ComponentProgress != null)
            {
                ComponentProgressEventArgs e = new ComponentProgressEventArgs(stCurrentComponent, nFinishedComponents, nTotalComponents);

                ComponentProgress(this, e);

                return !e.Cancel;
            }
            return true;
        }


        internal bool ReportItemProgress(string stCurrentComponent, string stCurrentItem, int nFinishedItems, int nTotalItems)
        {
            if (ItemProgress != null)
            {
                ItemProgressEventArgs e = new ItemProgressEventArgs(stCurrentComponent, stCurrentItem, nFinishedItems, nTotalItems);

                ItemProgress(this, e);

                return !e.Cancel;
            }
            return true;
        }

		
		internal bool ReportPostInstallActionProgress(
			string stCurrentComponent, 
			int nFinishedComponents, 
			int nTotalComponents,
			string stCurrentAction,
			int nFinishedActions,
			int nTotalActions)
		{
			if (PostInstallActionProgress != null)
			{
				PostInstallActionProgressEventArgs e = new PostInstallActionProgressEventArgs(
					stCurrentComponent,
					nFinishedComponents,
					nTotalComponents,
					stCurrentAction,
					nFinishedActions,
					nTotalActions);

				PostInstallActionProgress(this,	e);

				return !e.Cancel;
			}
			return true;
		}


		/// <summary>
		/// Passes the CurrentTargetProfile value in effect at call time, so callers set it before
		/// logging profile-specific work.
		/// </summary>
		internal void ReportLogItem(IItem item)
		{
			if (LogItem != null)
			{
                LogItemEventArgs logItemArgs = new LogItemEventArgs(item, _stCurrentTargetProfile);

				LogItem(this, logItemArgs);
            }
        }


        internal void ReportLogItemInfo(IItem item, string stPattern, params object[] args)
        {
            if (LogItemInfo != null)
            {
                LogItemInfoEventArgs e = new LogItemInfoEventArgs(item, _stCurrentTargetProfile, stPattern, args);

                LogItemInfo(this, e);
            }
        }


        /// <summary>
        /// Rethrows the exception when no one subscribes or when a subscriber sets Cancel;
        /// otherwise the caller continues after logging.
        /// </summary>
        internal void ReportLogItemException(IItem item, Exception ex)
        {
            if (LogItemException != null)
            {
                LogItemExceptionEventArgs e = new LogItemExceptionEventArgs(item, ex);

                LogItemException(this, e);

                if (e.Cancel)
                {
                    throw ex;
                }
            }
            else
            {
                throw ex;
            }
        }


        internal void ReportLogHandledItemException(string stItemName, Exception ex)
        {
            if (LogHandledItemException != null)
            {
                LogHandledItemExceptionEventArgs e = new LogHandledItemExceptionEventArgs(stItemName, ex);

                LogHandledItemException(this, e);
            }
        }


        #endregion


        #region User elevation

        public int[] GetSelectedComponentsWhichRequireElevation()
        {
            List<int> requiresList = new List<int>();

            foreach (int componentId in GetSelectedComponents())
            {
                if(DoesComponentRequireElevation(componentId))
                {
                    requiresList.Add(componentId);
                }
            }

            return requiresList.ToArray();
        }

        /// <summary>
        /// Multi-call items are queried once per call data value, and the first one needing
        /// elevation wins. Other items are queried once with a null value. The finally blocks
        /// restore the previous CurrentCallDataValue even on an early return.
        /// </summary>
        private bool RequiresElevationOuter(IItem2 item)
        {
            if (item is IItemRequiresMultipleCalls)
            {
                foreach (string callDataValue in ((IItemRequiresMultipleCalls)item).GetCallDataValues())
				{
					string stPrevTargetProfile = this.CurrentCallDataValue;
					try
					{
						this.CurrentCallDataValue = callDataValue;
						if (this.RequiresElevationInner(item))
						{
							return true;
						}
					}
					finally
					{
						this.CurrentCallDataValue = stPrevTargetProfile;
					}
				}
			}
            else
            {
   				string stPrevTargetProfile = this.CurrentCallDataValue;
				try
				{
					this.CurrentCallDataValue = null;
					if (this.RequiresElevationInner(item))
					{
						return true;
					}
				}
				finally
				{
					this.CurrentCallDataValue = stPrevTargetProfile;
				}
			}
			return false;
		}

        private bool RequiresElevationInner(IItem2 item)
        {
            return item.RequiresElevation(this);
        }

        /// <summary>
        /// Throws ArgumentException for an unknown id. An item that does not implement IItem2 makes
        /// the whole component count as requiring elevation. Profile-dependent items are queried
        /// once per selected target profile, so with no profile selected they contribute nothing.
        /// CurrentTargetProfile is restored after each query.
        /// </summary>
        public bool DoesComponentRequireElevation(int componentId)
        {
            IComponent comp = _package.FindComponent(componentId);

            if (comp == null)
            {
                throw new ArgumentException("Component does not exist.");
            }

            if (comp.Items != null)
            {
                foreach (IItem item in comp.Items)
                {
                    IItem2 item2 = item as IItem2;
                    if (item2 == null)
                    {
                        return true;
                    }

                    if (item2 is IItemRequiresTargetProfile)
                    {
                        foreach (string stTargetProfile in GetSelectedTargetProfiles())
                        {
							string stPrevTargetProfile = this.CurrentTargetProfile;
							try
							{
								this.CurrentTargetProfile = stTargetProfile;
								if (this.RequiresElevationOuter(item2))
								{
									return true;
								}
							}
							finally
							{
								this.CurrentTargetProfile = stPrevTargetProfile;
							}
                        }
                    }
                    else
                    {
						string stPrevTargetProfile = this.CurrentTargetProfile;
						try
						{
							this.CurrentTargetProfile = null;
							if (this.RequiresElevationOuter(item2))
							{
								return true;
							}
						}
						finally
						{
							this.CurrentTargetProfile = stPrevTargetProfile;
						}
                    }
                }
            }

            return false;
        }

        #endregion


        #region Cache Magic

        /// <summary>
        /// Null means no cache rebuild has been requested; both constructors reset it to null.
        /// </summary>
        public KindOfCaches? CachesToRebuild
        {
            private set;
            get;
        }

        public void AddCacheForRebuild(KindOfCaches cache)
        {
			// don't use CachesToBild.HasValue because we would have to use ?. later
			if (CachesToRebuild == null)
			{
                // The first request stores the single cache kind as it is.
                CachesToRebuild = cache;
			}
			else
			{
				// use explicit value assignment and HasValue, because --> result could also be null!
				CachesToRebuild = CachesToRebuild.HasValue == false ? null : CachesToRebuild | cache;
			}
		}

        #endregion


		#region ..

		public bool HideInUI
		{
			get
			{
				return _bHideInUI;
			}
		}

		public InstallationMode Mode
		{
			get
			{
				return this._mode;
			}
		}

        #endregion


        #region Log files

        public string UserLogFileName
        {
            get
            {
                return _stUserLogFile;
            }

            internal set
            {
                this._stUserLogFile = value;
            }
        }
        #endregion


        #region PackagePath

		/// <summary>
		/// For a file path this holds the file's directory, not the file itself; for a directory it
		/// holds the directory path.
		/// </summary>
		public string PackagePath
		{
			get;
			private set;
		}
		#endregion

		#region PackageHash
		public string PackageHash
		{
			get;
			private set;
		}
		#endregion
	}
}
#endregion

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Holds the context rather than component names, so Message resolves the localized names only
	/// when it is read.
	/// </summary>
	internal class ComponentRequirementNotFulfilledExceptionImpl : ComponentRequirementNotFulfilledException
	{
		internal ComponentRequirementNotFulfilledExceptionImpl(PackageInstallationContext context, int nDeselected, int nRequiredBy)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			_context = context;
			_nDeselected = nDeselected;
			_nRequiredBy = nRequiredBy;
		}

		public override IPackageInstallationContext Context
		{
			get
			{
				return _context;
			}
		}

		public override int Deselected
		{
			get
			{
				return _nDeselected;
			}
		}

		public override int RequiredBy
		{
			get
			{
				return _nRequiredBy;
			}
		}

		private PackageInstallationContext _context;
		private int _nDeselected;
		private int _nRequiredBy;


		public override string Message
		{
			get
			{
				// Both components are looked up in the context's package at read time.
				IComponent component = _context.Package.FindComponent(_nDeselected);
				IComponent requiresComponent = _context.Package.FindComponent(_nRequiredBy);

				return string.Format(Resources.RequirementNotFulfilled, component.Name.LocalizedString, requiresComponent.Name.LocalizedString);
			}
		}
	}
}
