// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class TrendStorageConfigDialog
    {
        public TrendStorageConfigDialog(PELTELOR.ElreVia.TrendRecordingObjects.ITrendRecordingObject2 trendRecordingObject)
        {
        }
        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            throw new System.NotImplementedException();
        }
    }
}
