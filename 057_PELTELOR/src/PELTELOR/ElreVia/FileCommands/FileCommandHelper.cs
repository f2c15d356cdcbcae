#define DEBUG 

namespace PELTELOR.ElreVia.FileCommands
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;

    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.OptionPages;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Security;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.VersionCompatibilityManager;
    using PELTELOR.ElreVia.WorkspaceObject;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.VisualElemRepository.Profiles;
    using PELTELOR.ElreVia.Core.Options;

    /// <summary>
    /// Class to contain all the shared command implementations
    /// </summary>
    internal abstract class FileCommandHelper
    {
        #region fields
        /// <summary>Command line option: Name of project file that shall be opened</summary>
        public static readonly string CMDLINE_OPTION_PROJECT;
        /// <summary>Command line option: Name of project archive file that shall be opened</summary>
        public static readonly string CMDLINE_OPTION_PROJECTARCHIVE;

        /// <summary>Guid of the navigator factory of the device navigator</summary>
        public static readonly Guid GUID_DEVICENAVIGATORFACTORY;
        /// <summary>Guid of a navigator factory of the pous navigator</summary>
        public static readonly Guid GUID_POUSNAVIGATORFACTORY;
        private static readonly Guid GUID_OBJECTMANAGERPLUGIN;
        private static readonly Guid GUID_WORKSPACEOBJECT;
        private static readonly Guid GUID_PROJECTINFOOBJECT;
        public static readonly Guid GUID_EXTRACTARCHIVECOMMAND;
        public static readonly Guid GUID_FILESAVEASCOMMAND;
        public static readonly Guid GUID_PROJECTINFOCOMMAND;
        private static readonly Lazy<ICustomInformationalProfileService> cips;
        private static readonly Version V3_3_0_0;

        public static ICustomInformationalProfileService CustomInformationalProfileService
        {
            get
            {
                return cips.Value;
            }
        }

        /// <summary>A flag showing that the autosave function is currently performed.</summary>
        private static bool s_bDuringAutoSave;
        #endregion
        #region constructor
        /// <summary>
        /// Initializes the <see cref="FileCommandHelper"/> class.
        /// </summary>
        static FileCommandHelper()
        {
            CMDLINE_OPTION_PROJECT = "project";
            CMDLINE_OPTION_PROJECTARCHIVE = "projectarchive";
            GUID_DEVICENAVIGATORFACTORY = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
            GUID_POUSNAVIGATORFACTORY = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
            GUID_OBJECTMANAGERPLUGIN = new Guid("{56184F7C-712C-49ca-B23C-CB85F35E8C54}");
            GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
            GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
            GUID_EXTRACTARCHIVECOMMAND = new Guid("{82CFEC92-88B8-4c43-803D-839D2905E589}");
            GUID_FILESAVEASCOMMAND = new Guid("{6D0D9CC5-67A2-46fd-9D29-FDFA326321E5}");
            GUID_PROJECTINFOCOMMAND = new Guid("{4581A3AE-8888-4afa-8C65-4DB81CB66597}");
            cips = new Lazy<ICustomInformationalProfileService>(() => APEnvironment.CreateCustomInformationalProfileService());
            V3_3_0_0 = new Version("3.3.0.0");

            // These handlers are attached once when the class is first used and stay attached for
            // the life of the process.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            if (APEnvironment.Engine.Projects is IProjects5)
                ((IProjects5)APEnvironment.Engine.Projects).QueryProjectConcurrentlyUsed += OnQueryProjectConcurrentlyUsed;
            APEnvironment.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
            APEnvironment.OnlineMgr.BeforeApplicationDownload += OnBeforeApplicationDownload;
        }
        #endregion
        #region public methods
        #region new / save / save as / open project
        /// <summary>
        /// Executes the "new project" command.
        /// Closes the primary project (if any) and creates a new project instead.
        /// Empty project name is allowed.
        /// </summary>
        /// <param name="stTemplate">Name of the project template. <c>null</c> for empty project.</param>
        /// <param name="stProjectName">Name of the project (empty string allowed).</param>
        /// <param name="stProjectLocation">The directory, where the project file is stored.</param>
        /// <param name="versionUpdateFlags">The version update flags, that are applied to the VersionCompatibilityManager,
        /// or <c>null</c> to use the default version update flags.</param>
        /// <returns>success of operation</returns>
        public static bool NewProject(string stTemplate, string stProjectName, string stProjectLocation, VersionUpdateFlags? versionUpdateFlags)
        {
            if (stProjectName == null)
                throw new ArgumentNullException("stProjectName");
            if (stProjectLocation == null)
                throw new ArgumentNullException("stProjectLocation");

            // close current project
            if (!FileCommandHelper.CloseProject(true))
                return false;

            PELTELOR.ElreVia.Core.IProject project = null;
            bool bCreatedProject = false;
            try
            {
                // Create the project object -> This project is the new primary project.
                if (stTemplate == null)
                {
                    project = APEnvironment.Engine.Projects.CreateProject(stProjectLocation, stProjectName,
                        new Guid[] {
                            ProjectAttributes.Primary,
                            ProjectAttributes.ProvidesLanguageModel,
                        });
                    Debug.Assert(project != null);

                    // check if the project file already exists
                    if (AuthFile.Exists(project.Path))
                    {
                        // ask the user whether to overwrite the project
                        string stLongMessage = FileCommands.Properties.Resources.ProjectAlreadyExists;
                        PromptResult result = APEnvironment.MessageService.Prompt(stLongMessage, PromptChoice.YesNo, PromptResult.No, "ProjectAlreadyExists");
                        // Only an explicit No cancels; the project object already exists at this
                        // point and is closed in the finally block.
                        if (result == PromptResult.No)
                            return false;
                    }
                }
                else
                {
                    // create an instance of the project template...
                    ProjectTemplate template = ProjectTemplate.CreateProjectTemplate(stTemplate);
                    Debug.Assert(template != null);
                    // ...and execute it
                    project = template.Execute(stProjectName, stProjectLocation);
                    if (project == null)
                        return false;
                }
                Debug.Assert(project != null);

                // If specific flags were passed, apply them with automatic version updates disabled.
                // Otherwise use the default flags.
                IVersionCompatibilityManager2 mgr = APEnvironment.VersionCompatibilityMgrOrNull;
                if (mgr != null)
                {
                    if (versionUpdateFlags.HasValue)
                    {
                        // Explicit flags always get NoAutomaticVersionUpdate added, so a caller
                        // cannot turn on automatic updates this way; passing null is the only
                        // route to the default flags.
                        versionUpdateFlags = versionUpdateFlags.Value | VersionUpdateFlags.NoAutomaticVersionUpdate;
                        mgr.SetVersionUpdateFlags(versionUpdateFlags.Value);
                    }
                    else
                    {
                        mgr.SetVersionUpdateFlags(VersionUpdateFlags.Default);
                    }
                }

                // Every project that provides a language model is finished loading, not only the
                // new one, so that libraries loaded alongside are complete before options are
                // stored.
                foreach (PELTELOR.ElreVia.Core.IProject p in APEnvironment.Engine.Projects.Projects)
                {
                    if (p.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                        APEnvironment.ObjectMgr.FinishLoadProject(p.Handle);
                }

                #region store the project options in the workspace object, if the project contains one
                if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, GUID_WORKSPACEOBJECT))
                {
                    // find the highest available compiler version
                    Version highestVersion = null;
                    // With no available compiler versions highestVersion stays null and is passed
                    // on as null.
                    foreach (Version v in APEnvironment.CompilerVersionMgr.AvailableCompilerVersionsOEMFilteredNotReplaced)
                    {
                        if (highestVersion == null || v > highestVersion)
                            highestVersion = v;
                    }
                    APEnvironment.CompilerVersionMgr.SetCompilerVersion(highestVersion);

                    // Use the newest visualization profile
                    IVisualizationProfile visualizationProfile = APEnvironment.VisuProfileMgrOrNull?.FindNewestProfile();
                    if (visualizationProfile != null)
                        APEnvironment.VisuProfileMgrOrNull.ActiveProfile = visualizationProfile;

                    // get the memory object
                    IMetaObject wsMetaObj = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, GUID_WORKSPACEOBJECT);
                    // create a stream
                    MemoryStream strm = new MemoryStream();
                    // save all options
                    APEnvironment.OptionStorage.Save(PELTELOR.ElreVia.Core.Options.OptionRoot.Project, strm);
                    // ToArray below still works on a closed MemoryStream, so closing it first does
                    // not lose the saved option data.
                    strm.Close();
                    // set the memory object
                    IWorkspaceObject wsObj = wsMetaObj.Object as IWorkspaceObject;
                    Debug.Assert(wsObj != null);
                    wsObj.OptionData = strm.ToArray();
                    // save the memory object
                    APEnvironment.ObjectMgr.SetObject(wsMetaObj, true, null);
                    // The language model is cleared after new options are stored so that nothing
                    // compiled under the previous settings is reused.
                    ClearLanguageModel();
                }
                #endregion

                // The backup is created before saving; if it fails the save is not attempted and
                // the method reports failure.
                if (CreateBackupFile(project.Path) && RawProjectSave(project, APEnvironment.Profile, APEnvironment.ProfileName, false, false))
                {
                    OptionsHelper.PickList.Add(project.Path, false);
                    bCreatedProject = true;
                    return true;
                }
                else
                {
                    // Operation cancelled or save failed.
                    return false;
                }
            }
            catch (SilentOperationCancelledException)
            {
                // NOP
                return false;
            }
            catch (Exception exc)
            {
                string stMessage = string.Format(FileCommands.Properties.Resources.CreateProjectFailed, exc.Message);
                APEnvironment.MessageService.Error(stMessage, "CreateProjectFailed", exc);
                return false;
            }
            finally
            {
                // The flag is set only on the success path, so every early return, failure or
                // exception closes the half-created project without asking about unsaved changes.
                if (!bCreatedProject && project != null)
                {
                    // creation failed, close the project but don't give the user the chance to cancel (for unsaved changes)
                    project.Close();
                }
            }
        }

        /// <summary>
        /// Globally clears the compiled language model if a compile engineering service is available at all.
        /// </summary>
        internal static void ClearLanguageModel()
        {
            if (APEnvironment.Engine.CommandManager is ICommandManager2)
                ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(APEnvironment.CleanAllCommandTypeGuid, "--force");
            else
                APEnvironment.CreateCleanAllCommand()?.ExecuteBatch(new string[] { "--force" });
        }

        /// <summary>
        /// Open a project and create the appropriate navigators in the view repository
        /// </summary>
        /// <param name="stPath">the path of the project to open</param>
        /// <param name="readOnly">true to open the project in read only mode</param>
        /// <param name="converterOrFilterGuid">the guid of a project converter or file filter</param>
        /// <returns><c>true</c> on success</returns>
        public static bool OpenProject(string stPath, bool readOnly, Guid converterOrFilterGuid)
        {
            // close current project
            if (FileCommandHelper.CloseProject(true) == false)
                return false;

            try
            {
                PELTELOR.ElreVia.Core.IProject project = null;
                bool bMarkProjectAsDirty = false;
                bool bProjectOpened = false;
                Guid[] openParams;
                if (readOnly)
                {
                    openParams = new Guid[] {
                        ProjectAttributes.Primary,
                        ProjectAttributes.ProvidesLanguageModel,
                        ProjectAttributes.ReadOnly,
                    };
                }
                else
                {
                    openParams = new Guid[] {
                        ProjectAttributes.Primary,
                        ProjectAttributes.ProvidesLanguageModel,
                    };
                }

                if (converterOrFilterGuid == Guid.Empty)
                {
                    // the file to open depends on the answer to the autosave question
                    string stAutoSavedFileToOpen = HandleAutoSaveFile(stPath);
                    if (stAutoSavedFileToOpen != null)
                    {
                        project = APEnvironment.Engine.Projects.OpenProject(stAutoSavedFileToOpen, openParams);
                        // When the user picks the autosave file the project is marked dirty,
                        // because its content differs from the file at stPath that it will later
                        // be saved to.
                        bMarkProjectAsDirty = (stAutoSavedFileToOpen != stPath);
                        Debug.Assert(project != null);
                        // The path is reset to the real project file so a later save never
                        // overwrites the autosave file instead.
                        project.Path = stPath;
                        bProjectOpened = true;
                    }
                    else
                        return false;
                }
                else
                {
                    IProjectConverterFactory converterOrNull = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.GetFactory(converterOrFilterGuid);
                    if (converterOrNull != null)
                    {
                        string stNewPath = stPath;
                        // The imported project gets a new file name next to the source with an
                        // extension chosen by project type; anything other than project or library
                        // ends in '.~project'.
                        if (converterOrNull.ProjectType == ProjectType.Project)
                            stNewPath = Path.ChangeExtension(stNewPath, ".project");
                        else if (converterOrNull.ProjectType == ProjectType.Library)
                            stNewPath = Path.ChangeExtension(stNewPath, ".library");
                        else
                            stNewPath = Path.ChangeExtension(stNewPath, ".~project");
                        project = APEnvironment.Engine.Projects.ImportProject(stPath, stNewPath, converterOrFilterGuid, openParams);
                    }
                    else
                    {
                        try
                        {
                            APEnvironment.CreateAdditionalFileOpenDialogFilter(converterOrFilterGuid).Open(stPath);
                            project = APEnvironment.Engine.Projects.PrimaryProject;
                            if (project == null)
                                return false;

                            // The read-only attribute is applied after opening because a file
                            // filter opens the project itself without the attribute list.
                            if (readOnly && project is IProject6)
                                ((IProject6)project).SetReadOnlyAttribute();
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                Debug.Assert(project != null);

                if (bMarkProjectAsDirty)
                    project.SetDirty();
                // pick list
                if (bProjectOpened)
                    OptionsHelper.PickList.Add(stPath, readOnly);

                return true;
            }
            catch (CancelledByUserException excCancelled)
            {
                // A user cancel is rethrown so the caller can tell it apart from a failure
                // reported by returning false.
                throw excCancelled;
            }
            catch (Exception ex)
            {
                // File-system and password errors are rethrown for the caller to report; the
                // remaining types are reported here and turned into false.
                if (ex is FileNotFoundException || ex is PathTooLongException || ex is DirectoryNotFoundException || ex is UnauthorizedAccessException || ex is NotSupportedException || ex is WrongEncryptionPasswordException || ex is IOException)
                {
                    throw ex;
                }
                if (ex is ProjectSaveException)
                {
                    APEnvironment.MessageService.Error(ex.Message, "ProjectSaveException");
                    return false;
                }
                else if (ex is DongleRequiredException)
                {
                    DongleRequiredDialog _dlg = new DongleRequiredDialog();
                    _dlg.Initialize(stPath, ((DongleRequiredException)ex).DongleEncryption);
                    _dlg.ShowDialog(APEnvironment.FrameForm);
                    return false;
                }
                else if (ex is X509UsageException)
                {
                    APEnvironment.MessageService.Error(FileCommands.Properties.Resources.OpenProjectFailedSimple + Environment.NewLine + ex.Message, "OpenProjectFailed_X509UsageException");
                    return false;
                }
                else if (ex is ProjectConcurrentlyInUseException)
                {
                    // already handled by ProjectConcurrentlyUsed
                    if (!((ProjectConcurrentlyInUseException) ex).Handled)
                        APEnvironment.MessageService.Error(ex.Message, "ProjectConcurrentlyInUse");
                    return false;
                }
                else if (!(ex is SilentOperationCancelledException))
                {
                    APEnvironment.MessageService.Error(FileCommands.Properties.Resources.OpenProjectFailed, "OpenProjectFailed");
                    return false;
                }
                else
                {
                    // Was silent
                    // NOP
                    return false;
                }
            }
        }

        private static string HandleAutoSaveFile(string stPath)
        {
            string stAutoSaveFileName = GetAutoSaveFileName(stPath);
            // The prompt needs a frame to show the dialog; without a frame the autosave file is
            // ignored and the regular file is opened.
            if (AuthFile.Exists(stAutoSaveFileName) && APEnvironment.Engine.Frame != null)
            {
                string stFileName = Path.GetFileName(stPath);
                string stDirectoryName = Path.GetDirectoryName(stPath);
                DateTime lastProjSave = AuthFile.GetLastWriteTime(stPath);
                DateTime lastAutoSave = AuthFile.GetLastWriteTime(stAutoSaveFileName);

                AutoSaveBackupDialog dlg = new AutoSaveBackupDialog();
                dlg.Initialize(stFileName, stDirectoryName, lastProjSave, lastAutoSave);

                if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    if (dlg.OpenBackup)
                        return stAutoSaveFileName;
                    else
                        return stPath;
                }
                else
                {
                    // cancelled
                    return null;
                }
            }
            
            return stPath;
        }
        #region imports / converters

        /// <summary>
        /// Convert a project of an older format to the current format by means of a project converter
        /// </summary>
        /// <param name="stPath">the path of the project to convert</param>
        /// <param name="bEnable23Device">true to enable 2.3 device conversion</param>
        /// <param name="bPrimary">true if the converted project should be the primary project</param>
        /// <returns>the path of the converted project, or <c>null</c> if the conversion was cancelled or failed</returns>
        public static string ConvertOldProjectFormat(string stPath, bool bEnable23Device, bool bPrimary)
        {
            ConvertDialog dlg = new ConvertDialog();
            dlg.Initialize(stPath, bEnable23Device);
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                if (dlg.Convert)
                {
                    IProjectConverterFactory factory = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.GetFactory(dlg.FactoryGuid);
                    Debug.Assert(factory != null);

                    string stNewPath = stPath;
                    if (factory.ProjectType == ProjectType.Project)
                        stNewPath = Path.ChangeExtension(stNewPath, ".project");
                    else if (factory.ProjectType == ProjectType.Library)
                        stNewPath = Path.ChangeExtension(stNewPath, ".library");
                    else
                        stNewPath = Path.ChangeExtension(stNewPath, ".~project");

                    try
                    {
                        // start the conversion
                        if (bPrimary)
                            APEnvironment.Engine.Projects.ImportProject(stPath, stNewPath, dlg.FactoryGuid, ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel);
                        else
                            APEnvironment.Engine.Projects.ImportProject(stPath, stNewPath, dlg.FactoryGuid);

                        return stNewPath;
                    }
                    catch (SilentOperationCancelledException)
                    {
                        return null;
                    }
                    catch (Exception ex)
                    {
                        string stMessage;
                        if (ex.Message != null && ex.Message.Length > 0)
                            stMessage = string.Format(FileCommands.Properties.Resources.ConvertProjectFailedWithReason, ex.Message);
                        else
                            stMessage = FileCommands.Properties.Resources.ConvertProjectFailed;
                        APEnvironment.MessageService.Error(stMessage, "ConvertOldProjectFormatError", ex);

                        // A partial conversion still returns the new path after the error message,
                        // so the caller can open what was converted.
                        if (ex is ProjectConversionFailedException && ((ProjectConversionFailedException)ex).Partially)
                            return stNewPath;
                        else
                            return null;
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error("Not implemented yet.", "NotImplementedYet");
                    return null;
                }
            }
            else
            {
                // cancelled
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Prompt, if dirty, and close the primary project.
        /// </summary>
        /// <param name="bAllowCancel">if true the operation may be cancelled</param>
        /// <returns>success of operation</returns>
        public static bool CloseProject(bool bAllowCancel)
        {
            PELTELOR.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                // Uncommitted view edits are committed before the dirty flag is read, so they
                // count as unsaved changes.
                DirtyState state = GetDirtyState(project, true, bAllowCancel);
                if (state == DirtyState.Cancelled)
                {
                    return false;
                }
                if (state == DirtyState.Dirty)
                {
                    string stLongMessage = FileCommands.Properties.Resources.ProjectUnsavedChanges;
                    PromptChoice choice = (bAllowCancel ? PromptChoice.YesNoCancel : PromptChoice.YesNo);
                    switch (APEnvironment.MessageService.Prompt(stLongMessage, choice, PromptResult.Yes, "ProjectUnsavedChanges"))
                    {
                        case PromptResult.Yes:
                            // save changes
                            if (!(project is IProject6) || ((IProject6) project).GetWriteProtectionMode() == ProjectWriteProtectionMode.Generally)
                            {
                                if (!CreateBackupFile(project.Path) || !RawProjectSave(project, null, null, true, true))
                                {
                                    return false;
                                }
                                if (project is IProject5)
                                    ((IProject5) project).ExplicitlySaved = true;
                            }
                            else
                            {
                                ICommandManager3 cmdMgr = APEnvironment.Engine.CommandManager as ICommandManager3;
                                if (cmdMgr == null)
                                    return false;
                                try
                                {
                                    string[] commandArgs = cmdMgr.CreateStandardCommandBatchArguments(FileCommandHelper.GUID_FILESAVEASCOMMAND, false);
                                    if (commandArgs == null)
                                        return false;
                                    
                                    cmdMgr.ExecuteCommand(FileCommandHelper.GUID_FILESAVEASCOMMAND, commandArgs);
                                }
                                catch (Exception ex)
                                {
                                    APEnvironment.MessageService.Error(ex.Message, "FileSaveAsError", ex);
                                    return false;
                                }
                            }
                            break;
                        case PromptResult.No:
                            break;
                        default:
                            // cancel or close button
                            return false;
                    }
                }

                // now close the project
                if (project.Close())
                {
                    // The autosave file is removed only after a successful close, so a failed
                    // close keeps the recovery copy.
                    RemoveAutoSaveFile(project.Path);
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Saves the primary project.
        /// </summary>
        /// <param name="profile">the profile to save it with or <c>null</c></param>
        /// <param name="stProfileName">the name of the profile to save it with or <c>null</c></param>
        /// <returns>success of operation</returns>
        public static bool SaveProject(Profile profile, string stProfileName)
        {
            PELTELOR.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                try
                {
                    if (!CreateBackupFile(project.Path) || !RawProjectSave(project, profile, stProfileName, true, true))
                    {
                        return false;
                    }

                    // After a real save the autosave copy is outdated and is deleted.
                    RemoveAutoSaveFile(project.Path);
                    return true;
                }
                catch (SilentOperationCancelledException)
                {
                    // NOP
                    // user pressed 'cancel'
                    return false;
                }
                catch (X509UsageException exc)
                {
                    string stMessage = FileCommands.Properties.Resources.SaveProjectOkButSignatureFailed + Environment.NewLine + exc.Message;
                    APEnvironment.MessageService.Warning(stMessage, "SaveProjectOkButSignatureFailed");
                    // but saved
                    return true;
                }
                catch (Exception ex)
                {
                    string stMessage = string.Format(FileCommands.Properties.Resources.SaveProjectFailed, ex.Message);
                    APEnvironment.MessageService.Error(stMessage, "SaveProjectFailed", ex);
                    return false;
                }
            }
            else
            {
                // nothing to save
                return true;
            }
        }

        private static bool RawProjectSave(PELTELOR.ElreVia.Core.IProject project, Profile profile, string stProfileName, bool bCheckDifferentProfile, bool checkSufficientLibraryInfo)
        {
            // Without save permission the method fails before any dialog or file change.
            if (APEnvironment.Engine.CommandManager is ICommandManager4 && !((ICommandManager4) APEnvironment.Engine.CommandManager).CheckPermission(FileSaveCommand.TypeGuid, false))
            {
                return false;
            }
            if (APEnvironment.Engine.Frame != null)
            {
                if (AuthFile.Exists(project.Path) && (AuthFile.GetAttributes(project.Path) & FileAttributes.ReadOnly) != 0)
                {
                    SaveOfReadOnlyFileDialog dlg = new SaveOfReadOnlyFileDialog();
                    dlg.Initialize(project.Path);
                    if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        if (dlg.Overwrite)
                        {
                            // Only the read-only bit is cleared; other file attributes are kept.
                            AuthFile.SetAttributes(project.Path, AuthFile.GetAttributes(project.Path) & ~FileAttributes.ReadOnly);
                        }
                        else
                        {
                            string stTitle = FileCommands.Properties.Resources.FileSaveTitle;
                            string stPath = APEnvironment.Engine.Projects.PrimaryProject.Path;

                            if (DisplayStandardSaveFileAsDialog(stTitle, ref stPath, out stProfileName))
                            {
                                profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
                                // The save is redirected to the path the user chose, and the
                                // result of that Save As becomes the result here.
                                return SaveProjectAs(stPath, profile, stProfileName);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                // check for incomplete library information
                bool leave;
                // Abort runs the project information command and then loops to check again; Ignore
                // saves anyway; any other answer cancels the save.
                do
                {
                    leave = false;

                    // The prompt is skipped when the check is off, the information is complete, or
                    // the command manager cannot run the project information command.
                    if (!checkSufficientLibraryInfo || HasSufficientLibraryInformation(project) || !(APEnvironment.Engine.CommandManager is ICommandManager2))
                        break;

                    switch (APEnvironment.MessageService.Prompt(FileCommands.Properties.Resources.IncompleteLibraryInformation, PromptChoice.AbortRetryIgnore, PromptResult.Abort, "IncompleteLibraryInformation"))
                    {
                        case PromptResult.Abort:
                            ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(FileCommandHelper.GUID_PROJECTINFOCOMMAND);
                            break;
                        case PromptResult.Ignore:
                            leave = true;
                            break;
                        default:
                            return false;
                    }
                }
                while (!leave);
            }

            // Check for profile change
            Profile oldProfile; string stOldProfileName;
            if (bCheckDifferentProfile && project is IProject4)
            {
                // get the old profile...
                project.GetProfile(out oldProfile, out stOldProfileName);
                // compare the new one...
                if (profile == null || oldProfile == null || profile.Equals(oldProfile))
                    // save immediately if the profile did not change
                    return project.Save();
                else
                    return ((IProject4)project).Save(profile, stProfileName);
            }
            else
            {
                return project.Save();
            }
        }
        
        /// <summary>
        /// Saves the primary project - auto saving.
        /// </summary>
        /// <returns>success of operation</returns>
        public static bool AutoSaveProject()
        {
            // is already auto saving
            if (s_bDuringAutoSave)
                return true;

            PELTELOR.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null && project.Dirty)
            {
                string stOriginalFilename = project.Path;
                try
                {
                    // no dialogs
                    s_bDuringAutoSave = true;
                    if (APEnvironment.Engine.Frame != null)
                        APEnvironment.FrameForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    // save the project into the autosave file
                    project.Path = GetAutoSaveFileName(project.Path);
                    return RawProjectSave(project, null, null, false, false);
                }
                catch (SilentOperationCancelledException)
                {
                    // NOP
                    // user pressed 'cancel'
                    return false;
                }
                catch (Exception ex)
                {
                    string stMessage = string.Format(FileCommands.Properties.Resources.SaveProjectFailed, ex.Message);
                    APEnvironment.MessageService.Error(stMessage, "SaveProjectFailed", ex);
                    return false;
                }
                finally
                {
                    project.Path = stOriginalFilename ;
                    // autosaved files are not yet saved officially.
                    project.SetDirty();
                    if (APEnvironment.Engine.Frame != null)
                        APEnvironment.FrameForm.Cursor = System.Windows.Forms.Cursors.Default;
                    s_bDuringAutoSave = false;
                }
            }
            else
            {
                // nothing to save
                return true;
            }
        }

        /// <summary>
        /// Save the primary project with another name
        /// </summary>
        /// <param name="stPath">the path of the copy</param>
        /// <param name="profile">the profile to save it with or <c>null</c></param>
        /// <param name="stProfileName">the name of the profile to save it with or <c>null</c></param>
        /// <returns><c>true</c> if the project was saved successful</returns>
        public static bool SaveProjectAs(string stPath, Profile profile, string stProfileName)
        {
            PELTELOR.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                string stOldPath = project.Path;
                bool bErrorHappened = false;
                try
                {
                    project.Path = stPath;
                    // The path is set before saving because the save writes to project.Path; it is
                    // rolled back only when an error is recorded.
                    bool bSaveSucceded = CreateBackupFile(stPath) && RawProjectSave(project, profile, stProfileName, true, true);
                    // The language model is told about the new path whether or not the save
                    // succeeded.
                    APEnvironment.LanguageModelMgr.OnSaveProjectAs(stOldPath, stPath);
                    if (bSaveSucceded)
                    {
                        OptionsHelper.PickList.Add(stPath, false);
                        RemoveAutoSaveFile(stPath);

                        return true;
                    }
                    else
                    {
                        bErrorHappened = true;
                        return false;
                    }
                }
                catch (SilentOperationCancelledException)
                {
                    // NOP
                    bErrorHappened = true;
                    return false;
                }
                catch (Exception ex)
                {
                    string stMessage = string.Format(FileCommands.Properties.Resources.SaveProjectFailed, ex.Message);
                    APEnvironment.MessageService.Error(stMessage, "SaveProjectFailed", ex);
                    bErrorHappened = true;
                    return false;
                }
                finally
                {
                    if (bErrorHappened)
                    {
                        // rollback
                        project.Path = stOldPath;
                    }
                }
            }
            else
            {
                // nothing to save
                return true;
            }
        }

        /// <summary>
        /// Create a backup file (*.backup) of the specified file if enabled in the options
        /// </summary>
        /// <param name="stPath">the file to back up</param>
        /// <returns>success of operation</returns>
        private static bool CreateBackupFile(string stPath)
        {
            Debug.Assert(stPath != null);

            try
            {
                if (OptionsHelper.CreateBackup && AuthFile.Exists(stPath))
                {
                    // Only one backup is kept; an existing '.backup' file is deleted first because
                    // Copy with overwrite false would fail otherwise.
                    string stBackupPath = Path.ChangeExtension(stPath, ".backup");
                    if (AuthFile.Exists(stBackupPath))
                        AuthFile.Delete(stBackupPath);

                    AuthFile.Copy(stPath, stBackupPath, false);
                }

                return true;
            }
            catch (SilentOperationCancelledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                string stMessage = string.Format(FileCommands.Properties.Resources.BackupFileCreationFailed, ex.Message);
                APEnvironment.MessageService.Error(stMessage, "BackupFileCreationFailed", ex);
                return false;
            }
        }
        #endregion

        #region standard open / save as
        /// <summary>
        /// Shows a dialog, where the user selects a file to open
        /// </summary>
        /// <param name="stTitle">the title of the dialog</param>
        /// <param name="stFileName">the file that the user has selected</param>
        /// <param name="converterFactoryOrFilterGuid">the guid of the converter or file filter</param>
        /// <param name="readOnly">true if the user has choosen to open the file in read only mode</param>
        /// <returns><c>true</c> if the user has selected a file and pressed ok</returns>
        public static bool DisplayStandardOpenFileDialog(string stTitle, out string stFileName, out Guid converterFactoryOrFilterGuid, out bool readOnly)
        {
            FileOpenFilterCollection filters = new FileOpenFilterCollection();
            filters.AddProject();
            // with simplified library handling there is no separate library filter
            if (!SimplifiedLibraryHandling)
                filters.AddLibrary();
            foreach (IAdditionalFileOpenDialogFilter additionalFilter in APEnvironment.CreateAdditionalFileOpenDialogFilters())
            {
                filters.AddFilter(additionalFilter);
            }
            foreach (IProjectConverterFactory factory in APEnvironment.ObjectMgr.ProjectConverterFactoryManager.Factories)
            {
                try
                {
                    filters.AddConverter(factory);
                }
                catch
                {
                }
            }

            OPENFILENAME ofn = new OPENFILENAME();
            ofn.lStructSize = Marshal.SizeOf(ofn);
            ofn.hwndOwner = APEnvironment.FrameForm.Handle;
            ofn.lpstrFilter = filters.GetFilterText();
            ofn.nFilterIndex = OptionsHelper.OpenProjectFilterIndex;
            // The file buffer length reuses the OFN_FILEMUSTEXIST value, 0x1000 = 4096 characters,
            // so the buffer and nMaxFile must stay equal or the native dialog can write past the
            // string.
            ofn.lpstrFile = new string('\0', OFN_FILEMUSTEXIST);
            ofn.nMaxFile = OFN_FILEMUSTEXIST;
            ofn.lpstrInitialDir = OptionsHelper.OpenProjectInitialDirectory;
            ofn.lpstrTitle = stTitle;
            ofn.Flags = OFN_PATHMUSTEXIST | OFN_FILEMUSTEXIST;
            ofn.lpstrDefExt = "project";

            if (GetOpenFileName(ofn))
            {
                // copy out values
                stFileName = ofn.lpstrFile;
                readOnly = (ofn.Flags & OFN_READONLY) != 0;

                // The native dialog reports a one-based filter index, while the filter collection
                // expects a zero-based one; the stored option keeps the one-based value so it can
                // be fed back unchanged next time.
                int filterIndex = ofn.nFilterIndex - 1;  // the dialog's filter index is one-based

                if (!filters.GetConverterFactoryOrFilterGuid(stFileName, filterIndex, out converterFactoryOrFilterGuid))
                {
                    APEnvironment.MessageService.Error(FileCommands.Properties.Resources.UnsupportedFileType, "UnsupportedFileType");
                    return false;
                }

                // save options
                OptionsHelper.OpenProjectFilterIndex = ofn.nFilterIndex;
                OptionsHelper.OpenProjectInitialDirectory = Path.GetDirectoryName(stFileName);
                return true;
            }
            else
            {
                stFileName = null;
                readOnly = false;
                converterFactoryOrFilterGuid = Guid.Empty;
                return false;
            }
        }

        /// <summary>
        /// Shows a dialog, where the user selects a file to save
        /// </summary>
        /// <param name="stTitle">the title of the dialog</param>
        /// <param name="stPath">the file that the user has selected</param>
        /// <param name="stProfileName">the profile name that the user has selected to save the project file</param>
        /// <returns><c>true</c> if the user has selected a file and pressed ok</returns>
        public static bool DisplayStandardSaveFileAsDialog(string stTitle, ref string stPath, out string stProfileName)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = Path.GetExtension(stPath);
            
            string stFileSaveFilter = SimplifiedLibraryHandling ? FileCommands.Properties.Resources.FileSaveFilterSimple : FileCommands.Properties.Resources.FileSaveFilter;
            List<string> unofficialProfileIndices = new List<string>();
            // The list position must match the order in which filter entries are appended below; a
            // profile added to the filter text without being added here would shift every later
            // mapping.
            unofficialProfileIndices.Add(APEnvironment.ProfileName); // the current profile belongs to the first filter entries
            foreach (string stProfile in ComponentManager.Singleton.ProfileList.GetProfiles())
            {
                try
                {
                    if (ConsiderCompatibilityProfile(stProfile, false))
                    {
                        string stTemplate = SimplifiedLibraryHandling ? FileCommands.Properties.Resources.FileSaveFilterCompatSimple : FileCommands.Properties.Resources.FileSaveFilterCompat;
                        stFileSaveFilter = stFileSaveFilter + "|" + string.Format(stTemplate, stProfile);
                        unofficialProfileIndices.Add(stProfile);
                    }
                }
                catch
                {
                }
            }
            foreach (string stProfile in ComponentManager.Singleton.InformationalProfileList.GetProfiles())
            {
                try
                {
                    // Skipping names already listed keeps each profile to one set of filter
                    // entries, so the index mapping stays one to one.
                    if (!unofficialProfileIndices.Contains(stProfile) && ConsiderCompatibilityProfile(stProfile, true))
                    {
                        string stTemplate = SimplifiedLibraryHandling ? FileCommands.Properties.Resources.FileSaveFilterCompatSimple : FileCommands.Properties.Resources.FileSaveFilterCompat;
                        stFileSaveFilter = stFileSaveFilter + "|" + string.Format(stTemplate, stProfile);
                        unofficialProfileIndices.Add(stProfile);
                    }
                }
                catch
                {
                }
            }
            foreach (string stProfile in CustomInformationalProfileService.ProfileNames)
            {
                try
                {
                    if (!unofficialProfileIndices.Contains(stProfile) && ConsiderCompatibilityProfile(stProfile, true))
                    {
                        string stTemplate = SimplifiedLibraryHandling ? FileCommands.Properties.Resources.FileSaveFilterCompatSimple : FileCommands.Properties.Resources.FileSaveFilterCompat;
                        stFileSaveFilter = stFileSaveFilter + "|" + string.Format(stTemplate, stProfile);
                        unofficialProfileIndices.Add(stProfile);
                    }
                }
                catch
                {
                }
            }

            dlg.Filter = stFileSaveFilter;
            // This assumes the base filter lists '.project' first and '.library' second; with
            // simplified handling a '.library' default still selects entry 2, which then maps to
            // the second profile.
            dlg.FilterIndex = (String.Equals(dlg.DefaultExt, "library", StringComparison.OrdinalIgnoreCase) ? 2 : 1); // for '.library', choose 2nd entry by default!
            dlg.Title = stTitle;
            dlg.FileName = Path.GetFileNameWithoutExtension(stPath);
            dlg.InitialDirectory = Path.GetDirectoryName(stPath);

            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // copy out values
                stPath = dlg.FileName;
                if (SimplifiedLibraryHandling)
                    stProfileName = unofficialProfileIndices[dlg.FilterIndex - 1];
                else
                    stProfileName = unofficialProfileIndices[(dlg.FilterIndex - 1) / 2];  // '.project', '.library'

                return true;
            }
            else
            {
                stPath = null;
                stProfileName = null;
                return false;
            }
        }

        /// <summary>
        /// Internal helper function, check whether profile stProfile is new enough for save dialog filter list.
        /// </summary>
        internal static bool ConsiderCompatibilityProfile(string stProfileName, bool bInformationalProfile)
        {
            // exclude the default profile (already contained in other filter names)
            if (stProfileName == APEnvironment.ProfileName)
                return false;

            PELTELOR.ElreVia.Core.Components.Profile profile;
            if (bInformationalProfile)
            {
                try
                {
                    profile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
                }
                catch
                {
                    // A name not found in the informational profile list falls back to the custom
                    // profile service.
                    profile = CustomInformationalProfileService.GetProfile(stProfileName);
                }
            }
            else
            {
                profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
            }

            return FileCommandHelper.SupportsNewStorageFormat(profile);
        }

        /// <summary>
        /// Internal helper method, returns if 'profile' supports the new storage format (object manager version 3.3.0.0 or newer).
        /// </summary>
        internal static bool SupportsNewStorageFormat(PELTELOR.ElreVia.Core.Components.Profile profile)
        {
            VersionConstraint plugInVersion = profile == null ? null : profile.GetVersionConstraint(FileCommandHelper.GUID_OBJECTMANAGERPLUGIN);
            // A null profile or one without an object manager constraint never qualifies.
            if (plugInVersion == null)
                return false;

            ExactVersionConstraint exactVersion = plugInVersion as ExactVersionConstraint;
            return exactVersion == null || exactVersion.Version >= V3_3_0_0;
        }
        #endregion
        #region commandline
        /// <summary>
        /// Return the effective startup behaviour
        /// </summary>
        /// <returns>the effective startup behaviour</returns>
        public static AtStartup2 GetEffectiveAtStartup()
        {
            if (APEnvironment.Engine.CommandLineManager.GetOption(CMDLINE_OPTION_PROJECT) != null)
                return AtStartup2.ShowEmptyEnvironment;
            else
                return OptionsHelper.AtStartup;
        }
        #endregion
        #region event handling
        private static void OnPrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            if (oldProject != null)
            {
                try
                {
                    // Errors are ignored here so a failed delete cannot break switching the
                    // primary project.
                    RemoveAutoSaveFile(oldProject.Path);
                }
                catch
                {
                }
            }
        }

        private static void OnQueryProjectConcurrentlyUsed(object sender, QueryProjectConcurrentlyUsedEventArgs e)
        {

            string stLongMessage = string.Format(FileCommands.Properties.Resources.ProjectConcurrentlyUsed, e.UserName, e.MachineName);
            // The event args are passed to the prompt; Yes continues the open and any other answer
            // cancels it.
            if (APEnvironment.MessageService.Prompt(stLongMessage, PromptChoice.YesNo, PromptResult.No, "ProjectConcurrentlyUsed", e) == PromptResult.Yes)
                e.ContinueOpen();
            else
                e.CancelOpen();
        }

        // save before compile (and download), if enabled in the options
        private static void OnBeforeCompile(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            // Save failures are reported inside SaveProject and do not stop the compile.
            if (OptionsHelper.SaveBeforeBuild && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Dirty)
            {
                FileCommandHelper.SaveProject(null, null);
            }
        }
        private static void OnBeforeApplicationDownload(object sender, PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs e)
        {
            if (OptionsHelper.SaveBeforeBuild && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Dirty)
            {
                FileCommandHelper.SaveProject(null, null);
            }
        }
        #endregion

        /// <summary>
        /// Determines whether the given file lies in a library repository,
        /// i.e. in a version-named folder that contains 'dependencies' and 'projectinfo'.
        /// </summary>
        public static bool IsPathInLibraryRepository(string stPath)
        {
            try
            {
                // check extension
                string stExt = Path.GetExtension(stPath).ToLowerInvariant();
                // now check whether folder is a proper library repository
                string stParentDir = Path.GetDirectoryName(stPath);
                // must be a valid Version string
                string stVersionName = Path.GetFileName(stParentDir);
                // other subdirs
                string dependentsDir = Path.Combine(stParentDir, "dependencies");
                string infoDir = Path.Combine(stParentDir, "projectinfo");
                // check conditions
                if (stExt == ".library" || stExt == ".compiled-library" || stExt == ".compiled-library-ge33")
                {
                    Version dummyVersion;
                    // AuthFile.Exists is used for the 'dependencies' and 'projectinfo' folders;
                    // any exception, such as from a null path, gives false.
                    if (AuthFile.Exists(dependentsDir) &&
                        AuthFile.Exists(infoDir) &&
                        Version.TryParse(stVersionName, out dummyVersion))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Determines whether the given file name is a compiled library file.
        /// </summary>
        public static bool IsPathACompiledLibrary(string stPath)
        {
            // check extension
            return String.Equals(Path.GetExtension(stPath), ".compiled-library", StringComparison.OrdinalIgnoreCase)
                || String.Equals(Path.GetExtension(stPath), ".compiled-library-ge33", StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Provides hooks to OEMs in order to meet technology-specific requirements wrt. project names.
        /// </summary>
        /// <param name="stLocation">The location where the new project file will go.</param>
        /// <param name="stName">Reference to project newly entered in 'Save As' dialog.</param>
        /// <param name="stTemplate">Current project name.</param>
        /// <returns><c>null</c> if naming conventions are ok. <c>Else</c> the appropriate error message.</returns>
        public static string AssertNamingConventions(string stLocation, string stName, string stTemplate)
        {
            IOEMCustomization oem = APEnvironment.Engine.OEMCustomization;
            string stErrorMessage;
            // A value that is present but not a ProjectNamingConventionDelegate is treated like no
            // check at all, and the name is accepted.
            ProjectNamingConventionDelegate customCheck = oem.HasValue("FileCommands", "ProjectNamingConvention") ? oem.GetValue("FileCommands", "ProjectNamingConvention") as ProjectNamingConventionDelegate : null;
            if (customCheck == null)
                return null;

            stErrorMessage = customCheck.Invoke(stLocation, stName, stTemplate);
            return stErrorMessage;
        }

        /// <summary>
        /// Internal helper method, enables type-safe retrieval of project info directly from a project.
        /// </summary>
        /// <param name="project">Project from which the data shall be taken.</param>
        /// <returns>Object containing all necessary version info.</returns>
        internal static IProjectInfoObject GetProjectInfoObject(PELTELOR.ElreVia.Core.IProject project)
        { 
            try
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, GUID_PROJECTINFOOBJECT);
                Debug.Assert(metaObject != null);
                IProjectInfoObject projectInfoObject = (IProjectInfoObject)metaObject.Object;
                Debug.Assert(projectInfoObject != null);

                return projectInfoObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Internal helper method, checks that a library project contains all necessary information for distribution.
        /// </summary>
        /// <param name="project">Project from which the data shall be taken.</param>
        /// <returns><c>True</c> if ok, <c>false</c> otherwise.</returns>
        private static bool HasSufficientLibraryInformation(PELTELOR.ElreVia.Core.IProject project)
        {
            // Only check libraries
            if (Path.GetExtension(project.Path).ToLowerInvariant() != ".library")
                return true;

            IProjectInfoObject projectInfoObject = GetProjectInfoObject(project);
            if (projectInfoObject == null)
                return false;

            // title must not be empty string
            string title = projectInfoObject.GetValue("Title") as string;
            // version must be present
            IVersion version = projectInfoObject.GetValue("Version") as IVersion;
            // company must not be empty string
            string company = projectInfoObject.GetValue("Company") as string;

            // A title or company made only of whitespace counts as missing.
            if (title == null || title.Trim().Length == 0)
                return false;
            if (version == null)
                return false;
            if (company == null || company.Trim().Length == 0)
                return false;
            
            return true;
        }

        /// <summary>
        /// Internal helper method for the simplified library handling: libraries are handled by extension only
        /// </summary>
        internal static bool SimplifiedLibraryHandling
        {
            // this feature setting activates the simplified library handling
            get
            {
                IFeatureSettingsManager mgr = APEnvironment.FeatureSettingsMgrOrNull;
                return mgr != null && mgr.GetFeatureSettingValue("library-management", "enable-simplified-library-handling", false);
            }
        }

        #endregion

        #region private
        internal static DirtyState GetDirtyState(PELTELOR.ElreVia.Core.IProject project, bool duringProjectClose, bool allowCancel)
        {
            if (project == null)
                return DirtyState.Clean;

            bool cancelled = false;
            if (APEnvironment.Engine.Frame != null)
                foreach (IView view in APEnvironment.Engine.Frame.GetViews())
                {
                    IHasCommittableChanges committable = view as IHasCommittableChanges;
                    if (committable != null)
                        if (!committable.CommitChanges(project.Handle, duringProjectClose, allowCancel))
                            cancelled = true;
                }

            // A cancelled commit counts only when cancelling is allowed; otherwise the project's
            // dirty flag decides.
            if (cancelled && allowCancel)
                return DirtyState.Cancelled; // view commitment was cancelled
            else if (project.Dirty)
                return DirtyState.Dirty;
            else
                return DirtyState.Clean;
        }
        #endregion
        #region Autosave

        /// <summary>
        /// Removes the autosave file if it exists.
        /// </summary>
        /// <param name="stPath">Name of the file to remove the autosave fille for.</param>
        private static void RemoveAutoSaveFile(string stPath)
        {
            // delete the file
            AuthFile.Delete(GetAutoSaveFileName(stPath));
        }

        /// <summary>
        /// Gets the name of the autosave file.
        /// </summary>
        /// <param name="stPath">Name of the file ot get the name of its autosave file for.</param>
        /// <returns>Name of the autosave file.</returns>
        private static string GetAutoSaveFileName(string stPath)
        {
            Debug.Assert(stPath != null);
            // The autosave file sits next to the project with the extension replaced, for example
            // 'Demo.project' becomes 'Demo.autosave'.
            return Path.ChangeExtension(stPath, ".autosave");
        }
        #endregion
        #region win32 api openfilename

        /// <summary>
        /// Open the standard file dialog from COMDLG32.DLL
        /// </summary>
        /// <param name="ofn">open file name structure</param>
        /// <returns>the value of the GetOpenFileName in COMDLG32.DLL</returns>
        [DllImport("comdlg32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetOpenFileName([In, Out] OPENFILENAME ofn);

        private const int OFN_READONLY      = 0x00000001;
        private const int OFN_PATHMUSTEXIST = 0x00000800;
        private const int OFN_FILEMUSTEXIST = 0x00001000;

        // Microsoft SDK helper class to open a "Open" dialog
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
        private class OPENFILENAME {
            public int lStructSize;
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public string lpstrFilter;
            public string lpstrCustomFilter;
            public int nMaxCustomFilter;
            public int nFilterIndex;
            public string lpstrFile;
            public int nMaxFile;
            public string lpstrFileTitle;
            public int nMaxFileTitle;
            public string lpstrInitialDir;
            public string lpstrTitle;
            public int Flags;
            public ushort nFileOffset;
            public ushort nFileExtension;
            public string lpstrDefExt;
            public int lCustData;
            public IntPtr lpfnHook;
            public IntPtr lpTemplateName;				
        }

        #endregion
    }
}
