// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class EditTriggerCW
    {
        public EditTriggerCW()
        {
        }
        public PELTELOR.ElreVia.Core.ViewModelBaseWizardManagerEvents DataContext { get; set; }

        public void ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
