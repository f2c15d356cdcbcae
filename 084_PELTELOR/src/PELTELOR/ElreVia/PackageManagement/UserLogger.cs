using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// This class generates a more user-readable log of the installation 
    /// </summary>
    class UserLogger : IDisposable
    {
        /// <summary>
        /// Each state maps to one of three message families in the Get*InstallationText methods;
        /// None means the item produced no user-visible change and yields an empty string there.
        /// </summary>
        enum InstallationState
        {
            Installed,
            Overwritten,
            Identical,
            None
        }

        /// <summary>
        /// Required, since the constructor throws on null; the same instance is used to attach and
        /// later detach every handler, so it must not be replaced.
        /// </summary>
        IPackageInstallationContext _context;

        /// <summary>
        /// Collects every user-facing line for the run; its length decides whether a report file is
        /// offered at all.
        /// </summary>
        LStringBuilder _stringBuilder;

        /// <summary>
        /// Not validated here; a null or unwritable path only shows up when GetLogFile writes, and
        /// that failure is swallowed.
        /// </summary>
        string _stTempFile;


        /// <summary>
        /// Create an instance of this class
        /// </summary>
        /// <param name="context">The parent of this class</param>
        /// <param name="stTempFile">The physical file containing our file-based strings</param>
        public UserLogger(IPackageInstallationContext context,
                          string stTempFile)
        {

            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }

            _context = context;
            _stTempFile = stTempFile;
            _stringBuilder = new LStringBuilder();


            // Handlers are attached in the constructor, so lines are collected from this point on;
            // Dispose must be called to detach them, or the context keeps this instance alive and
            // keeps feeding it.
            AttachToEvents();
        }
        /// <summary>
        /// Create the user log file (if it is needed, ie was this installation real, did we install something?)
        /// </summary>
        /// <returns>The fully-qualified name of the user log. This name is:
        /// a) empty, if the user log is empty; or
        /// b) the fully-qualified name of the user log (the log has been written to a file), otherwise</returns>
        public string GetLogFile()
        {

            try
            {
                // The file is written even when the builder is empty, so an existing file at this
                // path is overwritten with an empty report.
                CreateLogfile();
            }
            catch (Exception)
            {
                // Any write failure turns into "no report" rather than failing the installation;
                // callers cannot tell a failed write from an empty log.
                return string.Empty;
            }

            //If we didn't install anything on this machine, then don't bother 
            //our user with an "installation report" that says just that...
            if (_stringBuilder.Length > 0)
            {
                // The check happens after the write, so the path is returned only when the file
                // holds at least one line.
                return _stTempFile;
            }

            return string.Empty;
        }

        #region IDisposable

        public void Dispose()
        {
            DetachFromEvents();
        }

        #endregion

        #region Write to file

        void CreateLogfile()
        {
            AuthFile.WriteAllText(_stTempFile, _stringBuilder.ToString());
        }

        #endregion

        #region Attach and Detach to events

        void DetachFromEvents()
        {
            _context.LogItemException -= OnLogItemException;
            _context.LogItemInfo -= OnLogItemInfo;

            // The handled-exception event exists only on the extended context interface; older
            // contexts simply produce no such lines.
            var context7 = _context as IPackageInstallationContext7;
            if (context7 != null)
            {
                context7.LogHandledItemException -= LogHandledItemException;
            }
        }

        void AttachToEvents()
        {
            _context.LogItemException += OnLogItemException;
            _context.LogItemInfo += OnLogItemInfo;

            // Must mirror the cast in DetachFromEvents so the same handler is removed from the
            // same object.
            var context7 = _context as IPackageInstallationContext7;
            if (context7 != null)
            {
                context7.LogHandledItemException += LogHandledItemException;
            }
        }

        void LogHandledItemException(object sender, LogHandledItemExceptionEventArgs e)
        {
            // Handled exceptions are recorded for every item, without the file- or path-based
            // filter that OnLogItemException applies.
            _stringBuilder.AppendLine(
                 string.Format(Strings.UserLogHandledException, Strings.Exception, e.ItemName, e.Exception.Message));
        }

        #endregion

        #region Event handlers

        void OnLogItemInfo(object sender, LogItemInfoEventArgs e)
        {
            // Only the three known, exact pattern texts yield a state; any other or reworded
            // pattern gives None.
            InstallationState state = GetState(e.Pattern);

            //If this item doesn't affect the computer (ie if it !is IFileBasedItem), then don't include it in the user log
            //If this item doesn't generate a new installation state (ie if state == InstallationState.None), then don't include it in the user log...
            //But, we will always respond to the event of the IItemShouldBeExecutedUnconditionally, since a) we want to mention 
            //these cases in the user log (example, a service-based item that has been restarted), and the messages for this event are DIFFERENT
            //than all other messages listed above
            if (((e.Item is IFileBasedItem) || 
                 (e.Item is IPathBasedItem)) && 
                (state != InstallationState.None) ||
                (e.Item is IItemShouldBeExecutedUnconditionally))
            {

                switch (e.Item.Kind)
                {
                    // These kinds are accepted by the filter but deliberately write nothing to the
                    // user log.
                    case ItemKind.IsolatedStorage:
                    case ItemKind.Compatibility:
                    case ItemKind.LibraryParameterDialog:
                    case ItemKind.ExtensionPackConfiguration:
                    case ItemKind.IECTypes:
                    case ItemKind.IECTask:
                    case ItemKind.EventLog:
                    case ItemKind.ExecutableLoader:
                    case ItemKind.TaskConfigurationPlaceholder:
                    case ItemKind.Base:
                    case ItemKind.NativeCustomAdd:
                    case ItemKind.NativeCustomIntegrate:
                    case ItemKind.Driver:
                    case ItemKind.BackgroundImage:
                    case ItemKind.WlaProxyFde:
                    case ItemKind.WlaDevice:
                    case ItemKind.Ajax:
                    case ItemKind.CustomProjectData:
                    case ItemKind.AtomProvider:
                    //IFileBasedItems which we don't yet handle
                        break;

                    case ItemKind.Native:
                        _stringBuilder.AppendLine(GetNativeInstallationText(state, e.Item));
                        break;

                    case ItemKind.Library:
                    case ItemKind.DeviceReference:
                        // The system device repository is looked up on every event rather than
                        // cached, so the name reflects the repository list at that moment.
                        DeviceObject.IRepositorySource deviceRepSource = 
                            Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
                        _stringBuilder.AppendLine(GetRepositoryInstallationText(state, deviceRepSource, e.Item));
                        break;

                    //IFileBasedItem which creates an entry in a repository

                    case ItemKind.VisualizationExtension:

                        // A VisualizationExtension that lacks the extended interface has no
                        // repository to name, so it is skipped silently.
                        var visualizationExt = e.Item as IVisualizationExtensionItem2;

                        if (visualizationExt == null)
                        {
                            break;
                        }

                        _stringBuilder.AppendLine(GetRepositoryInstallationText(state,
                                                                              visualizationExt.Repository,
                                                                              e.Item));

                        break;


                    case ItemKind.Library2:
                        // Library2 items are always reported against the Object kind of managed
                        // library repository, regardless of the item itself.
                        IManagedLibraryRepository managedLibraryRepos = 
                            APEnvironment.ManagedLibraryMgr.GetRepository(ManagedLibraryRepositoryKind.Object);
                        _stringBuilder.AppendLine(GetRepositoryInstallationText(state, 
                                                                                managedLibraryRepos.Name, 
                                                                                e.Item));
                        break;

                    case ItemKind.VisualizationStyle:
                        // Assumes at least one visual style repository source; an empty Sources
                        // list throws here, inside an event handler.
                        var visStyleRepSource = APEnvironment.VisualizationStylesRepository.Sources[0];
                        _stringBuilder.AppendLine(GetRepositoryInstallationText(state, visStyleRepSource, e.Item));
                        break;

                    //IFileBasedItems which should create an entry in a repository

                    case ItemKind.C:
                        break;

                    //IFileBasedItems

                    case ItemKind.File:

                        // File items are reported against their resolved target path; items that
                        // lack the extended file interface are skipped.
                        IFileItem5 fileItem = e.Item as IFileItem5;

                        if (fileItem == null)
                        {
                            break;
                        }

                        _stringBuilder.AppendLine(GetFileInstallationText(state,
                                                                        fileItem.GetTargetPath(_context),
                                                                        e.Item));
                        break;

                    case ItemKind.Folder:
                        IFolderItem folderItem = e.Item as IFolderItem;

                        if (folderItem == null)
                        {
                            break;
                        }

                        _stringBuilder.AppendLine(GetFileInstallationText(state,
                                                                         folderItem.GetTargetDirectory(_context, true),
                                                                         e.Item));
                        break;

                    case ItemKind.OnlineHelpMerge:
                        OnlineHelpMergeItem mergeItem = e.Item as OnlineHelpMergeItem;

                        if (mergeItem == null)
                        {
                            break;
                        }

                        _stringBuilder.AppendLine(GetFileInstallationText(state,
                                                                          mergeItem.GetTargetPath(_context),
                                                                          e.Item));
                        break;

                    case ItemKind.OnlineHelpFile:
                        OnlineHelpFileItem helpFileItem = e.Item as OnlineHelpFileItem;

                        if (helpFileItem == null)
                        {
                            break;
                        }

                        _stringBuilder.AppendLine(GetFileInstallationText(state,
                                                                          helpFileItem.GetTargetPath(),
                                                                          e.Item));
                        break;

                    case ItemKind.LanguageModule:
                        //Verified both LanguageItem and LanguageModuleItem are IPathBasedItems, but although
                        //we should be able to write an accurate log entry for this item type, we still think
                        //this entry is superfluous 

                        break;

                    case ItemKind.OnlineHelpStructure:
                        OnlineHelpStructureItem structureItem = e.Item as OnlineHelpStructureItem;

                        if (structureItem == null)
                        {
                            break;
                        }

                        _stringBuilder.AppendLine(GetFileInstallationText(state,
                                                                         structureItem.GetTargetPath(_context),
                                                                         e.Item));
                        break;


                    case ItemKind.ExternalCall:
                        //We handle this specially, because our subclass of IExternalCall, 
                        //ExternalCallItem, implements the IItemShouldBeExecutedUnconditionally interface
                        //when we don't install anything (ie. when OnLogItemInfo is in fact invoked on state
                        //InstallationState.None, which is the case indicatated below) - that is to say, when
                        //you have External Call files as the !only! items in a package (or install group),
                        //they will be installed on the target system, and executed. The way this works is
                        //that we call these items every time we are on a real (non-simulated) install, and 
                        //then they (the items) can detect if they need to be installed at all, and not install 
                        //anything if they !don't! need to be installed, or don't exist. But, the InfoStatus
                        //event will still be generated.
                        if ((e.Item is IItemShouldBeExecutedUnconditionally) && 
                            (e.Pattern == "==> Target item has been created.")) 
                        {
                            // The cast assumes every ExternalCall item implements
                            // IExternalCallItem; one that doesn't throws InvalidCastException.
                            _stringBuilder.AppendLine(GetExternalCallExecutionText((IExternalCallItem)e.Item));
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        string GetExternalCallExecutionText(IExternalCallItem item)
        {
            return string.Format(Strings.UserLogExternalCallExecuted,
                                 item.GetKindText(),
                                 item.Installation.FileName);
        }

        /// <summary>
        /// Based on the state of the InstallationState passed in, return a localized string that corresponds to this state,
        /// which is used as the user log text
        /// </summary>
        /// <param name="state">The installation state for the file</param>
        /// <param name="stFile">The full name of the file we are verifying the installation state for</param>
        /// <param name="item">The File-based installationitem, which we use to derive the file's itemstate</param>
        /// <returns>The state of the file, in localized string form</returns>
        string GetFileInstallationText(InstallationState state, string stFile, IItem item)
        {
            // An empty string from the default branch is still passed to AppendLine, adding a
            // blank line to the report.
            switch (state)
            {
                case InstallationState.Installed:
                    return string.Format(Strings.UserLogSuccessfullyCopiedTo,
                                         item.GetKindText(),
                                         item.GetDataText(),
                                         stFile);
                    

                case InstallationState.Identical:
                     return string.Format(Strings.UserLogAlreadyExistingAt,
                                          item.GetKindText(),
                                          item.GetDataText(),
                                          stFile);

                case InstallationState.Overwritten:
                    return string.Format(Strings.UserLogSuccessfullyOverwrittenAt,
                                         item.GetKindText(),
                                         item.GetDataText(),
                                         stFile);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Based on the state of the state passed in, return a localized string that corresponds to this state,
        /// which is used as the user log text
        /// </summary>
        /// <param name="state">The installation state for the file</param>
        /// <param name="source">The repository source for the repository whose state we are trying to write</param>
        /// <param name="item">The installationitem, which we use to derive the item's itemstate</param>
        /// <returns>The state of the file, in localized string form</returns>
        string GetRepositoryInstallationText(InstallationState state, 
                                              VisualStyles.IRepositorySource source,
                                              IItem item)
        {
            // Adapts the visual-styles repository source to the string-based overload; the three
            // overloads exist only because each source type exposes its name differently.
            return GetRepositoryInstallationText(state, source.Name, item);
        }

        /// <summary>
        /// Based on the state of the state passed in, return a localized string that corresponds to this state,
        /// which is used as the user log text
        /// </summary>
        /// <param name="state">The installation state for the file</param>
        /// <param name="source">The managed library repository source for the repository whose state we are trying to write</param>
        /// <param name="item">The installationitem, which we use to derive the item's itemstate</param>
        /// <returns>The state of the file, in localized string form</returns>
        string GetRepositoryInstallationText(InstallationState state,
                                              IManagedLibraryRepository source,
                                              IItem item)
        {
            return GetRepositoryInstallationText(state, source.Name, item);
        }

        /// <summary>
        /// Based on the state of the state passed in, return a localized string that corresponds to this state,
        /// which is used as the user log text
        /// </summary>
        /// <param name="state">The installation state for the file</param>
        /// <param name="stRepositoryName">The name of the repository whose state we are trying to write</param>
        /// <param name="item">The installationitem, which we use to derive the item's itemstate</param>
        /// <returns>The state of the file, in localized string form</returns>
        string GetRepositoryInstallationText(InstallationState state,
                                              string stRepositoryName,
                                              IItem item)
        {
            switch (state)
            {
                case InstallationState.Installed:
                    return string.Format(Strings.UserLogSuccessfullyInstalledInRepository,
                                         item.GetKindText(),
                                         item.GetDataText(),
                                         stRepositoryName);


                case InstallationState.Identical:
                    return string.Format(Strings.UserLogAlreadyExistingInRepository,
                                         item.GetKindText(),
                                         item.GetDataText(),
                                         stRepositoryName);

                case InstallationState.Overwritten:
                    return string.Format(Strings.UserLogSuccessfullyOverwrittenInRepository,
                                         item.GetKindText(),
                                         item.GetDataText(),
                                         stRepositoryName);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Based on the state of the state passed in, return a localized string that corresponds to this state,
        /// which is used as the user log text
        /// </summary>
        /// <param name="state">The installation state for the file</param>
        /// <param name="source">The repository source for the repository whose state we are trying to write</param>
        /// <param name="item">The installationitem, which we use to derive the item's itemstate</param>
        /// <returns>The state of the file, in localized string form</returns>
        string GetRepositoryInstallationText(InstallationState state,
                                              DeviceObject.IRepositorySource source,
                                              IItem item)
        {
            // The device repository exposes its name as RepositoryName rather than Name.
            return GetRepositoryInstallationText(state, source.RepositoryName, item);            
        }

        /// <summary>
        /// Based on the state of the InstallationState passed in, return a localized string that corresponds to this state,
        /// which is used as the user log text
        /// </summary>
        /// <param name="state">The installation state for the file</param>
        /// <param name="item">The native (IFileBasedItem) installationitem, which we use to derive the file's itemstate</param>
        /// <returns>The state of the file, in localized string form</returns>
        string GetNativeInstallationText(InstallationState state, IItem item)
        {
            // Native items have no path or repository, so the messages carry only kind and data
            // text.
            switch (state)
            {
                case InstallationState.Installed:
                    return string.Format(Strings.UserLogSuccessfullyInstalled,
                                         item.GetKindText(),
                                         item.GetDataText());


                case InstallationState.Identical:
                    return string.Format(Strings.UserLogItemAlreadyExisting,
                                         item.GetKindText(),
                                         item.GetDataText());

                case InstallationState.Overwritten:
                    return string.Format(Strings.UserLogItemSuccessfullyOverwritten,
                                         item.GetKindText(),
                                         item.GetDataText());

                default:
                    return string.Empty;
            }
        }

        InstallationState GetState(string stPattern)
        {
            var state = InstallationState.None;

            // Matching is exact and case-sensitive against untranslated pattern text; it must stay
            // in step with the text the context raises, including the "==> " prefix.
            switch (stPattern)
            {
                case "Source item is identical to target item.":
                    state = InstallationState.Identical;
                    break;

                case "==> Target item has been overwritten.":
                    state = InstallationState.Overwritten;
                    break;

                case "==> Target item has been created.":
                    state = InstallationState.Installed;
                    break;
            }

            return state;
        }

        void OnLogItemException(object sender, LogItemExceptionEventArgs e)
        {
            // Unhandled exceptions are reported only for items that affect the file system; others
            // appear only in the technical log.
            if (e.Item is IFileBasedItem || e.Item is IPathBasedItem)
            {
                _stringBuilder.AppendLine(string.Format("{0}: {1}",
                                                        e.Item.GetDataText(),
                                                        e.Exception.Message));
            }
        }

        #endregion
    }
}
