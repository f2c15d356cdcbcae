// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PerformSetLayoutCalculatorAction
    {
        public PerformSetLayoutCalculatorAction(System.Windows.Forms.UserControl arg0, System.Guid newGuid, System.Guid oldGuid)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
