// The check of the selected drive's hardware against what the project requires: a power stack,
// comms option, IO option or system option that the project names and the drive does not have
// fitted is a hardware configuration error.
using System;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class DriveHardwareManager : IDriveHardwareManager
    {
        private readonly IWizardManager wizardManager;
        private bool hasHardwareConfigErrors;

        public DriveHardwareManager(IWizardManager wizardManager)
        {
            this.wizardManager = wizardManager;
            wizardManager.OnDriveSelected += (sender, e) => Check();
            wizardManager.OnParameterUploadComplete += (sender, e) => Check();
        }

        public event EventHandler OnHasDrivehardwareErrorsChanged;

        public bool HasHardwareConfigErrors => hasHardwareConfigErrors;

        /// <summary>Checks the selected drive anew and tells when the result changes.</summary>
        public void Check()
        {
            bool errors = HasErrors(wizardManager.SelectedDrive);
            if (errors != hasHardwareConfigErrors)
            {
                hasHardwareConfigErrors = errors;
                OnHasDrivehardwareErrorsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal static bool HasErrors(IInverterDrive10 drive)
        {
            if (drive == null)
                return false;
            return Mismatch(drive.PowerStackRequired, drive.PowerStack)
                || Mismatch(drive.CommsOptionRequired, drive.Option)
                || Mismatch(drive.IoOptionRequired, drive.IO)
                || Mismatch(drive.SystemOptionRequired, drive.SystemOptionFitted);
        }

        private static bool Mismatch(string required, string fitted)
        {
            return !string.IsNullOrEmpty(required) && !string.Equals(required, fitted, StringComparison.OrdinalIgnoreCase);
        }
    }
}
