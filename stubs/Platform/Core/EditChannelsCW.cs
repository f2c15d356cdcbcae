// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class EditChannelsCW
    {
        public EditChannelsCW()
        {
        }
        public ViewModelBaseWizardManagerEvents DataContext { get; set; }

        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
