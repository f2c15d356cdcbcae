// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class EditTriggerCW
    {
        public EditTriggerCW()
        {
        }
        public ViewModelBaseWizardManagerEvents DataContext { get; set; }

        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
