// The firmware page's part for the scan for drives; its view (XAML) is not among the part's files, so it holds
// the wizard manager the view binds through and lets it go when the page is left.
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel.Firmware
{
    public class DriveScanVM : ViewModelBaseNoEvents
    {
        public DriveScanVM(IWizardManager wizardManager)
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
