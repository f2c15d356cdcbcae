/*
 * Keeps the engine's primary project in step with the drive application: it opens .project files
 * or extracts .projectarchive files first, creates projects from industry templates through the
 * engine's new-project command, closes with a save prompt, and saves or archives through batch
 * commands. LoadProject is the common load path. It closes the current project through
 * CloseCurrentProject, opens the new one, then refreshes recent projects, project info and the
 * manual path. When the primary project switches, the dirty, path and write-protection handlers
 * move to the new project, and each handler rebuilds the caption. Temporary projects whose names
 * start with defaultprojectpdq skip the save prompt and the recent list, and are deleted on close.
 */
using EvreZo.Common;
using EvreZo.Common.ProjectTemplates;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.View.Windows;
using EvreZo.Inverter.BrilaVia.ViewModel;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelManager;
using PELTELOR.ElreVia.LanguageModelManager.Extensions;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectInfoObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    /// <summary>
    /// Manages the primary ELREVIA project for the drive: open, create from template, save, archive
    /// and close, plus recent projects, the help manual link and the window caption.
    /// </summary>
    public class ProjectManager : IProjectManager
    {
        /// <summary>
        /// Identifies the engine command that NewProject runs to create a project; the argument
        /// array for it is built there.
        /// </summary>
        private static readonly Guid GUID_NEWPROJECT_COMMAND = new Guid( "{142063FF-039A-46ff-AFD8-16C0C4AFAACD}" );

        #region private member variable
        /// <summary>
        /// Derived in the constructor from the common folder path; GetApplicationManualLink
        /// searches this folder for .chm manuals.
        /// </summary>
        private string LocalProjectAppManualFolder;
        private string application;

        private string applicationCompany;
        private string applicationAuthor;
        private string applicationVersion;
        private string applicationDescription;
        private string applicationManualName;
        private string applicationManualFullName;
        private bool isDefaultApplication;
        /// <summary>
        /// Window caption text rebuilt by AdaptCaption and exposed through
        /// CurrentProjectAdaptedString.
        /// </summary>
        private string currentProjectAdaptedString;
        private IEngine engine = null;
        private ILanguageModelManager22 languageModelManager = null;
        private IObjectManager objectManager = null;
        private IFirmwareVersionManager3 firmwareVersionManager;
        private IProjectTemplateService2 projectTemplateSvc = null;
        private RecentProjectsManager recentProjectManager = null;
        private IProjectTypeWrapper selectedIndustry;
        /// <summary>
        /// The industry selected before the last SelectedIndustry change, kept so a failed
        /// NewProject can restore it.
        /// </summary>
        private IProjectTypeWrapper tmpPrevIndustry;
        /// <summary>
        /// Target file name for SaveProjectAsIfFileNameChanged; it is reset on every primary
        /// project switch and after an interactive Save As.
        /// </summary>
        private string newProjectFileName;
        /// <summary>
        /// Set by CloseCurrentProject to the project being closed; LoadProject reopens its path
        /// when a load leaves no primary project.
        /// </summary>
        private IProject originalProject;
        private IWizardManager wizardManager;
        private string templateProjectCopy;

        #endregion

        #region constructor

        public ProjectManager( IObjectManager objectManager,
                ILanguageModelManager22 languageModelManager,
                IEngine engine,
                IFirmwareVersionManager3 firmwareVersionManager,
                IProjectTemplateSvcFactory projectTemplateFactory,
                IWizardManager wizardManager )
        {
            // Every primary project switch rewires the per-project event handlers and refreshes
            // the caption.
            engine.Projects.PrimaryProjectSwitched +=
                    new PrimaryProjectSwitchedEventHandler( OnPrimaryProjectSwitched );

            this.engine = engine;
            this.objectManager = objectManager;
            this.languageModelManager = languageModelManager;
            this.firmwareVersionManager = firmwareVersionManager;
            // The as cast leaves the field null if the factory returns a service without
            // IProjectTemplateService2; DefaultFolder, recent projects and template lookups all go
            // through it.
            projectTemplateSvc = projectTemplateFactory.CreateProjectTemplateService() as IProjectTemplateService2;
            recentProjectManager = new RecentProjectsManager();
            // string.Replace swaps every case-sensitive occurrence of Common in the path, e.g.
            // C:\App\Common becomes C:\App\AppManuals.
            LocalProjectAppManualFolder = ComponentManager.Singleton.CommonFolder.Replace( "Common", "AppManuals" );
            this.wizardManager = wizardManager;
        }
        #endregion

        #region private method

        /// <summary>
        /// Builds the caption from the primary project's path, adding an asterisk while the project
        /// is dirty; caption is always empty here, so a dirty c:\test\a.project gives
        /// "c:\test\a.project* " and no project gives a single space. Any exception is swallowed,
        /// so event handlers never see it.
        /// </summary>
        private void AdaptCaption()
        {
            try
            {
                string caption;
                caption = "";
                //get Current Project Path, eg c:\test\myproject.project
                if ( CurrentElreViaProject != null )
                {
                    //get window caption
                    if ( CurrentElreViaProject.Dirty )
                        currentProjectAdaptedString = string.Format( "{0}* {1}", CurrentElreViaProject.Path, caption );
                    else
                        currentProjectAdaptedString = string.Format( "{0} {1}", CurrentElreViaProject.Path, caption );
                }
                else
                    currentProjectAdaptedString = string.Format( "{0} {1}", "", caption );

                // Listeners read CurrentProjectAdaptedString after this event; it is raised even
                // when the text has not changed.
                if ( OnProjectCaptionChanged != null )
                    OnProjectCaptionChanged( this, new EventArgs() );
            }
            catch
            {
            }
        }

        /// <summary>
        /// Temporary default projects, whose file names start with defaultprojectpdq in any case,
        /// are kept out of the recent list, and their folder is not recorded as a project location.
        /// </summary>
        public void AddToRecentProjects( string filePath )
        {
            FileInfo fi = new FileInfo( filePath );
            if ( !fi.Name.ToLowerInvariant().StartsWith( "defaultprojectpdq" ) )
            {
                recentProjectManager.AddToRecentProjects( filePath );

                FileInfo fileInfo = new FileInfo( filePath );
                // The project's folder is handed to the template service as a location for new
                // projects.
                projectTemplateSvc.AddNewProjectLocation( fileInfo.DirectoryName );
            }
        }

        /// <summary>
        /// success stays false when the dialog is cancelled or anything throws; otherwise it
        /// carries LoadProject's result.
        /// </summary>
        public void BrowseForProject( out bool success )
        {
            success = false;

            try
            {
                // The filter accepts both plain projects and archives; the load path tells them
                // apart by extension.
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    InitialDirectory = DefaultFolder,
                    AddExtension = true,
                    CheckPathExists = true,
                    DefaultExt = "*.project",
                    Filter =
                        "Project files (*.project,*.projectarchive)|*.project;*.projectarchive"
                };

                if ( openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
                {
                    string fileName = openFileDialog.FileName;
                    LoadProject( fileName, out success );
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the folder dialog modally; its view model wraps the template service and is
        /// disposed once the dialog closes.
        /// </summary>
        public void ChangeDefaultFolder()
        {
            ChangeDefaultFolderVM ccdf = new ChangeDefaultFolderVM( projectTemplateSvc );
            ChangeDefaultFolderCW changeDefFolder = new ChangeDefaultFolderCW();
            changeDefFolder.DataContext = ccdf;
            changeDefFolder.ShowDialog();
            ccdf.Dispose();
        }

        /// <summary>
        /// Closes the current project
        /// </summary>
        /// <returns>true if successfully closed or closing a Default Project, false otherwise</returns>
        public bool CloseCurrentProject()
        {
            // With no primary project there is nothing to close, so control falls through to
            // return true.
            if ( CurrentElreViaProject != null )
            {
                try
                {
                    // Kept in a field so LoadProject can reopen this project if the next load
                    // leaves none open.
                    originalProject = CurrentElreViaProject;
                    FileInfo fi = new FileInfo( originalProject.Id );

                    // Commits pending editor changes first; a refused commit yields Cancelled and
                    // aborts the close.
                    DirtyState dirtyState = GetCurrentProjectDirtyState();
                    if ( dirtyState == DirtyState.Cancelled )
                        return false;

                    // Temporary default projects are closed without asking, and their unsaved
                    // changes are dropped.
                    if ( dirtyState == DirtyState.Dirty &&
                            !fi.Name.ToLowerInvariant().StartsWith( "defaultprojectpdq" ) )
                    {
                        string msg = string.Format(
                                "The project '{0}' has been changed. Do you want to save the changes?",
                                fi.Name );

                        PromptResult result = PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Prompt( msg,
                                PromptChoice.YesNoCancel, PromptResult.Cancel );

                        // The prompt offers Yes, No and Cancel; any result other than Yes or No
                        // returns false and keeps the project open.
                        switch ( result )
                        {
                            case PromptResult.Yes:
                                // Yes runs the interactive Save As command; the close is aborted
                                // if the save fails or the project is still unsaved.
                                if ( !SaveProjectAs() || CurrentElreViaProject.Dirty )
                                    return false;
                                break;
                            case PromptResult.No:
                                // No closes the project without saving.
                                break;
                            default:
                                return false;
                        }
                    }

                    // The wizard and the OnBeforeProjectClosed listeners are told before the
                    // engine close, while the project is still primary.
                    wizardManager.ProjectClosing();

                    if ( OnBeforeProjectClosed != null )
                        OnBeforeProjectClosed( this, new EventArgs() );

                    bool bClosed = CurrentElreViaProject.Close();
                    if ( bClosed )
                    {
                        // Counts running processes that share this executable's process name, to
                        // tell whether other instances may still be using temporary files.
                        Process thisProcess = Process.GetCurrentProcess();
                        FileInfo lastFi = new FileInfo( originalProject.Id );
                        if ( Process.GetProcessesByName( thisProcess.ProcessName ).Length > 1 )
                        {
                            // With other instances running, only this temporary project is
                            // removed, together with its option maps and compile info. For
                            // example, DefaultProjectPDQ_2.project also deletes
                            // defaultprojectpdq_2-*.opt and defaultprojectpdq_2.*.compileinfo.
                            if ( lastFi.Name.ToLowerInvariant().StartsWith( "defaultprojectpdq" ) )
                            {
                                try
                                {
                                    File.Delete( lastFi.FullName );
                                    string tempNameOnly = lastFi.Name.ToLowerInvariant().Replace( ".project", "" );
                                    foreach ( FileInfo lscMap in lastFi.Directory.EnumerateFiles( tempNameOnly + "-*.opt" ) )
                                    {
                                        lscMap.Delete();
                                    }

                                    foreach ( FileInfo compInf in lastFi.Directory.EnumerateFiles( tempNameOnly + ".*.compileinfo" ) )
                                    {
                                        compInf.Delete();
                                    }
                                }
                                catch
                                {
                                    //deleting may be prevented by other instances that are running
                                }
                            }
                        }
                        else //this is the last instance of the application running
                        {
                            // As the last instance, every file matching defaultprojectpdq*.* in
                            // the closed project's folder is deleted, including files left behind
                            // by earlier instances.
                            foreach ( FileInfo lastInst in lastFi.Directory.EnumerateFiles( "defaultprojectpdq*.*" ) )
                            {
                                lastInst.Delete();
                            }
                        }

                        // A successful close reports true.
                        return true;
                    }
                    // The engine refused to close the project.
                    return false;
                }
                catch
                {
                    // Any exception while prompting, closing or deleting reports the close as
                    // failed.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Moves the dirty, path and write-protection handlers from the old project to the new one,
        /// so only the primary project drives the caption; write-protection events exist only on
        /// IProject6.
        /// </summary>
        private void OnPrimaryProjectSwitched( IProject oldProject, IProject newProject )
        {
            if ( oldProject != null ) //unlink change event
            {
                oldProject.DirtyChanged -= new ProjectChangedEventHandler( CurrentElreViaProject_DirtyChanged );
                oldProject.PathChanged -= new ProjectChangedEventHandler( OnPathChanged );
                if ( oldProject is IProject6 )
                    ( (IProject6)oldProject ).WriteProtectionModeChanged -= ProjectManager_WriteProtectionModeChanged;
            }
            if ( newProject != null ) //link change event
            {
                newProject.DirtyChanged += new ProjectChangedEventHandler( CurrentElreViaProject_DirtyChanged );
                newProject.PathChanged += new ProjectChangedEventHandler( OnPathChanged );
                if ( newProject is IProject6 )
                    ( (IProject6)newProject ).WriteProtectionModeChanged += ProjectManager_WriteProtectionModeChanged;

                // Resets the Save As target to the new project's path, so
                // SaveProjectAsIfFileNameChanged sees no change until a caller sets another name.
                NewProjectFileName = newProject.Path;
            }
            AdaptCaption();
        }

        private void ProjectManager_WriteProtectionModeChanged( IProject project )
        {
            AdaptCaption();
        }

        private void CurrentElreViaProject_DirtyChanged( IProject project )
        {
            AdaptCaption();
        }

        /// <summary>
        /// Path changes of projects that are not primary are ignored.
        /// </summary>
        private void OnPathChanged( IProject project )
        {
            if ( project == PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject )
                AdaptCaption();
        }

        /// <summary>
        /// Opens an existing a PROJECT file and loads it into the current ElreVia Project interface
        /// this has a public equivilient as it can intiate forcing to close the loaded project.
        /// </summary>
        /// <param name="path">the project file Path to open</param>
        /// <param name="success">true if the project opens otherwise false</param>
        private void ElreViaLoadProject( string path, out bool success )
        {
            // success is set only after the engine opens the project; a failed archive extraction
            // returns early with false.
            success = false;

            // An archive is first extracted into the default folder, and the extracted project is
            // opened in its place; if the archive service is unavailable, the archive path goes to
            // the engine unchanged.
            if ( Path.GetExtension( path ).ToUpperInvariant() == ".PROJECTARCHIVE" )
            {
                IProjectArchiveService4 projectArchiveService =
                        ComponentManager.Singleton.CreateInstance<IProjectArchiveService4>(
                                Seldelio.Common.ElreViaGuids.ProjectArchiveService );

                if ( projectArchiveService != null )
                {
                    try
                    {
                        ExtractProjectArchiveNotifyHandler extractProjectArchiveNotify =
                                new ExtractProjectArchiveNotifyHandler();

                        using ( FileStream archiveStream = new FileStream( path, FileMode.Open ) )
                        {
                            string archiveProjectName;
                            IEnumerable<IProjectArchiveItem> archiveItems;
                            IEnumerable<string> misingItems;
                            string readMeText;

                            // The first pass over the stream reads the archive's project name and
                            // item list; an empty map of default locations is passed for missing
                            // items below.
                            projectArchiveService.LoadArchiveFile( archiveStream,
                                                                        out archiveProjectName,
                                                                        out archiveItems,
                                                                        out misingItems,
                                                                        out readMeText );
                            // Rewinds the stream because LoadArchiveFile has already read from it
                            // and ExtractArchiveFile must read the archive again from the start.
                            archiveStream.Position = 0;
                            IDictionary<string, string> missingItemsDefaultLocations =
                                    new Dictionary<string, string>();

                            // From here on, path names the extracted project: DefaultFolder
                            // followed by the project name read from the archive.
                            path = DefaultFolder + archiveProjectName;
                            projectArchiveService.ExtractArchiveFile( archiveStream,
                                    path,
                                    archiveItems,
                                    missingItemsDefaultLocations,
                                    extractProjectArchiveNotify );
                        }

                    }
                    catch ( Exception ex )
                    {
                        // Extraction errors are only traced; the project already open stays
                        // loaded.
                        Trace.WriteLine( ex );
                        return;
                    }
                }
            }

            // Opening requires the current project to close first; a cancelled or failed close
            // leaves success false and opens nothing.
            bool canOpen = CurrentElreViaProject == null;
            if ( CurrentElreViaProject != null )
            {
                canOpen = CloseCurrentProject();
            }

            if ( canOpen )
            {
                try
                {
                    ElreviaEngineOpenProject( path );
                    success = true;
                }
                catch ( Exception ex )
                {
                    // Engine open errors are shown to the user rather than thrown.
                    PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error( ex.Message );
                }
            }
        }

        private void ElreviaEngineOpenProject( string path )
        {
            // Opens the file as the engine's primary project, one that also provides the language
            // model.
            Guid[] projectAttributes = new Guid[]{ ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel };

            engine.Projects.OpenProject( path, projectAttributes );
        }

        private void GetApplicationManualLink()
        {
            // Requires a primary project. The manual name is the project file name with every RA
            // replaced by HA, plus .chm, e.g. Pump_RA_2 gives Pump_HA_2.chm in the manual folder.
            applicationManualName = Path.GetFileNameWithoutExtension( CurrentElreViaProject.Id )
                    .Replace( "RA", "HA" ) + ".chm";
            applicationManualFullName = LocalProjectAppManualFolder + "\\" + applicationManualName;

            try
            {
                if ( !File.Exists( applicationManualFullName ) )
                {
                    //a manual may be missing the variant identifier.
                    //use the latest built manual matching the search name.

                    string searchName = applicationManualName.Split( '_' )[ 0 ];
                    // The search prefix is the text before the first underscore, compared in lower
                    // case, so Pump_HA_2.chm matches any file whose name starts with pump.
                    DirectoryInfo dir = new DirectoryInfo( LocalProjectAppManualFolder );
                    FileInfo latestMatch = null;
                    foreach ( var fi in dir.EnumerateFiles() )
                    {
                        if ( fi.Name.ToLowerInvariant().StartsWith( searchName.ToLowerInvariant() ) )
                        {
                            if ( latestMatch == null )
                                latestMatch = fi;
                            else
                            {
                                // Among the matches, the most recently created file wins; if none
                                // match, the unmatched full name is kept and HasApplicationManual
                                // reports false.
                                if ( fi.CreationTime.Ticks > latestMatch.CreationTime.Ticks )
                                    latestMatch = fi;
                            }
                        }
                    }

                    if ( latestMatch != null )
                        applicationManualFullName = latestMatch.FullName;
                }
            }
            catch
            {
                //swallow exception in case there are multiple instances of the program running
            }
        }

        public bool CreateDefaultProject( IProgressCallback createProgressCallback )
        {
            MessageBox.Show( "CreateDefaultProject needs looking at" );
            string firmwareVersion = firmwareVersionManager.DefaultFwVersion;

            return CreateDefaultProjectToMatchFirmware( createProgressCallback, firmwareVersion );
        }

        public bool CreateDefaultProjectToMatchFirmware( IProgressCallback createProgressCallback,
                string firmwareVersion )
        {
            MessageBox.Show( "CreateDefaultProjectToMatchFirmware needs looking at" );
            return false;
        }

        /// <summary>
        /// Asks every open view that holds committable edits to commit them into the primary
        /// project, with merge conflicts and cancel both allowed; every view is asked even after
        /// one refuses. Returns Cancelled if any commit returned false, otherwise Dirty or Clean
        /// from the project flag, and Clean when there is no primary project.
        /// </summary>
        public DirtyState GetCurrentProjectDirtyState()
        {
            bool mergeConflicts = true;
            bool allowCancel = true;

            IProject project = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;

            if ( project != null )
            {
                /* Commit changes for all open editors */
                bool anyConflict = false;
                if ( PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame != null )
                {
                    foreach ( IView view in PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.GetViews() )
                    {
                        IHasCommittableChanges changes = view as IHasCommittableChanges;

                        if ( changes != null )
                        {
                            if ( !changes.CommitChanges( project.Handle, mergeConflicts, allowCancel ) )
                                anyConflict = true;
                        }
                    }
                }

                if ( anyConflict && allowCancel )
                    return DirtyState.Cancelled;

                // Checked after committing, so edits committed just now are counted.
                if ( project.Dirty )
                    return DirtyState.Dirty;
            }

            return DirtyState.Clean;
        }

        /// <summary>
        /// Fills the application info fields from the project's info object, or clears them all
        /// when no info object is found.
        /// </summary>
        private void GetProjectInfo( IProject project )
        {
            //grab project info properties
            VersionData.GetElreViaVersion( out int major, out int minor, out int build, out long majorBuildNumber );
            IMetaObject onlConfigMo = project.GetObject( ObjectGuids.CommunicationChannel, true );
            // The location of the project info object depends on whether the project has online
            // configuration data and the ELREVIA major version is 3 or later.
            bool containsOnlineData = onlConfigMo.ContainsObjects ||
                    onlConfigMo.GetObjects( ObjectGuids.CommunicationChannel ).Count > 0;
            IProjectInfoObject projectInfoObject = null;

            Guid projInfoProvider = new Guid( "{BDE8C9F1-207F-4869-B06C-A33E31C127AA}" );
            // With online data on ELREVIA 3 or later, the info object is found inside the project;
            // otherwise it comes from the component registered under the same provider GUID.
            if ( containsOnlineData && ( major >= 3 ) )
            {
                IMetaObject metaObject = project.Find( projInfoProvider, false );
                projectInfoObject = metaObject?.Object as IProjectInfoObject;
            }
            else
            {
                IProjectInfoService projectInfoService = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetInterface<IProjectInfoService>(projInfoProvider );
                if (projectInfoService != null)
                {
                    projectInfoObject = projectInfoService.ProjectInfoObject;
                }
            }
            bool ContainsObjects = project.ContainsObjects;

            if ( projectInfoObject != null )
            {
                // Values from the previous project are replaced by those of the project info.
                application = this.GetProjectInfoValue( projectInfoObject, "PDQApplication" );
                applicationAuthor = this.GetProjectInfoValue( projectInfoObject, "PDQAuthor" );
                applicationCompany = this.GetProjectInfoValue( projectInfoObject, "PDQCompany" );
                applicationVersion = this.GetProjectInfoValue( projectInfoObject, "PDQVersion" );
                applicationDescription = this.GetProjectInfoValue( projectInfoObject, "PDQDescription" );
                // PDQDefaultApplication changes isDefaultApplication only when it has a value: YES
                // in any case sets the flag, any other text clears it, and an empty value keeps
                // the previous flag.
                var def = this.GetProjectInfoValue( projectInfoObject, "PDQDefaultApplication" );
                if ( !string.IsNullOrEmpty( def ) )
                    this.isDefaultApplication = def.ToUpperInvariant() == "YES";
            }
            else
            {
                this.application = "";
                this.applicationAuthor = "";
                this.applicationCompany = "";
                this.applicationVersion = "";
                this.applicationDescription = "";
                this.isDefaultApplication = false;
            }
        }

        /// <summary>
        /// Returns the named value as text, or an empty string when the value is null or reading it
        /// throws, so callers never receive null.
        /// </summary>
        private string GetProjectInfoValue( IProjectInfoObject projectInfoObject, string name )
        {
            try
            {
                object objValue = projectInfoObject.GetValue( name );
                if ( objValue != null )
                {
                    return objValue.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        public string GetProjectNameForTemplateCopy()
        {
            return templateProjectCopy;
        }

        /// <summary>
        /// Replaces the industry list with the templates that match the drive type and the
        /// major.minor part of its firmware version.
        /// </summary>
        public void PopulateIndustryList( IInverterDrive10 drive )
        {
            industries.Clear();

            string productType = drive.DriveTypeEnum.ToString();
            // The firmware string needs at least two numeric dot-separated parts, e.g. 2.14.3
            // gives Version 2.14; otherwise int.Parse or the index throws to the caller.
            Version projectFSC = new Version( int.Parse( drive.FirmwareVersion.Split( '.' )[0] ),
                    int.Parse( drive.FirmwareVersion.Split( '.' )[1] ) );
            industries = projectTemplateSvc.GetProjectsForProductAndVersion( productType, projectFSC );
        }

        /// <summary>
        /// Extract the embedded default project to the temp folder and load it (Into ElreVia) from there.
        /// </summary>
        /// <param name="success"></param>
        public void LoadDefaultTempProject( out bool success )
        {
            // When the primary project already is a temporary default (name starting with
            // defaultprojectpdq, any case), nothing is loaded and success is true.
            if ( CurrentProject.ToLower().StartsWith( "defaultprojectpdq" ) )
                success = true;
            else
            {
                success = false;

                string tempPath = Path.GetTempPath();

                if ( !Directory.Exists( tempPath ) )
                    Directory.CreateDirectory( tempPath );

                string nameOnly = "DefaultProjectPDQ.project";
                string nwTemp;
                int ver = 1;
                // Picks the first unused numbered name in the temp folder,
                // DefaultProjectPDQ_1.project, then _2 and so on, so an existing file is not
                // overwritten.
                do
                {
                    nwTemp = string.Format( "{0}_{1}{2}", Path.GetFileNameWithoutExtension( nameOnly ), ver++,
                            ".project" );
                }
                while ( File.Exists( Path.Combine( tempPath, nwTemp ) ) );

                // Path.GetTempPath ends with a directory separator, so plain concatenation gives a
                // full file path.
                string newDefaultProject = tempPath + nwTemp;

                if ( ( CurrentElreViaProject == null ) || ( CurrentElreViaProject.Path.ToLowerInvariant()
                        != newDefaultProject.ToLowerInvariant() ) )
                {
                    FileStream fs = null;

                    // The embedded resource is copied out only if it is found; a missing resource
                    // leaves no file, and LoadProject then reports false because the file does not
                    // exist.
                    using ( Stream stream = Assembly.GetExecutingAssembly()
                                    .GetManifestResourceStream( "EvreZo.Inverter.BrilaVia.Resources.Projects.Default."
                                            + nameOnly ) )
                    {
                        if ( stream != null )
                        {
                            using ( fs = new FileStream( newDefaultProject, FileMode.Create, FileAccess.ReadWrite ) )
                            {
                                stream.CopyTo( fs );
                            }
                        }
                    }

                    LoadProject( newDefaultProject, out success );
                }
            }
        }

        /// <summary>
        /// Selects the default industry and creates a new project from its template.
        /// </summary>
        /// <param name="targetFW"></param>
        /// <param name="forceReload"></param>
        /// <param name="success"></param>
        /// <param name="filePath"></param>
        public void LoadNewDefaultProjectForSelectedDrive( string targetFW, bool forceReload,
                out bool success, out string filePath )
        {
            // SetDefaultProject writes the field directly, so the property setter's own NewProject
            // call does not run on top of the one below.
            SetDefaultProject();
            success = NewProject( SelectedIndustry, "AC30V" );
            // Reads the Id of the primary project, so a project must be open after NewProject.
            filePath = CurrentElreViaProject.Id;
        }

        /// <summary>
        /// Selects the first industry whose project type starts with default, ignoring case. It
        /// falls back to the first industry when none does, and to null when the list is empty.
        /// </summary>
        private void SetDefaultProject()
        {
            int indx = 0;
            for ( int i = 0; i < Industries.Count; i++ )
            {
                if ( Industries[i].ProjectType.ToLowerInvariant().StartsWith( "default" ) )
                {
                    indx = i;
                    break;
                }
            }
            selectedIndustry = Industries.Count > 0 ? Industries[indx] : null;
        }

        /// <summary>
        /// Close the current project and load the given one
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="success"></param>
        /// <param name="isFileName"></param>
        public void LoadNewElreViaProject( string projectName, out bool success, bool isFileName = true )
        {
            success = false;
            // Only existing file paths are handled; for anything else success stays false and the
            // current project is left open.
            if ( isFileName && File.Exists( projectName ) ) //is file name
            {
                if ( CloseCurrentProject() )
                {
                    if ( isFileName )
                        LoadProject( projectName, out success );
                    else
                        LoadProjectByName( projectName, out success );
                }
            }
        }

        /// <summary>
        /// Opens an existing a PROJECT and loads it into the current ElreVia Project interface
        /// </summary>
        /// <param name="path">the project file Path to open</param>
        /// <param name="success">true if the project opens otherwise false</param>
        public void LoadProject( string path, out bool success )
        {
            // success is false when the file does not exist or any step throws; errors are shown
            // through the engine's message service.
            success = false;
            if ( File.Exists( path ) )
            {
                try
                {
                    FileInfo fi = new FileInfo( path );
                    // Read-only archives are refused up front, with an error message.
                    if ( Path.GetExtension( path ).ToLowerInvariant() == ".projectarchive" && fi.IsReadOnly )
                        throw new Exception( path + " is ReadOnly. Cannot open ReadOnly .projectarchive files" );
                    
                    ElreViaLoadProject( path, out success );
                    // If the load left no primary project, the project recorded by the last
                    // CloseCurrentProject is reopened, so the workspace is not left empty.
                    if ( CurrentElreViaProject == null )
                        ElreviaEngineOpenProject( originalProject.Path );
                    else
                    {
                        // With a primary project open afterwards, the file is added to the recent
                        // list, application info and the manual path are refreshed, and the
                        // default-application flag is then cleared whatever the project info said.
                        AddToRecentProjects( path );
                        GetProjectInfo( CurrentElreViaProject );
                        GetApplicationManualLink();
                        isDefaultApplication = false;
                    }
                }
                catch ( Exception ex )
                {
                    PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error( ex.Message );
                }
            }
        }

        public void LoadProjectByName( string projectName, out bool success )
        {
            // Looks only in the default folder; if the file is missing, the user is asked to
            // browse instead.
            string path = DefaultFolder + projectName;
            if ( !File.Exists( path ) )
                BrowseForProject( out success );
            else LoadProject( path, out success );
        }
        public void LoadElreViaProjectForSelectedDrive( IInverterDrive drive, out bool success, out string project )
        {
            project = string.Empty;
            success = false;
            try
            {
                if ( drive == null )
                    return;

                // The expected project file name is the drive's application name plus .project.
                project = drive.Application + ".project";

                // The project counts as already loaded when the primary project's file name
                // matches case-insensitively, so nothing is reopened.
                if ( CurrentElreViaProject != null &&
                        Path.GetFileName( CurrentElreViaProject.Id ).ToLowerInvariant() == project.ToLowerInvariant() )
                {
                    success = true;
                    return;
                }

                if ( CloseCurrentProject() )
                {
                    LoadProjectByName( project, out success );
                }
                else
                {
                    // A refused close keeps the current project and still reports success.
                    success = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates a project through the engine's new-project command and reports whether the
        /// primary project changed. A primary project must be open, because its Id is read first.
        /// Without a project type the command gets only the product type; with one it gets the
        /// template path, the new file name, the default folder and the file name again. If the
        /// command leaves nothing open, the previous file is reopened, and failing that a temporary
        /// default project is loaded.
        /// </summary>
        public bool NewProject( IProjectTypeWrapper projectType = null, string productType = "AC30V" )
        {
            bool newLoaded = false;
            string currFullProjFilePath = CurrentElreViaProject.Id;
            string[] ptry = new string[] { productType };
            
            if ( projectType != null )
            {
                // In both shown callers projectType is the current SelectedIndustry, so the file
                // name comes from the same template.
                string projName = projectTemplateSvc.GetProjectTemplateNewFileName( SelectedIndustry );
                ptry = new string[] { projectType.TemplatePath, projName, DefaultFolder, projName };
            }

            if ( CloseCurrentProject() )
            {
                ( (ICommandManager2)PELTELOR.ElreVia.Core.SystemInstances.Engine.CommandManager ).ExecuteCommand( GUID_NEWPROJECT_COMMAND, ptry );
                if ( CurrentElreViaProject == null ) //if no project load something
                {
                    LoadNewElreViaProject( currFullProjFilePath, out newLoaded, true );

                    //NOTE: if we get here we have lost the opened project as opening a new default file 
                    //      has failed
                    if ( !newLoaded )
                    {
                        LoadDefaultTempProject( out newLoaded );
                    }
                }

                if ( CurrentElreViaProject != null )
                {
                    // An Id different from the one before the close marks the attempt as a change;
                    // a temporary default project loaded as a fallback counts too.
                    if ( CurrentElreViaProject.Id != currFullProjFilePath ) //if the project doesn't change this will be false
                        newLoaded = true;
                }
                GetApplicationManualLink();
                // Listeners are notified after every attempt that got past the close, successful
                // or not.
                OnDefaultFolderChanged?.Invoke( this, new System.EventArgs() );
                return newLoaded;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Starts a process on the manual file found by GetApplicationManualLink, only if that file
        /// exists.
        /// </summary>
        public void OpenApplicationManual()
        {
            if ( File.Exists( applicationManualFullName ) )
            {
                Process manualProcess = new Process();
                manualProcess.StartInfo.FileName = this.applicationManualFullName;
                manualProcess.Start();
            }
        }

        /// <summary>
        /// Check the project presence in the default folder
        /// </summary>
        /// <param name="project"></param>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public bool ProjectPresent( string project, out string projectFilePath )
        {
            // Looks only in the default folder; the combined path is returned even when the file
            // is absent.
            projectFilePath = DefaultFolder + project;
            return File.Exists( projectFilePath );
        }

        /// <summary>
        /// Removes the entry from the recent list, then saves the current project.
        /// </summary>
        public void RemoveFromRecentProjects( IFileInfoWrapper fileInfoWrapper )
        {
            recentProjectManager.RemoveFromRecentProjects( fileInfoWrapper );
            SaveProject();
        }

        /// <summary>
        /// Any exception while saving the primary project is swallowed and reported as false.
        /// </summary>
        public bool SaveProject()
        {
            try
            {
                CurrentElreViaProject.Save();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SaveProjectAsIfFileNameChanged()
        {
            //project name must be different for this program based on name
            string fileName = Path.GetFileNameWithoutExtension( NewProjectFileName );
            // Compares only the first 21 characters of both file names, in lower case. For
            // example, MyVeryLongProjectName_v2 and MyVeryLongProjectName_v3 both reduce to
            // myverylongprojectname and count as unchanged, so no Save As happens.
            fileName = fileName.Length > 21 ? fileName.Substring( 0, 21 ).ToLowerInvariant()
                    : fileName.ToLowerInvariant();

            string currProjName = CurrentProject.Length > 21 ? CurrentProject.Substring( 0, 21 ).ToLowerInvariant()
                    : CurrentProject.ToLowerInvariant();
            if ( fileName != currProjName ) //project name or directory changed (this only get's project & folder and file has a .project extension
                return SaveProjectAs( NewProjectFileName );
            return true;
        }

        /// <summary>
        /// Save ElreVia Project with new PROJECT file name and/or path
        /// </summary>
        public bool SaveProjectAs( string path = null )
        {
            try
            {
                // Without a path, the interactive file saveas batch command runs, and the path it
                // chose becomes the next Save As target; true is returned even if the command is
                // not found.
                if ( path == null )
                {
                    string[] commandPath = new string[]{ "file", "saveas" };
                    IStandardCommand command =
                            (IStandardCommand)PELTELOR.ElreVia.Core.SystemInstances.Engine.CommandManager.GetBatchCommand(
                                    commandPath );
                    if ( command != null )
                    {
                        string[] batchArgs = command.CreateBatchArguments();
                        command.ExecuteBatch( batchArgs );
                    }
                }
                else
                {
                    // With a path, the project is moved to that path and saved directly, and
                    // SaveProject's result is returned.
                    CurrentElreViaProject.Path = path;
                    return SaveProject();
                }

                newProjectFileName = CurrentElreViaProject.Path;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SaveProjectAsArchive()
        {
            try
            {
                // Runs the engine's file archive save batch command with its default arguments;
                // the result is true also when the command is not found, and false only when it
                // throws.
                string[] commandPath = new string[] { "file", "archive", "save" };
                PELTELOR.ElreVia.Core.Commands.IStandardCommand command = (PELTELOR.ElreVia.Core.Commands.IStandardCommand)PELTELOR.ElreVia.Core.SystemInstances.Engine.CommandManager.GetBatchCommand(commandPath);
                if (command != null)
                {
                    string[] batchArgs = command.CreateBatchArguments();
                    command.ExecuteBatch(batchArgs);
                }
                return true;
            }
            catch
            {
                return false;
            }

        }

        #endregion

        #region public properties

        public event EventHandler OnProjectCaptionChanged;
        public event EventHandler OnDefaultFolderChanged;
        public event EventHandler OnSelectedIndustryChanged;
        public event EventHandler OnBeforeProjectClosed;

        public string Application => application;

        public string ApplicationAuthor => applicationAuthor;

        public string ApplicationCompany => applicationCompany;

        public string ApplicationDescription => applicationDescription;

        public string ApplicationVersion => applicationVersion;

        /// <summary>
        /// Always read live from the engine, so it is null whenever no primary project is open.
        /// </summary>
        public IProject CurrentElreViaProject => engine.Projects.PrimaryProject;

        public string FullCurrentProjectPath => CurrentElreViaProject?.Id ?? string.Empty;

        /// <summary>
        /// File name of the primary project without folder or extension, e.g. C:\P\Pump.project
        /// gives Pump; empty when no project is open.
        /// </summary>
        public string CurrentProject => CurrentElreViaProject != null
                ? Path.GetFileNameWithoutExtension( CurrentElreViaProject.Id )
                : string.Empty;

        public string CurrentProjectAdaptedString => currentProjectAdaptedString;

        /// <summary>
        /// The first project location with its trailing backslashes trimmed and exactly one added
        /// back, e.g. C:\Projects\\ gives C:\Projects\, so callers can append file names directly.
        /// At least one location must exist.
        /// </summary>
        public string DefaultFolder => projectTemplateSvc.NewProjectLocations[0].TrimEnd( new char[] { '\\' } ) + "\\";

        /// <summary>
        /// For a non-empty name, each project location is checked for the exact name.project; while
        /// nothing has been found yet, its top level is also searched for files that start with the
        /// name. Once any location yields a match, later locations add only exact matches.
        /// </summary>
        public List<IFileInfoWrapper> GetMatchingProjectNames( string projectName )
        {
            List<IFileInfoWrapper> fileInfoList = new List<IFileInfoWrapper>();
            if ( !string.IsNullOrEmpty( projectName ) )
            {
                foreach ( string basePath in projectTemplateSvc.NewProjectLocations )
                {
                    string nw = basePath.TrimEnd( new char[] { '\\' } ) + "\\" + projectName + ".project";
                    //look for the file first
                    if ( File.Exists( nw ) )
                    {
                        FileInfo fileInf = new FileInfo( nw );
                        fileInfoList.Add( new FileInfoWrapper( fileInf ) );
                    }

                    if ( fileInfoList.Count == 0 )
                    {
                        //look deeper but not anywhere else
                        var resx = Directory.EnumerateFiles( basePath, projectName + "*.project",
                                SearchOption.TopDirectoryOnly );
                        foreach ( string res in resx )
                        {
                            //we have matches but not the exact file
                            FileInfo fileInf = new FileInfo( res );
                            fileInfoList.Add( new FileInfoWrapper( fileInf ) );
                        }
                    }
                }
            }

            return fileInfoList;
        }

        /// <summary>
        /// Checks the disk again on every read.
        /// </summary>
        public bool HasApplicationManual => File.Exists( applicationManualFullName );

        private List<IProjectTypeWrapper> industries = new List<IProjectTypeWrapper>();
        public List<IProjectTypeWrapper> Industries => industries;

        public bool IsDefaultApplication => isDefaultApplication;

        public string NewProjectFileName
        {
            get => newProjectFileName;
            set => newProjectFileName = value;
        }

        public System.Collections.ObjectModel.ObservableCollection<IFileInfoWrapper> RecentProjects => recentProjectManager.RecentProjects;

        public IProjectTypeWrapper SelectedIndustry
        {
            get => selectedIndustry;
            set
            {
                // Only a real change creates a project; assigning the same industry does nothing.
                if ( selectedIndustry != value )
                {
                    tmpPrevIndustry = selectedIndustry;
                    selectedIndustry = value;

                    if ( !NewProject( value ) )
                    {
                        //use a timer with slight delay to reset the selectIndustry while the editor is updated
                        System.Timers.Timer t = new System.Timers.Timer( 50 );
                        // System.Timers.Timer raises Elapsed on a thread-pool thread, so the
                        // restore and OnSelectedIndustryChanged run off the caller's thread; the
                        // timer stops and disposes itself on its first tick.
                        t.Elapsed += delegate
                        {
                            t.Stop();
                            t.Dispose();
                            selectedIndustry = tmpPrevIndustry;
                            OnSelectedIndustryChanged?.Invoke( this, new EventArgs() );
                        };

                        t.Start();
                        // The warning is shown at once, before the timer restores the previous
                        // industry.
                        PELTELOR.ElreVia.Core.SystemInstances.MessageService.Warning( "New " + value.ProjectFileName + " project failed to load", string.Empty, null );
                    }
                }
            }
        }

        #endregion
    }
}
