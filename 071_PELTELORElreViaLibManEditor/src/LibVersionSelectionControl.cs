using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Control to prompt the user about library updates
    /// </summary>
    public class LibVersionSelectionControl : System.Windows.Forms.UserControl, IVersionSelectionControl
    {
        internal static readonly Version NEWEST_VERSION = new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);
        /// <summary>Undo manager</summary>
        private IUndoManager _undoMgr;
        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _noteLabel;
        /// <summary>Collection class that contains all libraries for which updates are available.</summary>
        private ICollection<UpdateInformation> _updateInformationList = new LList<UpdateInformation>();
        /// <summary>Initializes a new instance of the <see cref="LibVersionSelectionControl"/> class.</summary>
        public LibVersionSelectionControl()
        {
            InitializeComponent();

            _undoMgr = APEnvironment.CreateUndoMgr();
#if DEBUG
            Debug.Assert(_undoMgr != null);
#endif
        }

        /// <summary>Checks for new versions.</summary>
        /// <param name="bAutomaticCheck">if set to <c>true</c> [automatic check].</param>
        /// <returns>True, when a new version is available. False otherwise.</returns>
        public bool NewVersionAvailable(bool bAutomaticCheck)
        {
            _updateInformationList = GetLibraries();

            if (_updateInformationList != null && _updateInformationList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>Initializes this instance.</summary>
        public void Initialize()
        {
            if (_updateInformationList == null || _updateInformationList.Count == 0)
            {
                _updateInformationList = GetLibraries();
            }

            if (_updateInformationList != null)
            {
                //Init Model
                _treeTableView.Model = new PromptUpdateModel(_updateInformationList);
                _noteLabel.Text = String.Format(Strings.VersionSelectionControlDescription, Strings.UpdateAction);
            }
            else
            {
                _noteLabel.Text = Strings.VersionSelection_NoLibrariesFound;
            }
        }

        /// <summary>Saves the update changes.</summary>
        public void Save()
        {
            if (_updateInformationList != null && _updateInformationList.Count > 0)
            {
                foreach (TreeTableViewNode node in _treeTableView.Nodes)
                {
                    node.EndEdit(3, false);
                }

                // resolve all placeholders that need to be updated to "real" libs before updating the libmanager objects
                // expensive methods come later - only call them if there is at least one placeholder that needs to be changed to a real library
                LDictionary<string, string> resolutionStrings = new LDictionary<string, string>();
                foreach (UpdateInformation item in _updateInformationList)
                {
                    if (item.SelectedUpdateVersion != null)
                    {
                        if (item.SelectedUpdateVersion == NEWEST_VERSION)
                        {
                            // it's a placeholder
                            if (item.DisplayName.Contains(" = "))
                            {
                                int equalSignIndex = item.DisplayName.IndexOf(" = ");
                                string strPlaceholder = "#" + item.DisplayName.Substring(0, equalSignIndex);
                                resolutionStrings[strPlaceholder] = item.HardCodedLibDisplayName;
                            }
                            else
                            {
                                resolutionStrings[item.DisplayName] = item.HardCodedLibDisplayName;
                            }
                        }
                        else
                        {
                            // no placeholder 
                            string versionDisplayName = string.Format("{0}, {1} ({2})", item.Title, item.SelectedUpdateVersion.ToString(), item.Company);
                            resolutionStrings[item.DisplayName] = versionDisplayName;
                        }
                    }
                }

                if (resolutionStrings.Count > 0)
                {
                    ICollection<ILibManObject> libManObjectList = GetLibManObjectList();
                    foreach (ILibManObject lmo in libManObjectList)
                    {
                        bool bHasToUpdate = false;
                        foreach (ILibManItem lmi in GetCandidateLibraries(lmo))
                        {
                            string itemName = lmi.Name;
                            IManagedLibrary repLib;
                            IManagedLibraryRepository rep;
                            if (lmi is IManagedLibManItem)
                            {
                                repLib = (lmi as IManagedLibManItem).ManagedLibrary;
                                if (repLib == null)
                                {
                                    string resolutionString = string.Empty;
                                    if (resolutionStrings.TryGetValue(lmi.Name, out resolutionString))
                                        repLib = APEnvironment.ManagedLibraryMgr.FindLibrary(resolutionString, out rep);
                                    if (repLib == null)
                                        continue;
                                    bHasToUpdate = true;
                                    break;
                                }
                            }
                            else if (lmi is IPlaceholderLibManItem)
                            {
                                string stResolution;
                                string hardCodedLibrary = HardCodedUpdateProvider.Singleton.LookForHardCodedLibrary(itemName, out stResolution, out stResolution);
                                if (hardCodedLibrary == string.Empty)
                                    IsUnboundPlaceholder(lmi, out itemName); // itemName shall hold the effective resolution display name
                            }
                            else
                            {
                                continue;
                            }

                            // if the library is part of the candidate list, then this object needs to be updated
                            if (resolutionStrings.ContainsKey(itemName))
                            {
                                bHasToUpdate = true;
                                break;
                            }
                        }

                        if (bHasToUpdate)
                        {
                            // collect all known placeholders in this object
                            var knownPlaceholders = GetAllPlaceholdersInObject(lmo);

                            IMetaObject mo = null;
                            ILibManObject currentLmo = null;
                            try
                            {
                                mo = APEnvironment.ObjectMgr.GetObjectToModify(lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid);
                                Debug.Assert(mo != null);
                                currentLmo = mo.Object as ILibManObject;
                                if (currentLmo == null)
                                    continue;
                                foreach (ILibManItem lmi in GetCandidateLibraries(currentLmo))
                                {
                                    if (lmi is IManagedLibManItem || lmi is IPlaceholderLibManItem)
                                    {
                                        string itemName = lmi.Name;
                                        string stEffectiveResolution = string.Empty;
                                        bool bUnbound = false;
                                        if (IsUnboundPlaceholder(lmi, out stEffectiveResolution))
                                        {
                                            bUnbound = true;
                                            itemName = stEffectiveResolution;
                                        }
                                        IManagedLibraryRepository rep;
                                        IManagedLibrary lib = null;
                                        ILibManItem newItem = null;
                                        string strDisplayName = string.Empty;
                                        if (resolutionStrings.TryGetValue(itemName, out strDisplayName))
                                        {
                                            if (lmo is ILibManObject5 && strDisplayName.Contains("*"))
                                            {
                                                newItem = (lmo as ILibManObject5).CreateManagedLibManItem(strDisplayName, -1);
                                            }
                                            else
                                            {
                                                lib = APEnvironment.ManagedLibraryMgr.FindLibrary(strDisplayName, out rep);
                                                if (lib == null)
                                                    continue;

                                                if (bUnbound && currentLmo is ILibManObject5)
                                                {
                                                    string stPlaceholder = lmi.Name;
                                                    if (stPlaceholder.StartsWith("#"))
                                                        stPlaceholder = stPlaceholder.Substring(1);

                                                    IPlaceholderRedirection redirection = (currentLmo as ILibManObject5).PlaceholderRedirection;
                                                    if (redirection != null)
                                                        redirection.SetRedirectedPlaceholderResolution(stPlaceholder, strDisplayName);
                                                }
                                                else
                                                {
                                                    newItem = currentLmo.CreateManagedLibManItem(lib);
                                                }
                                            }
                                        }

                                        if (newItem != null)
                                        {
                                            CopyLibManItemProperties(lmi, newItem);
                                            currentLmo.Remove(lmi);
                                            currentLmo.Add(newItem);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                if (mo != null && mo.IsToModify)
                                {
                                    APEnvironment.ObjectMgr.SetObject(mo, false, null);
                                    mo = null;
                                }
                            }
                            finally
                            {
                                if (mo != null && mo.IsToModify)
                                {
                                    APEnvironment.ObjectMgr.SetObject(mo, true, null);
                                }

                                // collect all known placeholders and remove them as entry criteria
                                // collect new placeholders remaining in object
                                // while the exiting list is not empty
                                if (knownPlaceholders != null && mo != null)
                                {
                                    var existingPlaceholders = GetAllPlaceholdersInObject(mo.ProjectHandle, mo.ObjectGuid);
                                    existingPlaceholders.ExceptWith(knownPlaceholders);
                                    knownPlaceholders = null;

                                    while (existingPlaceholders.Any())
                                    {
                                        var currentPlaceholders = GetAllPlaceholdersInObject(mo.ProjectHandle, mo.ObjectGuid);

                                        mo = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid);
                                        Debug.Assert(mo != null);
                                        ILibManObject lmoCurrent = mo.Object as ILibManObject;
                                        // resolve all placeholders
                                        var libs = lmoCurrent?.GetAllLibraries(true);
                                        
                                        if (libs != null)
                                        {
                                            foreach (var lmi in libs)
                                            {
                                                try
                                                {
                                                    APEnvironment.LibraryLoader.ResolveUnboundPlaceholdersRecursively(mo.ProjectHandle, mo.ObjectGuid, lmi, existingPlaceholders.ToList());
                                                }
                                                catch
                                                {
                                                    // ignore resolution errors as much as possible
                                                }
                                            }
                                        }

                                        // calculate new placeholders and redo the loop
                                        existingPlaceholders = GetAllPlaceholdersInObject(mo.ProjectHandle, mo.ObjectGuid);
                                        existingPlaceholders.ExceptWith(currentPlaceholders);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static HashSet<string> GetAllPlaceholdersInObject(ILibManObject lmo)
        {
            return new HashSet<string>(lmo.GetAllLibraries(true).OfType<IPlaceholderLibManItem>().Select(plmi => plmi.PlaceholderName));
        }


        private static HashSet<string> GetAllPlaceholdersInObject(int projectHandle, Guid objectGuid)
        {
            var result = new HashSet<string>();
            var mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            var lmo = mo.Object as ILibManObject;
            if (lmo != null)
                result.UnionWith(lmo.GetAllLibraries(true).OfType<IPlaceholderLibManItem>().Select(plmi => plmi.PlaceholderName));
            return result;
        }

        /// <summary>
        /// Copies ALL supported properties from a source lib manager item to a target one.
        /// </summary>
        /// <param name="lmiSource">Source lib manager item.</param>
        /// <param name="lmiTarget">Target lib manager item.</param>
        private void CopyLibManItemProperties(ILibManItem lmiSource, ILibManItem lmiTarget)
        {
            // copy the necessary properties from the old LibManItem to the new one
            if (lmiSource == null || lmiTarget == null)
                return;

            lmiTarget.Namespace = lmiSource.Namespace;

            Dictionary<string, IExpression> dictionarySource = (lmiSource is ILibManItem3) ? (lmiSource as ILibManItem3).GetParameterValues() : null;
            Dictionary<string, IExpression> dictionaryTarget = (lmiTarget is ILibManItem3) ? (lmiTarget as ILibManItem3).GetParameterValues() : null;
            if (dictionarySource != null && dictionaryTarget != null)
            {
                foreach (KeyValuePair<string, IExpression> kvp in dictionarySource)
                {
                    dictionaryTarget[kvp.Key] = kvp.Value;
                }
            }
            if (lmiSource is IExtendedLibManItemAttributes && lmiTarget is IExtendedLibManItemAttributes)
            {
                (lmiTarget as IExtendedLibManItemAttributes).HideWhenReferencedAsDependency = (lmiSource as IExtendedLibManItemAttributes).HideWhenReferencedAsDependency;
                (lmiTarget as IExtendedLibManItemAttributes).PublishSymbolsInContainer = (lmiSource as IExtendedLibManItemAttributes).PublishSymbolsInContainer;
            }
            if (lmiSource is IExtendedLibManItemAttributes2 && lmiTarget is IExtendedLibManItemAttributes2)
            {
                (lmiTarget as IExtendedLibManItemAttributes2).SystemLibrary = (lmiSource as IExtendedLibManItemAttributes2).SystemLibrary;
            }
            if (lmiSource is IExtendedLibManItemAttributes3 && lmiTarget is IExtendedLibManItemAttributes3)
            {
                (lmiTarget as IExtendedLibManItemAttributes3).LinkAllContent = (lmiSource as IExtendedLibManItemAttributes3).LinkAllContent;
            }
            if ((lmiSource is IExtendedLibManItemAttributes4 && lmiTarget is IExtendedLibManItemAttributes4))
            {
                (lmiTarget as IExtendedLibManItemAttributes4).QualifiedOnly = (lmiSource as IExtendedLibManItemAttributes4).QualifiedOnly;
            }
            if ((lmiSource is IExtendedLibManItemAttributes5 && lmiTarget is IExtendedLibManItemAttributes5))
            {
                (lmiTarget as IExtendedLibManItemAttributes5).Optional = (lmiSource as IExtendedLibManItemAttributes5).Optional;
            }
            try
            {
                // backup the unbound parameters for a placeholder
                object oParams = lmiSource.GetSerializableValue("Params");
                if (oParams != null)
                {
                    lmiTarget.SetSerializableValue("Params", oParams);
                }
            }
            catch { }
        }

        /// <summary>Checks whether a library manager item is an unbound placeholder.</summary>
        /// <param name="lmi">The lmi.</param>
        /// <param name="stEffectiveResolutionDisplayName">returns the effective resolution display name of the placeholder</param>
        /// <returns>true if the lib manager item if an unbound placeholder, faslse otherwise.</returns>
        private bool IsUnboundPlaceholder(ILibManItem lmi, out string stEffectiveResolutionDisplayName)
        {
            bool bUnbound = false;
            stEffectiveResolutionDisplayName = string.Empty;
            if (lmi != null && lmi is IPlaceholderLibManItem4 && (lmi as IPlaceholderLibManItem4).EffectiveResolutionIgnoreRedirection == null && (lmi as IPlaceholderLibManItem2).EffectiveResolution != null && !string.IsNullOrWhiteSpace((lmi as IPlaceholderLibManItem2).EffectiveResolution.DisplayName))
            {
                // is placeholder without actual resolution, but with default resolution--> try to get DisplayName of default resolution
                stEffectiveResolutionDisplayName = (lmi as IPlaceholderLibManItem4).EffectiveResolution.DisplayName;
                bUnbound = true;
            }

            return bUnbound;
        }

        private string GetDisplayNameForPlaceholderItem(ILibManItem lmi)
        {
            if (lmi is IPlaceholderLibManItem && lmi.Name != null && lmi.Name.Length > 1 && lmi.Name.StartsWith("#"))
            {
                string displayName = string.Empty;
                if ((lmi as IPlaceholderLibManItem).EffectiveResolution != null)
                    displayName = (lmi as IPlaceholderLibManItem).EffectiveResolution.DisplayName;
                else if ((lmi as IPlaceholderLibManItem).DefaultResolution != null)
                    displayName = (lmi as IPlaceholderLibManItem).DefaultResolution;
                else
                    return lmi.Name;

                return lmi.Name.Substring(1) + " = " + displayName;
            }

            return string.Empty;
        }

        /// <summary>Cancels the update action.</summary>
        public void Cancel()
        {
        }

        /// <summary>Sets all items to newest version.</summary>
        /// <returns>Null if no changes where made. Otherwise a dictionary consisting of library display name and the new version, that has to be set.</returns>
        public Dictionary<string, string> SetAllItemsToNewestVersion()
        {
            Dictionary<string, string> libraryUpdateInfos = new Dictionary<string, string>();
            if (_treeTableView.Model == null)
            {
                return null;
            }

            for (int i = 0; i < _treeTableView.Model.Sentinel.ChildCount; i++)
            {
                PromptUpdateNode node = _treeTableView.Model.Sentinel.GetChild(i) as PromptUpdateNode;
                if (node != null)
                {
                    object currentVersion = node.GetValue(PromptUpdateModel.PromptUpdateModelColumns.Current);
                    object newVersion = node.GetValue(PromptUpdateModel.PromptUpdateModelColumns.Version);
                    if (currentVersion is ExactVersion && newVersion is Version)
                    {
                        ExactVersion currentExactVersion = currentVersion as ExactVersion;
                        Version newExactVersion = newVersion as Version;
                        if (currentExactVersion.ToString() != newExactVersion.ToString() && node.SetNewestVersion())
                        {
                            //No placeholder update
                            libraryUpdateInfos.Add(node.GetValue(PromptUpdateModel.PromptUpdateModelColumns.Name) + ": " + currentExactVersion.ToString(), newExactVersion.ToString());
                        }
                    }
                    else if (newVersion is string)
                    {
                        //Placeholder update
                        if (node.SetNewestVersion())
                            libraryUpdateInfos[(string)node.GetValue(PromptUpdateModel.PromptUpdateModelColumns.Name)] = (string)newVersion;
                    }
                }
            }
            if (libraryUpdateInfos.Count > 0)
            {
                return libraryUpdateInfos;
            }
            else
            {
                return null;
            }
        }

        /// <summary>Collects all relevant information.</summary>
        /// <returns>A collection containing desired information.</returns>
        private ICollection<UpdateInformation> GetLibraries()
        {
            // List that contains all libraries, for which updates are available
            LList<UpdateInformation> updateInformationCollection = new LList<UpdateInformation>();

            // create a list of the LibManObject objects that are available
            ICollection<ILibManObject> libManObjectList = GetLibManObjectList();
            if (libManObjectList.Count == 0)
            {
                return null;
            }

            // search in all libmanagers for the currently installed library managers
            // and search in all available library managers for maybe higher versions
            foreach (ILibManObject lmo in libManObjectList)
            {
                foreach (ILibManItem lmi in GetCandidateLibraries(lmo))
                {
                    // system libraries cannot be updated
                    if (lmi.SystemLibrary)
                        continue;

                    AbstractVersion currentVersion = null;
                    string useless = string.Empty;
                    string company = string.Empty;
                    string stDisplayNameToPass = string.Empty;
                    string stLibraryDisplayName = lmi.Name;

                    if (lmi is IManagedLibManItem)
                    {
                        Common.ParseDisplayName(lmi.Name, out useless, out currentVersion, out company);
                        stDisplayNameToPass = lmi.Name;
                    }
                    else if (lmi is IPlaceholderLibManItem)
                    {
                        string stResolution = string.Empty;
                        if (IsUnboundPlaceholder(lmi, out stResolution))
                        {
                            stLibraryDisplayName = stResolution;
                            Common.ParseDisplayName(stLibraryDisplayName, out useless, out currentVersion, out company);
                        }
                        else
                        {
                            stDisplayNameToPass = GetDisplayNameForPlaceholderItem(lmi);
                        }
                    }
                    else
                    {
                        continue;
                    }

                    LList<Version> availableVersions = new LList<Version>();
                    UpdateInformation updateInfo = null;

                    // if the hard coded lib manager contains a placeholder resolution for the default checkbox,
                    // then let the auto update suggest to resolve to this requirement
                    // using the global character "*" in this case
                    // collect vendor and title
                    string stTitle = string.Empty;
                    string stCompany = string.Empty;

                    // try to obtain a hard coded match for this lib manager item
                    string strHardCoded = HardCodedUpdateProvider.Singleton.LookForHardCodedLibrary(lmi.Name, out stTitle, out stCompany);

                    // iterate over all libraries
                    foreach (IManagedLibrary managedLibrary in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
                    {
                        // check for a hard coded filter condition
                        if (strHardCoded != string.Empty)
                        {
                            if (managedLibrary.Title == stTitle && managedLibrary.Company == stCompany)
                            {
                                updateInfo = new UpdateInformation(stDisplayNameToPass, new Version[] { NEWEST_VERSION }, strHardCoded);
                                break;
                            }
                            continue;
                        }
                        // Check whether an update is available or not
                        if (managedLibrary.Title == useless && managedLibrary.Company == company && currentVersion is ExactVersion && managedLibrary.Version > ((ExactVersion)currentVersion).ToVersion())
                        {
                            availableVersions.Add(managedLibrary.Version);
                        }
                    }

                    if (availableVersions.Count > 0)
                    {
                        // When updates and placeholder resolutions are filtered we need versions in order to init dialog
                        availableVersions.Sort();
                        updateInfo = new UpdateInformation(stLibraryDisplayName, availableVersions.ToArray(), string.Empty);
                    }

                    // update information for this library shall not be contained in the list at all, if already an information for this library only marked by the pure display name is given
                    // this will happen, because normally the existing libraries and the resolutions to update are both respected and put into the same list
                    bool bAdd = false;
                    if (updateInfo != null)
                    {
                        foreach (UpdateInformation info in updateInformationCollection)
                        {
                            if (info.DisplayName == updateInfo.DisplayName)
                            {
                                bAdd = true;
                            }
                        }
                        if (!bAdd)
                            updateInformationCollection.Add(updateInfo);
                    }
                }
            }
            return updateInformationCollection;
        }

        /// <summary>Collects all candidate libraries of the given ILibManObject.</summary>
        /// <param name="lmo">The lmo.</param>
        /// <returns></returns>
        private LHashSet<ILibManItem> GetCandidateLibraries(ILibManObject lmo)
        {
            string package;
            LHashSet<ILibManItem> candidateLibs = new LHashSet<ILibManItem>();
            // collect all non placeholder libraries
            ILibManItem[] libs = lmo.GetAllLibraries(false);
            if (libs != null)
            {
                foreach (ILibManItem lmi in libs)
                {
                    candidateLibs.Add(lmi);
                }
            }

            // only placeholder which can be resolved to a IManagedLibManItem are relevant
            // including unbound ones
            libs = lmo.GetAllLibraries(true);
            if (libs != null)
            {
                foreach (ILibManItem lmi in libs)
                {
                    if (lmi is IPlaceholderLibManItem && IsUnboundPlaceholder(lmi, out package) && !candidateLibs.Contains(lmi))
                    {
                        candidateLibs.Add(lmi);
                    }
                }
            }

            return candidateLibs;
        }

        /// <summary>Gets the library manager object list.</summary>
        /// <returns>List of lib manger object in the primary project</returns>
        private ICollection<ILibManObject> GetLibManObjectList()
        {
            LList<ILibManObject> libManObjectCollection = new LList<ILibManObject>();
            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] libManObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(primaryProjectHandle);
            foreach (Guid singleLibManObjectGuid in libManObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, singleLibManObjectGuid);
                if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                {
                    try
                    {
                        IMetaObject currentLibManMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(primaryProjectHandle, singleLibManObjectGuid);
                        libManObjectCollection.Add(currentLibManMetaObject.Object as ILibManObject);
                    }
                    catch { }
                }
            }
            return libManObjectCollection;
        }

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LibVersionSelectionControl));
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.label1 = new System.Windows.Forms.Label();
            this._noteLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _noteLabel
            // 
            resources.ApplyResources(this._noteLabel, "_noteLabel");
            this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
            this._noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._noteLabel.ForeColor = System.Drawing.Color.Blue;
            this._noteLabel.Name = "_noteLabel";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._noteLabel);
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(580, 486);
            this.Name = "LibVersionSelectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
