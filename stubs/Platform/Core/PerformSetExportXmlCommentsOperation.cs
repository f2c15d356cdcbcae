// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PerformSetExportXmlCommentsOperation
    {
        public PerformSetExportXmlCommentsOperation(System.Windows.Forms.UserControl arg0, bool bNewValue, bool bOldValue)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
