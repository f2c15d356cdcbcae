// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PerformSetIncludeCallablesAction
    {
        public PerformSetIncludeCallablesAction(System.Windows.Forms.UserControl arg0, bool newIsChecked, bool oldIsChecked)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
