// The drive hardware page: what the project requires against what the selected drive has
// fitted. The page is valid while they match.
using System;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class DriveHardwareViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        public DriveHardwareViewModel(IWizardManager wizardManager, ITask parent, int id) : base(wizardManager, parent, id)
        {
            // Only the error event is watched here; SelectedDrive is read afresh in EnteringPage
            // on each visit.
            wizardManager.DriveHardwareManager.OnHasDrivehardwareErrorsChanged += DriveHardwareManager_OnHasDrivehardwareErrorsChanged;
        }

        public IInverterDrive10 SelectedDrive => wizardManager.SelectedDrive;

        public bool HasHardwareConfigErrors => wizardManager.DriveHardwareManager.HasHardwareConfigErrors;

        public override void EnteringPage()
        {
            // The page is valid only with a drive chosen and no hardware errors. For example, a
            // selected drive with a mismatch (HasHardwareConfigErrors true) leaves it invalid, and
            // so does no drive at all.
            SetPageValidityState(SelectedDrive != null && !HasHardwareConfigErrors);
            OnPropertyChanged("SelectedDrive");
            base.EnteringPage();
        }

        public override void Dispose()
        {
            wizardManager.DriveHardwareManager.OnHasDrivehardwareErrorsChanged -= DriveHardwareManager_OnHasDrivehardwareErrorsChanged;
            base.Dispose();
        }

        private void DriveHardwareManager_OnHasDrivehardwareErrorsChanged(object sender, EventArgs e)
        {
            // This applies the same rule as EnteringPage, again whenever the error state changes
            // while the page is open, and then announces the new error state to the view.
            SetPageValidityState(SelectedDrive != null && !HasHardwareConfigErrors);
            OnPropertyChanged("HasHardwareConfigErrors");
        }
    }
}
