/*
 * Drives the final commissioning page of a wizard: it programs the selected drive through the
 * wizard manager's login, can save the project archive to drive storage, and exposes drive,
 * project and changed-parameter details for binding. Page validity starts false. It is then set on
 * entry from the application status, after programming from the outcome, and to true after any
 * save attempt. EnteringPage attaches handlers to the change collection and wizard events, and
 * LeavingPage logs out and detaches them, so the two calls must stay paired. Any pending parameter
 * change clears the programming result, so the drive has to be programmed again before the page
 * becomes valid.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using EvreZo.Common;
using Seldelio.Common;
using Constants = Seldelio.Common.Constants;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.ViewModel.Command;
using EvreZo.Inverter.BrilaVia.Model;
using System.Windows;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class DriveCommissioningViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        /// <summary>
        /// Three-state result of the last save to drive: null means not attempted yet or still
        /// running, and true or false is the outcome.
        /// </summary>
        private bool? saveToDriveOK = null;
        /// <summary>
        /// Passed as the RTC flag to Login in ProgramCommon, and reset to false on each forward
        /// entry to the page.
        /// </summary>
        private bool setRTCToPCTime = false;

        public DriveCommissioningViewModel(IWizardManager wizardManager, ITask parent, int id)
            : base(wizardManager, parent, id)
        {
            // Keeps the page invalid until EnteringPage or a programming or save attempt sets
            // validity.
            SetPageValidityState(false);

            IsEnabled = true;
        }

        #region Properties

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public bool IsPartialDownload
        {
            get
            {
                return isPartialDownload;
            }
            set
            {
                isPartialDownload = value;

                OnPropertyChanged("IsPartialDownload");
            }
        }

        /// <summary>
        /// True only when the selected drive's IO string equals enumeration entry 1 or entry 3 of
        /// the IO option element. Any exception, such as a missing element or a list shorter than
        /// four entries, falls through to false.
        /// </summary>
        public bool IsRTCFitted
        {
            get
            {
                IDataElementNode dataElementNode;

                try
                {
                    dataElementNode = wizardManager.ParameterSetProvider.GetDataElement((long)Constants.Tag.IOOptionRequired);

                    if (wizardManager.SelectedDrive != null && wizardManager.SelectedDrive.IO == dataElementNode.EnumerationValues[1].ToString())
                    {
                        return true;
                    }

                    if (wizardManager.SelectedDrive != null && wizardManager.SelectedDrive.IO == dataElementNode.EnumerationValues[3].ToString())
                    {
                        return true;
                    }
                }
                catch { }

                return false;
            }
        }

        public bool ProjectArchivePresent
        {
            get
            {
                return wizardManager.ProjectPresentForSelectedDrive;
            }
        }

        public bool ProjectArchivePresentInternalFlash
        {
            get
            {
                if (wizardManager.SelectedDrive != null)
                {
                    return wizardManager.SelectedDrive.ProjectArchivePresentInternalFlash;
                }

                return false;
            }
        }

        public bool InternalFlashReady
        {
            get
            {
                return wizardManager.InternalFlashReady;
            }
        }
        public bool SDCardReady
        {
            get
            {
                return wizardManager.SDCardReady;
            }
        }

        public bool SetRTCToPCTime
        {
            get
            {
                return setRTCToPCTime;
            }
            set
            {
                setRTCToPCTime = value;
            }
        }

        /// <summary>
        /// Reads the internal change collection on each call.
        /// ChangedParametersInternal_CollectionChanged raises the notification so bindings re-read
        /// it.
        /// </summary>
        public bool IsParameterChange
        {
            get
            {
                return wizardManager.ParameterChangeManager.ChangedParametersInternal.Count > 0;
            }
        }

        public bool? SaveToDriveOK
        {
            get
            {
                return saveToDriveOK;
            }
            set
            {
                saveToDriveOK = value;
                OnPropertyChanged("SaveToDriveOK");
            }
        }

        public bool? ProgramOK
        {
            get
            {
                return programOk;
            }
            set
            {
                programOk = value;
                OnPropertyChanged("ProgramOK");
            }
        }

        /// <summary>
        /// Collapses the three-state ProgramOK so that both null and false read as not programmed.
        /// </summary>
        public bool Programmed
        {
            get
            {
                return ProgramOK.HasValue ? ProgramOK.Value : false;
            }
        }

        public IDataElementNode DriveName
        {
            get
            {
                return wizardManager.ParameterSetProvider.GetDataElement((long)Constants.Tag.DriveName);
            }
        }
        public IDataElementNode GkpLanguage
        {
            get
            {
                return wizardManager.ParameterSetProvider.GetDataElement(1005L);
            }
        }
        public IDataElementNode SelectedMacroName
        {
            get
            {
                return wizardManager.ParameterSetProvider.GetDataElement((long)Constants.Tag.SelectedMacroEnum);
            }
        }
        public IDataElementNode ViewLevel
        {
            get
            {
                return wizardManager.ParameterSetProvider.GetDataElement(1141L);
            }
        }
        public IDataElementNode WebViewLevel
        {
            get
            {
                return wizardManager.ParameterSetProvider.GetDataElement(944L);
            }
        }

        public string Author
        {
            get
            {
                return wizardManager.ProjectManager.ApplicationAuthor;
            }
        }

        public string Version
        {
            get
            {
                return wizardManager.ProjectManager.ApplicationVersion;
            }
        }

        public string ApplicationDescription
        {
            get
            {
                return wizardManager.ProjectManager.ApplicationDescription;
            }
        }
        
        public string ProjectName
        {
            get
            {
                return wizardManager.ProjectManager.Application;
            }
        }

        /// <summary>
        /// The getter strips both folder and extension. The setter keeps the current folder and
        /// adds ".project". For example, with a current "folder\old.project", setting "site1"
        /// stores "folder\site1.project". With no folder part, GetDirectoryName gives an empty
        /// string and the result starts with a backslash.
        /// </summary>
        public string NewProjectFileName
        {
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(wizardManager.ProjectManager.NewProjectFileName);
            }
            set
            {
                string folder = System.IO.Path.GetDirectoryName(wizardManager.ProjectManager.NewProjectFileName);

                wizardManager.ProjectManager.NewProjectFileName = folder + "\\" + value + ".project";

                OnPropertyChanged("NewProjectFileName");
            }
        }

        public string ProjectPath
        {
            get
            {
                return wizardManager.ProjectManager.CurrentElreViaProject.Path;
            }
        }

        public System.ComponentModel.ICollectionView Changes
        {
            get
            {
                return wizardManager.ParameterChangeManager.ChangedParameters.View;
            }
        }

        /// <summary>
        /// Built lazily on first read. CanExecute goes through the lambda, so it re-evaluates
        /// storage readiness and the lengthy-task flag on every query.
        /// </summary>
        public ICommand SaveToDriveCommand
        {
            get
            {
                if (saveToDriveCommand == null)
                {
                    saveToDriveCommand = new RelayCommand(SaveToDrive, () => CanSaveToDrive);
                }

                return saveToDriveCommand;
            }
        }

        /// <summary>
        /// The page is held invalid while the save runs. The result is raised as null first and
        /// then replaced by the manager's result. An exception is recorded as false. The finally
        /// block marks the page valid whatever the outcome.
        /// </summary>
        public void SaveToDrive()
        {
            try
            {
                SetPageValidityState(false);

                SaveToDriveOK = null;

                SaveToDriveOK = wizardManager.SaveProjectToDrive();
            }
            catch
            {
                SaveToDriveOK = false;
            }
            finally
            {
                SetPageValidityState(true);
            }
        }

        /// <summary>
        /// Saving needs at least one storage target, either the SD card or internal flash, to be
        /// ready, and no lengthy task may be running.
        /// </summary>
        private bool CanSaveToDrive
        {
            get
            {
                return (wizardManager.SDCardReady || wizardManager.InternalFlashReady) && !LengthyTaskInProgress;
            }
        }

        private bool CanProgram
        {
            get
            {
                return !LengthyTaskInProgress;
            }
        }

        public ICommand ProgramCommand
        {
            get
            {
                if (programCommand == null)
                {
                    programCommand = new RelayCommand(Program, () => CanProgram);
                }
                return programCommand;
            }
        }

        /// <summary>
        /// Partial programming is offered only until a programming attempt succeeds. A later
        /// parameter change resets ProgramOK and enables it again.
        /// </summary>
        private bool CanProgramPartial
        {
            get
            {
                return !LengthyTaskInProgress && !Programmed;
            }
        }

        public ICommand ProgramPartialCommand
        {
            get
            {
                if (programPartialCommand == null)
                {
                    programPartialCommand = new RelayCommand(ProgramPartial, () => CanProgramPartial);
                }
                return programPartialCommand;
            }
        }

        public void Program()
        {
            ProgramCommon();
        }

        public void ProgramPartial()
        {
            ProgramCommon(true);
        }

        public ICommand UndoChangeCommand
        {
            get
            {
                if (undoChangeCommand == null)
                {
                    undoChangeCommand = new RelayCommand<object>((object parameter) => UndoChange(parameter));
                }
                return undoChangeCommand;
            }
        }

        /// <summary>
        /// Parameters that aren't IDataElementNode are ignored. Exceptions from the change manager
        /// are swallowed, so a failed undo leaves the list as it was without telling the user.
        /// </summary>
        public void UndoChange(object o)
        {
            try
            {
                IDataElementNode node = o as IDataElementNode;

                if (node != null)
                {
                    wizardManager.ParameterChangeManager.UndoChange(node);
                }
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// Logs out, then detaches exactly the handlers EnteringPage attached. Without this, each
        /// re-entry would add another subscription, and notifications would be raised more than
        /// once.
        /// </summary>
        public override void LeavingPage()
        {
            wizardManager.Logout();

            wizardManager.ParameterChangeManager.ChangedParametersInternal.CollectionChanged -= ChangedParametersInternal_CollectionChanged;
            wizardManager.OnProjectArchiveDownloadComplete -= WizardManager_OnProjectArchiveDownloadComplete;
            wizardManager.OnProjectSaved -= WizardManager_OnProjectSaved;
            
            base.LeavingPage();
        }

        /// <summary>
        /// Forward navigation clears earlier results and sets validity from the application status.
        /// Backward navigation, and the case where NextPageIndex equals PreviousPageIndex, instead
        /// undoes every pending parameter change.
        /// </summary>
        public override void EnteringPage()
        {
            if (wizardManager.NextPageIndex > wizardManager.PreviousPageIndex)
            {
                ProgramOK = null;
                SaveToDriveOK = null;

                // The page is valid on entry only if the drive's application status is already OK.
                SetPageValidityState(ProjectApplicationMatchesDrive);

                SetRTCToPCTime = false;

                // These two elements are read fresh from the parameter set, so the view is told to
                // re-read them after forward navigation.
                OnPropertyChanged("GkpLanguage");
                OnPropertyChanged("ViewLevel");                
            }
            else
            {
                // The changes are copied into a list first, so the enumeration doesn't break if
                // undoing a change alters the collection being walked.
                System.Collections.Generic.List<IDataElementNode> list = new System.Collections.Generic.List<IDataElementNode>();
                foreach (IDataElementNode node in wizardManager.ParameterChangeManager.ChangedParametersInternal)
                {
                    list.Add(node);

                }
                foreach (IDataElementNode node in list)
                {
                    wizardManager.ParameterChangeManager.UndoChange(node);
                }

                /// Make sure all Data pending is clear
                wizardManager.ParameterChangeManager.ResetParameterChanges();
            }

            // Attached on every entry and detached in LeavingPage. Both branches above run before
            // the attach, so the undo loop doesn't trigger this page's handler.
            wizardManager.ParameterChangeManager.ChangedParametersInternal.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ChangedParametersInternal_CollectionChanged);
            wizardManager.OnProjectArchiveDownloadComplete += WizardManager_OnProjectArchiveDownloadComplete;
            wizardManager.OnProjectSaved += WizardManager_OnProjectSaved;

            base.EnteringPage();
        }

        #endregion       

        #region Private Methods
        /// <summary>
        /// Login carries out the programming, taking the RTC flag and the partial-download flag. On
        /// success the pending changes are reset and ProgramOK becomes true; otherwise it becomes
        /// false. Save runs either way, and validity then follows Programmed. If anything throws,
        /// the exception is swallowed, leaving ProgramOK null when Login itself failed and page
        /// validity unchanged.
        /// </summary>
        void ProgramCommon(bool isPartialDownload = false)
        {
            try
            {
                ProgramOK = null;

                if (wizardManager.Login(false, false, SetRTCToPCTime, isPartialDownload))
                {
                    wizardManager.ParameterChangeManager.ResetParameterChanges();

                    ProgramOK = true;
                }
                else
                {
                    ProgramOK = false;
                }

                wizardManager.Save();

                SetPageValidityState(Programmed);
                
                // Programming can change what the storage and archive properties report, so the
                // view is told to re-read them.
                OnPropertyChanged("ProjectArchivePresent");
                OnPropertyChanged("ProjectArchivePresentInternalFlash");
                OnPropertyChanged("SDCardReady");
                OnPropertyChanged("InternalFlashReady");
                OnPropertyChanged("ProjectApplicationMatchesDrive");
            }
            catch (Exception)
            {
            }
        }


        bool ProjectApplicationMatchesDrive
        {
            get
            {
                return wizardManager.ApplicationStatus == DownloadStatus.OK;
            }
        }

        /// <summary>
        /// Raised when an archive download finishes, so the view re-reads the storage and archive
        /// flags.
        /// </summary>
        void WizardManager_OnProjectArchiveDownloadComplete(object sender, EventArgs e)
        {
            OnPropertyChanged("ProjectArchivePresent");
            OnPropertyChanged("ProjectArchivePresentInternalFlash");
            OnPropertyChanged("SDCardReady");
            OnPropertyChanged("InternalFlashReady");
        }

        /// <summary>
        /// A save can change the project file name, so the text box is refreshed.
        /// </summary>
        void WizardManager_OnProjectSaved(object sender, EventArgs e)
        {
            OnPropertyChanged("NewProjectFileName");
        }

        /// <summary>
        /// Runs on every add, remove or reset of the internal change list.
        /// </summary>
        void ChangedParametersInternal_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("IsParameterChange");

            /// we have to reprogram the drive following any parameter change
            if (IsParameterChange)
            {
                // Clearing ProgramOK also makes Programmed false, which marks the drive as needing
                // programming and enables partial programming again.
                ProgramOK = null;
            }
            else
            {
                // Nested conditionals yield null when SelectedDrive is null or IsDownloadRequired
                // is null, otherwise the flag's negation.
                ProgramOK = wizardManager.SelectedDrive != null ? wizardManager.SelectedDrive.IsDownloadRequired != null ? (bool?)!wizardManager.SelectedDrive.IsDownloadRequired : null : null;
            }

            OnPropertyChanged("ProjectArchivePresent");
            OnPropertyChanged("ProjectArchivePresentInternalFlash");
            OnPropertyChanged("SDCardReady");
            OnPropertyChanged("InternalFlashReady");
        }
        #endregion

        #region Members

        /// <summary>
        /// Backing fields for the commands, each created on first read of its property and reused
        /// afterwards.
        /// </summary>
        private RelayCommand programCommand;
        private RelayCommand programPartialCommand;
        private RelayCommand saveToDriveCommand;
        private string errorMessage;
        private bool isPartialDownload;
        /// <summary>
        /// Backing field for ProgramOK: null means not attempted or invalidated by a parameter
        /// change, and true or false is the last programming outcome.
        /// </summary>
        private bool? programOk;
        private RelayCommand<object> undoChangeCommand;

        #endregion        
    }
}
