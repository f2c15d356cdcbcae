// The scan page: the drives found on the network and the one chosen. Leaving it with a drive
// uploads the drive's project archive (the upload variant) or opens the drive's project (else its
// default project, unless the page is the variant without one).
using System;
using System.Collections.ObjectModel;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class DriveScanViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        /// <summary>
        /// This is set for the variant of the page that, on leaving, uploads the drive's project
        /// archive instead of opening a project.
        /// </summary>
        private readonly bool uploadArchive;
        /// <summary>
        /// This is set for the variant that may leave without any project when the drive has none,
        /// instead of loading the drive's default project.
        /// </summary>
        private readonly bool noDefaultProject;

        public DriveScanViewModel(IWizardManager wizardManager, ITask parent, int id, bool uploadArchive, bool noDefaultProject)
            : base(wizardManager, parent, id)
        {
            this.uploadArchive = uploadArchive;
            this.noDefaultProject = noDefaultProject;
            wizardManager.OnDriveSelected += WizardManager_OnDriveSelected;
            wizardManager.OnDetectionComplete += WizardManager_OnDetectionComplete;
        }

        public ObservableCollection<IInverterDrive> Drives => wizardManager.Drives;

        public IInverterDrive10 SelectedDrive
        {
            get { return wizardManager.SelectedDrive; }
            set { wizardManager.SelectedDrive = value; }
        }

        public int DetectionProgress => wizardManager.DetectionProgress;

        public bool IsOkToStartDetection => wizardManager.IsOkToStartDetection;

        /// <summary>The first visit scans the network.</summary>
        public override void EnteringPage()
        {
            // Leaving needs a drive, so validity follows any selection a previous visit left
            // behind.
            SetPageValidityState(SelectedDrive != null);
            // FirstScanStarted limits this to one automatic scan, and later visits keep the list
            // found before. The scan also waits until IsOkToStartDetection allows it.
            if (!wizardManager.FirstScanStarted && wizardManager.IsOkToStartDetection)
            {
                wizardManager.StartDriveDetection(true);
            }
            base.EnteringPage();
        }

        public override bool OkToLeavePage()
        {
            // The order of the checks decides the outcome. No drive blocks leaving; the upload
            // variant returns the upload's result. Otherwise the drive's own project comes first,
            // then nothing (noDefaultProject), then the default project. A false from any loader
            // keeps the user on the page.
            if (SelectedDrive == null)
                return false;
            if (uploadArchive)
                return wizardManager.UploadArchiveFromSelectedDrive();
            if (wizardManager.ProjectPresentForSelectedDrive)
                return wizardManager.LoadNewElreViaProject(wizardManager.ProjectForSelectedDrive, false);
            if (noDefaultProject)
                return true;
            // The path the default project was loaded from is not used here.
            string filePath;
            return wizardManager.LoadDefaultProjectForSelectedDrive(false, out filePath);
        }

        public override void Dispose()
        {
            wizardManager.OnDriveSelected -= WizardManager_OnDriveSelected;
            wizardManager.OnDetectionComplete -= WizardManager_OnDetectionComplete;
            base.Dispose();
        }

        /// <summary>
        /// The selection can change in the wizard manager, not only through this page's setter, so
        /// validity and the bound selection are refreshed from the event.
        /// </summary>
        private void WizardManager_OnDriveSelected(object sender, EventArgs e)
        {
            SetPageValidityState(SelectedDrive != null);
            OnPropertyChanged("SelectedDrive");
        }

        /// <summary>
        /// After a scan, both the drive list and whether a new scan may start can have changed.
        /// </summary>
        private void WizardManager_OnDetectionComplete(object sender, EventArgs e)
        {
            OnPropertyChanged("Drives");
            OnPropertyChanged("IsOkToStartDetection");
        }
    }
}
