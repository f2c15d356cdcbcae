/*
 * Installs and uninstalls a package's components item by item, keeping per-target reference counts
 * and remembered checksums in a package database so that a target counted for several
 * installations survives until its count is down to one (unless the item runs unconditionally).
 * Installer orders the selected components depth-first with required components before each
 * component and its children after it. It runs every item once per selected target profile and per
 * call data value, and records each completed step under the installation key. Uninstaller walks
 * the stored component selection in reverse and undoes only steps that were recorded. Both hand
 * the current profile and call data value to lower layers through fields on the shared context,
 * which must be set before each item run.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using System.Linq;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Utilities;
using AssemblyInfo = System.Reflection.Assembly;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Forward direction: creates or overwrites targets, keeps reference counts and checksums, and
    /// records successful steps that Uninstaller later checks; a false answer from any context
    /// progress report or from the finalization queue stops the run at once.
    /// </summary>
    class Installer : AbstractInstaller
	{
		internal Installer(PackageInstallationContext context, AbstractItemExecutor itemExecutor, AbstractPackageDatabase database) : base(context, itemExecutor, database)
		{
		}

		/// <summary>
		/// Registers a new installation record and stores its key in the context before any item
		/// runs, because step records, checksums and the log are all keyed by it. Progress uses
		/// Length + 1 slots so finalization gets the last one: with 3 components the report goes 0,
		/// 1, 2 of 4, then 3 of 4 for finalizing. Post-install actions run only outside
		/// NewInstallation mode. The finally block saves the log even on abort or exception.
		/// </summary>
		internal override bool Execute(string stAction)
		{
			// The logger collects what the context reports during the run; its text is copied into
			// the context and the database in the finally block.
			Logger logger = new Logger(_context, _database.FileStorageFolder, true);
			DateTime dtStartTime = DateTime.Now;
			try
			{
				string sInstallationKey = _database.AddInstallation(_context);
				_context.InstallationKey = sInstallationKey;
				_database.SetRecordSuccessfulInstallationSteps(sInstallationKey);
				IComponent[] componentsToBeInstalled = this.EvaluateExecutionOrder();
				for (int i = 0; i < componentsToBeInstalled.Length; i++)
				{
					if (!_context.ReportComponentProgress(componentsToBeInstalled[i].Name.LocalizedString, i, componentsToBeInstalled.Length + 1))
					{
						return false;                                                          // user aborted installation
					}
					if (!this.ExecuteComponent(componentsToBeInstalled[i]))
					{
						return false;                                                          // user aborted installation
					}
				}
				// Reached only if every component finished; the finalization slot is index Length
				// in a total of Length + 1.
				if (!_context.ReportComponentProgress(Properties.Resources.Finalizing, componentsToBeInstalled.Length, componentsToBeInstalled.Length + 1))
				{
					return false;                                                              // user aborted installation
				}
				if (!_context.DequeueAllFinalizations())
				{
					return false;                                                              // user aborted finalization
				}
				// Outside NewInstallation mode the filter in
				// ExecutePostInstallActions(IComponent[]) drops NormalInstallation actions, so
				// only Always actions run from here.
				if (_context.Mode != InstallationMode.NewInstallation)
				{
					this.ExecutePostInstallActions(componentsToBeInstalled);
				}
				return true;
			}
			finally
			{
				_context.Log = logger.GetLogInformation();
				_database.AddLog(_context.InstallationKey, stAction, dtStartTime, _context.Log);
				logger.Dispose();
			}
		}
        /// <summary>
        /// Applies the already installed package to one more target profile, running only items
        /// that require a target profile. Returns false without logging when the context needs no
        /// target profile or when the profile string is already stored for this installation; the
        /// comparison is an exact, case-sensitive string match. The installation key must already
        /// be in the context. Post-install actions are not run on this path.
        /// </summary>
        internal bool AddProfile(string stAction, string profile)
        {
            if (!_context.RequiresTargetProfile())
                return false;

            string[] directories = _database.GetSelectedTargetProfiles(_context.InstallationKey);
            foreach (string p in directories)
            {
                if (profile == p)
                    return false;
            }
            
            Logger logger = new Logger(_context, _database.FileStorageFolder, true);
            DateTime dtStartTime = DateTime.Now;
            try
            {
                // The profile is stored before any item runs, so it stays recorded even if the
                // user aborts afterwards.
                _database.AddTargetProfile(_context.InstallationKey, profile);
                
                IComponent[] componentsToBeInstalled = this.EvaluateExecutionOrder();
                for (int i = 0; i < componentsToBeInstalled.Length; i++)
                {
                    if (!_context.ReportComponentProgress(componentsToBeInstalled[i].Name.LocalizedString, i, componentsToBeInstalled.Length + 1))
                    {
                        return false;                                                          // user aborted installation
                    }
                    // Uses the profile overload, which handles only items requiring a target
                    // profile and passes just this profile to them.
                    if (!this.ExecuteComponent(componentsToBeInstalled[i], profile))
                    {
                        return false;                                                          // user aborted installation
                    }
                }
                if (!_context.ReportComponentProgress(Properties.Resources.Finalizing, componentsToBeInstalled.Length, componentsToBeInstalled.Length + 1))
                {
                    return false;                                                              // user aborted installation
                }
                if (!_context.DequeueAllFinalizations())
                {
                    return false;                                                              // user aborted finalization
                }
                return true;
            }
            finally
            {
                _context.Log = logger.GetLogInformation();
                _database.AddLog(_context.InstallationKey, stAction, dtStartTime, _context.Log);
                logger.Dispose();
            }
        }

        /// <summary>
        /// Re-evaluates the execution order so post-install actions follow the same component order
        /// an installation would use.
        /// </summary>
        internal bool ExecutePostInstallActions(string stAction)
		{
			
            IComponent[] components = this.EvaluateExecutionOrder();
			return this.ExecutePostInstallActions(components);
		}
		/// <summary>
		/// Returns the selected components in install order; an empty array when the package has no
		/// components or none are selected.
		/// </summary>
		private IComponent[] EvaluateExecutionOrder()
		{
			// use a helper function to account for recursive evaluation and to using a dictionary to quickly check for already evaluated components.
            List<IComponent> componentsToBeInstalled = new List<IComponent>();
			// Used as a set of component ids (values are always null), so a component reached
			// through several parents or requirements is listed once.
			Dictionary<int, Object> evaluatedComponents = new Dictionary<int, Object>();
			this.EvaluateExecutionOrder(componentsToBeInstalled, evaluatedComponents);
			return componentsToBeInstalled.ToArray();
		}
		/// <summary>
		/// Starts the depth-first walk at each top-level package component, in the package's own
		/// order.
		/// </summary>
		private void EvaluateExecutionOrder(List<IComponent> list, Dictionary<int, Object> dict)
		{
            Debug.Assert(list != null);
			Debug.Assert(dict != null);
			if (_context.Package.Components == null)
				return;
			foreach (IComponent childcomponent in _context.Package.Components)
				EvaluateExecutionOrder(childcomponent, list, dict);
		}
		/// <summary>
		/// Unselected components are skipped along with their required and child components.
		/// Example: selected A requires selected B and has child C, so the list becomes B, A, C. A
		/// component is added only after its requirements have been visited, so everything it needs
		/// comes earlier in the list.
		/// </summary>
		private void EvaluateExecutionOrder(IComponent component, List<IComponent> list, Dictionary<int, Object> dict)
		{
			Debug.Assert(component != null);
			Debug.Assert(list != null);
			Debug.Assert(dict != null);

			// nur ausgewählte Komponenten in Betracht ziehen
			if (!_context.IsComponentSelected(component.Id))
				return;
			if (dict.ContainsKey(component.Id))
				return;
			// vor dieser Komponente auf jeden Fall die Komponenten installieren, von denen diese abhängt.
			if (component.RequiredComponents != null)
			foreach (IComponent requiredcomponent in component.RequiredComponents)
					this.EvaluateExecutionOrder(requiredcomponent, list, dict);
			//die Komponente an die Installationsliste anhängen
			if (!dict.ContainsKey(component.Id))
			{
				list.Add(component);
				dict.Add(component.Id, null);
			}
			// nach den required components werden die Kindkomponenten dieser Komponente angehangen.
			if (component.ChildComponents != null) 
			foreach (IComponent childcomponent in component.ChildComponents) 
					this.EvaluateExecutionOrder(childcomponent, list, dict);
		}
		/// <summary>
		/// Runs each item in array order, then raises the restart and option-protection flags on
		/// the context if the item asked for them. Returns false only when the user cancels through
		/// the item progress report.
		/// </summary>
		private bool ExecuteComponent(IComponent component)
		{
			Debug.Assert(component != null);
			if (component.Items != null)
			{
				for (Int32 i = 0; i < component.Items.Length; i++)
				{
					if (!_context.ReportItemProgress(component.Name.LocalizedString, Common.GetDisplayText(component.Items[i]), i, component.Items.Length))
					{
						return false;                                        // user wants to escape
					}
					bool bNeedThisRestart, bNeedThisOptionProtection;
					this.ExecuteItem(component.Items[i], out bNeedThisRestart, out bNeedThisOptionProtection);
					if (bNeedThisRestart)
						_context.FlagNeedRestart();
					if (bNeedThisOptionProtection)
						_context.FlagNeedOptionProtection();
				}
			}
			return true;
		}
        /// <summary>
        /// Same as the single-argument overload, but every item is handed the given profile instead
        /// of the context's selected profile list.
        /// </summary>
        private bool ExecuteComponent(IComponent component, string profile)
        {
            Debug.Assert(component != null);
            if (component.Items != null)
            {
                for (Int32 i = 0; i < component.Items.Length; i++)
                {
                    if (!_context.ReportItemProgress(component.Name.LocalizedString, Common.GetDisplayText(component.Items[i]), i, component.Items.Length))
                    {
                        return false;                                        // user wants to escape
                    }
                    bool bNeedThisRestart, bNeedThisOptionProtection;
                    this.ExecuteItem(component.Items[i], out bNeedThisRestart, out bNeedThisOptionProtection, profile);
                    if (bNeedThisRestart)
                        _context.FlagNeedRestart();
                    if (bNeedThisOptionProtection)
                        _context.FlagNeedOptionProtection();
                }
            }
            return true;
        }
        /// <summary>
        /// Items that require a target profile run once per profile selected in the context, with
        /// the restart and protection flags OR-ed over all runs. Other items run once with the
        /// current profile cleared, so a profile left by an earlier item is not recorded with this
        /// one. Library and plug-in info is added once per item, after all profile runs.
        /// </summary>
        private void ExecuteItem(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			bNeedRestart = false;
			bNeedOptionProtection = false;
            if (item is IItemRequiresTargetProfile)
            {
                string[] selectedProfiles = _context.GetSelectedTargetProfiles();
                foreach (string profile in selectedProfiles)
               {
                    // DoExecuteItemInner reads this field when it records the step, so each
                    // profile gets its own step record.
                    _context.CurrentTargetProfile = profile;
                    bool bNeedThisRestart, bNeedThisOptionProtection;
                    this.DoExecuteItemOuter(item, out bNeedThisRestart, out bNeedThisOptionProtection);
                    bNeedRestart |= bNeedThisRestart;
                    bNeedOptionProtection |= bNeedThisOptionProtection;
                }
            }
            else
            {
                _context.CurrentTargetProfile = null;
                this.DoExecuteItemOuter(item, out bNeedRestart, out bNeedOptionProtection);
            }
			AddLibraryAndPluginInfosToDatabase(item);
		}
        /// <summary>
        /// Items that do not require a target profile are not executed here, but their library and
        /// plug-in info is still added to the database.
        /// </summary>
        private void ExecuteItem(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection, string profile)
        {
            bNeedRestart = false;
            bNeedOptionProtection = false;
            if (item is IItemRequiresTargetProfile)
            {
                _context.CurrentTargetProfile = profile;
                bool bNeedThisRestart, bNeedThisOptionProtection;
                this.DoExecuteItemOuter(item, out bNeedThisRestart, out bNeedThisOptionProtection);
                bNeedRestart |= bNeedThisRestart;
                bNeedOptionProtection |= bNeedThisOptionProtection;
            }
            AddLibraryAndPluginInfosToDatabase(item);
        }

        /// <summary>
        /// Only IComponent5 components carry post-install actions. An action runs when its mode is
        /// Always, or NormalInstallation during a NewInstallation. Progress reports the component
        /// at slot Length of Length + 1 (the finalization slot) and each action as ii of the
        /// filtered count. Returns false when the user cancels.
        /// </summary>
        private bool ExecutePostInstallActions(IComponent[] components)
		{
			Debug.Assert(components != null);
			for (Int32 i = 0; i < components.Length; i++)
			{
                if (components[i] is IComponent5) 
				{
                    IComponent5 component = components[i] as IComponent5;
					if (component.PostInstallActions != null)
					{
						List<IPostInstallAction> postInstallActions = new List<IPostInstallAction>();
						for (int ii = 0; ii < component.PostInstallActions.Length; ii++)
							if ((component.PostInstallActions[ii].ExecutionMode == ExecutionMode.Always) ||
								(component.PostInstallActions[ii].ExecutionMode == ExecutionMode.NormalInstallation && _context.Mode == InstallationMode.NewInstallation))
								postInstallActions.Add(component.PostInstallActions[ii]);
						for (int ii = 0; ii < postInstallActions.Count; ii++)
						{
							// Components are processed in install order, and actions keep their
							// array order within each component.
							if (!_context.ReportPostInstallActionProgress(components[i].Name.LocalizedString, components.Length, components.Length + 1, Common.GetDisplayText(postInstallActions[ii]), ii, postInstallActions.Count)) 
							{
								return false;                                                  // user wants to escape
							}
							postInstallActions[ii].Execute(_context);
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Records what the item installed under the installation key: a library's display name, or
		/// a plug-in's Guid and version strings. A display name that throws or is empty is skipped,
		/// as is a plug-in with any null link in the chain down to the version.
		/// </summary>
		private void AddLibraryAndPluginInfosToDatabase(IItem item)
		{
			 if (item is LibraryItem)
			{
				LibraryItem libraryItem = item as LibraryItem;
				string sDisplayName = null;
				try
				{
					sDisplayName = libraryItem.DisplayName;
				}
				catch (Exception)
				{
				}
				if (!String.IsNullOrEmpty(sDisplayName))
				{
					 _database.AddLibraryInfo(_context.InstallationKey, sDisplayName);
				}
			}
			else if (item is PlugInItem)
			{

				PlugInItem plugInItem = item as PlugInItem;
				if (plugInItem.SourcePlugInInfo != null)
				{
					if (plugInItem.SourcePlugInInfo.PlugInInformation != null)
					{
						if (plugInItem.SourcePlugInInfo.PlugInInformation.Name != null)
						{
							if (plugInItem.SourcePlugInInfo.PlugInInformation.Name.Version != null)
							{
								 _database.AddPluginInfo(_context.InstallationKey, plugInItem.SourcePlugInInfo.PlugInInformation.Name.Guid.ToString(), plugInItem.SourcePlugInInfo.PlugInInformation.Name.Version.ToString());
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Items that need several calls run once per call data value, with the flags OR-ed; for
		/// example 2 selected profiles and 3 call values give 6 inner runs. Otherwise the call data
		/// value is cleared so a value from an earlier item is not recorded with this one.
		/// </summary>
		private void DoExecuteItemOuter(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			bNeedRestart = false;
			bNeedOptionProtection = false;
			if (item is IItemRequiresMultipleCalls)
			{
				IItemRequiresMultipleCalls itemWithCallDataValues = item as IItemRequiresMultipleCalls;
				string[] callDataValues = itemWithCallDataValues.GetCallDataValues();
				foreach (string callDataValue in callDataValues)
				{
					_context.CurrentCallDataValue = callDataValue;
					bool bNeedThisRestart, bNeedThisOptionProtection;
					this.DoExecuteItemInner(item, out bNeedThisRestart, out bNeedThisOptionProtection);
					bNeedRestart |= bNeedThisRestart;
					bNeedOptionProtection |= bNeedThisOptionProtection;
				}
			}
			else
			{
				_context.CurrentCallDataValue = null;
				this.DoExecuteItemInner(item, out bNeedRestart, out bNeedOptionProtection);
			}
		}
		/// <summary>
		/// Chooses the action from the target checksum. No target (null checksum): create it,
		/// remember its checksum and start the counter at 1. Identical target: leave it and
		/// increment the counter. Different target: overwrite it, remember the new checksum and
		/// increment. A target found without a counter gets 2, counting the earlier user plus this
		/// one. Exceptions are logged and swallowed; because the step record comes last inside the
		/// try block, a failed item is not recorded and Uninstaller will skip it.
		/// </summary>
		private void DoExecuteItemInner(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			Debug.Assert(item != null);
			bNeedRestart = false;
			bNeedOptionProtection = false;
			// let's have a look at the checksum
			try
			{
				_context.ReportLogItem(item);
				if (item is IItemShouldBeExecutedUnconditionally)
				{
					_context.ReportLogItemInfo(item, "Item should be executed unconditionally.");
					// Unconditional items get no checksum or reference counter; only their step
					// record is written.
					_itemExecutor.CreateTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);
					_context.ReportLogItemInfo(item, "==> Target item has been created.");
				}
				else
				{
					string sTargetChecksum = item.GetTargetChecksum(_context);
					if (sTargetChecksum != null)
					{
						// the target does exist. So treat it with care!
						// the smallest risk is when the source is identical to the target.
						_context.ReportLogItemInfo(item, "Target item is existing. Checksum is '{0}'.", sTargetChecksum);
						string sSourceChecksum = item.GetSourceChecksum(_context);
						if (sSourceChecksum == sTargetChecksum)
						{
							_context.ReportLogItemInfo(item, "Source item is identical to target item.");
							// perfect match, also increase the reference count.
							int? aReferenceCount = this.GetReferenceCount(item);
							if (aReferenceCount != null)
							{
								_context.ReportLogItemInfo(item, "Reference counter is already existing. Value is '{0}'.", aReferenceCount.Value);
								// the reference count was there before. Just increase it.
								this.IncrementReferenceCounter(item);
								_context.ReportLogItemInfo(item, "==> Reference counter has been incremented.");
							}
							else
							{
								_context.ReportLogItemInfo(item, "Reference counter does not yet exist.");
								// else the count was missing due to an unknown reason. Increase it to count the objects correctly.
								this.InitializeReferenceCounter(item, 2);
								_context.ReportLogItemInfo(item, "==> Reference counter has been created. Initial value is '2'.");
							}
						}
						else
						{
							_context.ReportLogItemInfo(item, "Source item is different to target item. Checksum is '{0}'.", sSourceChecksum);
							// checksum match failed. Just overwrite the target.
							_itemExecutor.OverwriteTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);
							// Called after the overwrite, so the stored value is the checksum of
							// what this installation wrote; Uninstaller compares against it before
							// deleting.
							this.RememberItemChecksum(item);
							_context.ReportLogItemInfo(item, "==> Target item has been overwritten.");
							int? aReferenceCount = this.GetReferenceCount(item);
							if (aReferenceCount != null)
							{
								_context.ReportLogItemInfo(item, "Reference counter is already existing. Value is '{0}'.", aReferenceCount.Value);
								// the reference count was there before. Just increase it.
								this.IncrementReferenceCounter(item);
								_context.ReportLogItemInfo(item, "==> Reference counter has been incremented.");
							}
							else
							{
								_context.ReportLogItemInfo(item, "Reference counter does not yet exist.");
								// else the count was missing due to an unknown reason. Increase it to count the objects correctly.
								this.InitializeReferenceCounter(item, 2);
								_context.ReportLogItemInfo(item, "==> Reference counter has been created. Initial value is '2'.");
							}
						}
					}
					else
					{
						_context.ReportLogItemInfo(item, "Target item is not yet existing.");
						// nice and easy. The target does not exist, so we can write it and create the reference count of 1.
						_itemExecutor.CreateTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);
						this.RememberItemChecksum(item);
						this.InitializeReferenceCounter(item, 1);
						_context.ReportLogItemInfo(item, "==> Target item has been created.");
						_context.ReportLogItemInfo(item, "==> Reference counter has been created. Initial value is '1'.");
					}
				}
				// anyway, add success flag for this item, also if the object could already be existing in case of Update mode
				this.AddSuccessfulInstallationStep(item);
			}
			catch (Exception ex)
			{
				_context.ReportLogItemException(item, ex);
			}
            // Logged after the try block, so a restart requested before an exception is still
            // reported.
            if (bNeedRestart == true)
            {
                _context.ReportLogItemInfo(item, "==> The action requires a restart.");
            }
		}
		/// <summary>
		/// The step key combines the installation key, item kind, data id, current target profile
		/// and current call data value, matching the lookup in
		/// Uninstaller.WasInstallationStepSuccessful.
		/// </summary>
		private void AddSuccessfulInstallationStep(IItem item)
		{
			Debug.Assert(item != null);
			_database.AddSuccessfulInstallationStep(_context.InstallationKey, GetItemKindText(item), item.GetDataId(_context),_context.CurrentTargetProfile,_context.CurrentCallDataValue);
		}
		/// <summary>
		/// Reads the target checksum again, so it must be called after the target has been written.
		/// </summary>
		private void RememberItemChecksum(IItem item)
		{
			Debug.Assert(item != null);
			_database.RememberItemChecksum(GetItemKindText(item), item.GetDataId(_context), item.GetTargetChecksum(_context));
		}
		private void InitializeReferenceCounter(IItem item, int nRefCount)
		{
			Debug.Assert(item != null);
			_database.InitializeReferenceCounter(GetItemKindText(item), item.GetDataId(_context), nRefCount);
		}
		/// <summary>
		/// IItem3 items also pass their localized kind texts, converted to an array; other items
		/// pass null.
		/// </summary>
		private void IncrementReferenceCounter(IItem item)
		{
			Debug.Assert(item != null);
			_database.IncrementReferenceCounter(GetItemKindText(item), item.GetDataId(_context), (item is IItem3) ? (item as IItem3).LocalizedKindTexts.ToArray() : null);
		}
	}

	/// <summary>
	/// Reverse direction: uses the stored component selection and step records to remove targets,
	/// deleting a shared target only when its counter is at 1 and its checksum still matches the
	/// remembered one. Progress and finalization results are not checked, so the user cannot stop
	/// an uninstallation through them.
	/// </summary>
	class Uninstaller : AbstractInstaller
	{
		internal Uninstaller(PackageInstallationContext context, AbstractItemExecutor itemExecutor, AbstractPackageDatabase database) : base(context, itemExecutor, database)
		{
		}

		/// <summary>
		/// Returns false without any log when no installation matches the package id and version.
		/// Components are processed from the end of the stored selection backwards: with 3 ids,
		/// index 2 reports progress 0 of 4, index 0 reports 2 of 4, and finalizing reports 3 of 4.
		/// Ids no longer found in the package are skipped but still count toward the totals.
		/// </summary>
		internal override bool Execute(string stAction)
		{
			string sInstallationKey = _database.GetInstallationKey(_context.Package.Id, _context.Package.Version);
			if (null == sInstallationKey)
			{
				return false;
			}
			Logger logger = new Logger(_context, _database.FileStorageFolder, false);
			DateTime dtStartTime = DateTime.Now;
			try
			{
				// A null selection returns false, but the finally block still deletes the
				// installation record and writes the log.
				Int32[] selectedComponents = _database.GetSelectedComponentIds(sInstallationKey);
				if (selectedComponents == null)
				{
					return false;
				}
				for (int i = selectedComponents.Length - 1; i >= 0; i--)
				{
					IComponent component = _context.Package.FindComponent(selectedComponents[i]);
					if (component != null)
					{
						_context.ReportComponentProgress(component.Name.LocalizedString, selectedComponents.Length - i - 1, selectedComponents.Length + 1);
						this.ExecuteComponent(component);
					}
				}
				_context.ReportComponentProgress(Properties.Resources.Finalizing, selectedComponents.Length, selectedComponents.Length + 1);
				_context.DequeueAllFinalizations();
			}
			finally
			{
				// The installation record is removed before the log is written, on every path that
				// gets past the key lookup.
				_database.DeleteInstallation(sInstallationKey);
				_context.Log = logger.GetLogInformation();
				_database.AddLog(_context.InstallationKey, stAction, dtStartTime, _context.Log);
				logger.Dispose();
			}
			return true;
		}
		/// <summary>
		/// remove the component items in reverse order
		/// </summary>
		private void ExecuteComponent(IComponent component)
		{
			Debug.Assert(component != null);
			if (component.Items != null)
			{
				for (Int32 i = component.Items.Length - 1; i >= 0; i--)
				{
					_context.ReportItemProgress(component.Name.LocalizedString,Common.GetDisplayText(component.Items[i]),component.Items.Length - i - 1, component.Items.Length);
					bool bNeedThisRestart, bNeedThisOptionProtection;
					this.ExecuteItem(component.Items[i], out bNeedThisRestart, out bNeedThisOptionProtection);
					if (bNeedThisRestart)
						_context.FlagNeedRestart();
					if (bNeedThisOptionProtection)
						_context.FlagNeedOptionProtection();
				}
			}
		}
		/// <summary>
		/// Runs each item once per profile selected in the context, or once with the profile
		/// cleared. Unlike the Installer, it writes no library or plug-in info.
		/// </summary>
		private void ExecuteItem(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			bNeedRestart = false;
			bNeedOptionProtection = false;
            if (item is IItemRequiresTargetProfile)
            {
                string[] selectedProfiles = _context.GetSelectedTargetProfiles();
                foreach (string profile in selectedProfiles)
                {
                    _context.CurrentTargetProfile = profile;
                    bool bNeedThisRestart, bNeedThisOptionProtection;
                    this.DoExecuteItemOuter(item, out bNeedThisRestart, out bNeedThisOptionProtection);
                    bNeedRestart |= bNeedThisRestart;
                    bNeedOptionProtection |= bNeedThisOptionProtection;
                }
            }
            else
            {
                _context.CurrentTargetProfile = null;
                this.DoExecuteItemOuter(item, out bNeedRestart, out bNeedOptionProtection);
            }
		}
		/// <summary>
		/// Sets the current call data value for each run, so the step lookup and the counter
		/// updates apply to that value; otherwise the value is cleared.
		/// </summary>
		private void DoExecuteItemOuter(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			bNeedRestart = false;
			bNeedOptionProtection = false;
			if (item is IItemRequiresMultipleCalls)
			{
				IItemRequiresMultipleCalls itemWithCallDataValues = item as IItemRequiresMultipleCalls;
				string[] callDataValues = itemWithCallDataValues.GetCallDataValues();
				foreach (string callDataValue in callDataValues)
				{
					_context.CurrentCallDataValue = callDataValue;
					bool bNeedThisRestart, bNeedThisOptionProtection;
					this.DoExecuteItemInner(item, out bNeedThisRestart, out bNeedThisOptionProtection);
					bNeedRestart |= bNeedThisRestart;
					bNeedOptionProtection |= bNeedThisOptionProtection;
				}
			}
			else
			{
				_context.CurrentCallDataValue = null;
				this.DoExecuteItemInner(item, out bNeedRestart, out bNeedOptionProtection);
			}
		}
		/// <summary>
		/// Does nothing for steps that were never recorded as successful. Otherwise unconditional
		/// items are deleted; a missing target or missing counter leaves everything as is. A
		/// counter above 1 is decremented. At 1 the counter and remembered checksum are dropped,
		/// and the target is deleted only if its checksum still matches. Example: two installs of
		/// the same file give counts 1 then 2; the first uninstall decrements to 1, and the second
		/// deletes the file.
		/// </summary>
		private void DoExecuteItemInner(IItem item, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			Debug.Assert(item != null);
			bNeedRestart = false;
			bNeedOptionProtection = false;
			try
			{
				_context.ReportLogItem(item);
				if (!this.WasInstallationStepSuccessful(item))
				{
					_context.ReportLogItemInfo(item, "Item has not been installed because the installation process has been aborted before.");
					return;
				}
				if (item is IItemShouldBeExecutedUnconditionally)
				{
					_context.ReportLogItemInfo(item, "Item should be executed unconditionally.");
					_itemExecutor.DeleteTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);
					_context.ReportLogItemInfo(item, "==> Target item has been removed.");
				}
				else
				{
					string sChecksum = item.GetTargetChecksum(_context);
					if (sChecksum != null)
					{
						// the target does exist. So treat it with care!
						// need to take care about the reference counts.
						_context.ReportLogItemInfo(item, "Target item is existing. Checksum is '{0}'.", sChecksum);
						int? aReferenceCount = this.GetReferenceCount(item);
						if (aReferenceCount != null)
						{
							_context.ReportLogItemInfo(item, "Reference counter is existing. Value is '{0}'.", aReferenceCount.Value);
							// A lifted int? comparison: any other value, including 0, takes the
							// decrement branch.
							if (aReferenceCount == 1)
							{
								string sRememberedItemChecksum = this.GetRememberedItemChecksum(item);
								if (sChecksum == sRememberedItemChecksum)
								{
									_context.ReportLogItemInfo(item, "Target item is still identical to which was previously installed.");
									// last user of that thing, can delete it
									_itemExecutor.DeleteTarget(item, _context, out bNeedRestart, out bNeedOptionProtection);
									this.DeleteReferenceCounter(item);
									this.ForgetRememberedChecksum(item);
									_context.ReportLogItemInfo(item, "==> Target item has been removed.");
									_context.ReportLogItemInfo(item, "==> Reference counter has been removed.");
								}
								else
								{
									// The target was changed after this package installed it, so
									// the changed target is kept while its bookkeeping is removed.
									_context.ReportLogItemInfo(item, "Target item is different to which was previously installed. Source checksum was '{0}'", sRememberedItemChecksum);
									// the target item is different, just remove the ref count.
									this.DeleteReferenceCounter(item);
									this.ForgetRememberedChecksum(item);
									_context.ReportLogItemInfo(item, "==> Target item has NOT been removed.");
									_context.ReportLogItemInfo(item, "==> Reference counter has been removed.");
								}
							}
							else
							{
								// not yet the last user
								this.DecrementReferenceCounter(item);
								_context.ReportLogItemInfo(item, "==> Reference counter has been decremented.");
							}
						}
						else
						{
							_context.ReportLogItemInfo(item, "Reference counter does not exist.");
							// the count is missing. Keep the item.
							_context.ReportLogItemInfo(item, "==> Target item has NOT been removed.");
						}
					}
					else
					{
						_context.ReportLogItemInfo(item, "Target item does not exist.");
						// the target is gone already
						_context.ReportLogItemInfo(item, "==> No action.");
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed so the remaining items and components are
				// still processed.
				_context.ReportLogItemException(item, ex);
			}
            if (bNeedRestart == true)
            {
                _context.ReportLogItemInfo(item, "==> The action requires a restart.");
            }
		}
		/// <summary>
		/// Looks up the same five-part key that Installer.AddSuccessfulInstallationStep writes, so
		/// the current profile and call data value must be set first.
		/// </summary>
		private bool WasInstallationStepSuccessful(IItem item)
		{
			Debug.Assert(item != null);
			return _database.WasInstallationStepSuccessful(_context.InstallationKey, GetItemKindText(item), item.GetDataId(_context),_context.CurrentTargetProfile,_context.CurrentCallDataValue);
		}
		/// <summary>
		/// Like the other counter and checksum updates, IItem3 items pass their localized kind
		/// texts and other items pass null.
		/// </summary>
		private void DecrementReferenceCounter(IItem item)
		{
			Debug.Assert(item != null);
			_database.DecrementReferenceCounter(GetItemKindText(item), item.GetDataId(_context), (item is IItem3) ? (item as IItem3).LocalizedKindTexts.ToArray() : null);
		}
		private void DeleteReferenceCounter(IItem item)
		{
			Debug.Assert(item != null);
			_database.DeleteReferenceCounter(GetItemKindText(item), item.GetDataId(_context), (item is IItem3) ? (item as IItem3).LocalizedKindTexts.ToArray() : null);
		}
		/// <summary>
		/// Returns the checksum stored at install time by Installer.RememberItemChecksum for this
		/// item kind and data id.
		/// </summary>
		private string GetRememberedItemChecksum(IItem item)
		{
			Debug.Assert(item != null);
			return _database.GetRememberedItemChecksum(GetItemKindText(item), item.GetDataId(_context));
		}
		private void ForgetRememberedChecksum(IItem item)
		{
			Debug.Assert(item != null);
			_database.ForgetRememberedChecksum(GetItemKindText(item), item.GetDataId(_context), (item is IItem3) ? (item as IItem3).LocalizedKindTexts.ToArray() : null);
		}
	}
}
