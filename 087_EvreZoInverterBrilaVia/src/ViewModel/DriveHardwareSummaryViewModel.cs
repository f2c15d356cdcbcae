// The application page's summary of the drive hardware: what the project requires, what the
// selected drive has fitted, and whether they differ.
using System;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class DriveHardwareSummaryViewModel : CommandMenuVM
    {
        public DriveHardwareSummaryViewModel(IWizardManager wizardManager) : base(wizardManager)
        {
            // Both a new drive selection and a change in the hardware error state can change what
            // the two properties return, so either event refreshes both of them.
            wizardManager.OnDriveSelected += WizardManager_Changed;
            wizardManager.DriveHardwareManager.OnHasDrivehardwareErrorsChanged += WizardManager_Changed;
        }

        public IInverterDrive10 SelectedDrive => wizardManager.SelectedDrive;

        public bool HasHardwareConfigErrors => wizardManager.DriveHardwareManager.HasHardwareConfigErrors;

        public override void Dispose()
        {
            // Removes the same handler from both events before the base disposes, so the wizard
            // manager's events keep no reference to a disposed view model.
            wizardManager.OnDriveSelected -= WizardManager_Changed;
            wizardManager.DriveHardwareManager.OnHasDrivehardwareErrorsChanged -= WizardManager_Changed;
            base.Dispose();
        }

        /// <summary>
        /// One handler serves both events and always announces both properties, whichever event
        /// fired.
        /// </summary>
        private void WizardManager_Changed(object sender, EventArgs e)
        {
            OnPropertyChanged("SelectedDrive");
            OnPropertyChanged("HasHardwareConfigErrors");
        }
    }
}
