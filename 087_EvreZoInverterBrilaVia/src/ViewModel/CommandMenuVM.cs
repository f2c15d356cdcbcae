// Base of the drive tool's view models that serve the wizard manager's commands and menus.
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class CommandMenuVM : ViewModelBaseNoEvents
    {
        protected IWizardManager wizardManager;

        public CommandMenuVM(IWizardManager wizardManager)
        {
            this.wizardManager = wizardManager;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string HelpText { get; set; }
        public string HelpKeyword { get; set; }
    }
}
