// The firmware page's part for the drives of the network to choose from; its view (XAML) is not among the part's files, so it holds
// the wizard manager the view binds through and lets it go when the page is left.
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel.Firmware
{
    public class DriveBrowserVM : ViewModelBaseNoEvents
    {
        public DriveBrowserVM(IWizardManager wizardManager)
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
