/*
 * A wizard page view model that builds three child view models (drive browser, scan and firmware)
 * lazily on first access, each sharing the page's wizard manager. Leaving the page disposes any
 * that were built and clears their fields, so the next access after the page is re-entered
 * constructs a fresh instance. ArchiveDownloadedSuccessfully can only be set from inside the
 * class.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.ViewModel.Firmware;
using System;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class FirmwareViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable, IDisposable
    {
        #region Private Data

        private DriveBrowserVM driveBrowserVM;
        private DriveScanVM driveScanVM;
        private DriveFirmwareVM driveFirmwareVM;
        #endregion Private Data

        #region Public Properties
        public bool ArchiveDownloadedSuccessfully { get; private set; }

        /// <summary>
        /// Lazily built on first get and then reused until LeavingPage clears it; the same pattern
        /// applies to DriveFirmwareVM and DriveScanVM.
        /// </summary>
        public DriveBrowserVM DriveBrowserVM
        {
            get
            {
                if (driveBrowserVM == null)
                {
                    driveBrowserVM = new DriveBrowserVM(wizardManager);
                }
                return driveBrowserVM;
            }
        }


        public DriveFirmwareVM DriveFirmwareVM
        {
            get
            {
                if (driveFirmwareVM == null)
                {
                    driveFirmwareVM = new DriveFirmwareVM(wizardManager);
                }
                return driveFirmwareVM;
            }
        }

        public DriveScanVM DriveScanVM
        {
            get
            {
                if (driveScanVM == null)
                {
                    driveScanVM = new DriveScanVM(wizardManager);
                }
                return driveScanVM;
            }
        }

        #endregion Public Properties

        public FirmwareViewModel(IWizardManager wizardManager, ITask parent, int id) : base(wizardManager, parent, id)
        {
        }

        /// <summary>
        /// Base handling runs first, then each child that was actually created is disposed. Nulling
        /// the field afterwards lets the lazy getter build a new instance instead of handing back a
        /// disposed one.
        /// </summary>
        public override void LeavingPage()
        {
            base.LeavingPage();

            if (driveBrowserVM != null)
            {
                driveBrowserVM.Dispose();
                driveBrowserVM = null;
            }
            if (driveFirmwareVM != null)
            {
                driveFirmwareVM.Dispose();
                driveFirmwareVM = null;
            }
            if (driveScanVM != null)
            {
                driveScanVM.Dispose();
                driveScanVM = null;
            }
        }
    }
}
