// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PerformSetAccessStateOperation
    {
        public PerformSetAccessStateOperation(System.Windows.Forms.UserControl symbolConfigEditor)
        {
        }
        public bool WasEffective { get; set; }

        public void Redo()
        {
            throw new System.NotImplementedException();
        }

        public void PerformAndRecord(object newCheckState, object toRemove)
        {
            throw new System.NotImplementedException();
        }
    }
}
