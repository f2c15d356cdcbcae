// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PerformSetSupportOPCUAOperation
    {
        public PerformSetSupportOPCUAOperation(System.Windows.Forms.UserControl arg0, bool newValue, bool oldValue)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
