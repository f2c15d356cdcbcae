// The firmware page's part for the firmware of the selected drive; its view (XAML) is not among the part's files, so it holds
// the wizard manager the view binds through and lets it go when the page is left.
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel.Firmware
{
    public class DriveFirmwareVM : ViewModelBaseNoEvents
    {
        public DriveFirmwareVM(IWizardManager wizardManager)
        {
            WizardManager = wizardManager;
        }

        public IWizardManager WizardManager { get; private set; }

        public override void Dispose()
        {
            WizardManager = null;
            base.Dispose();
        }
    }
}
