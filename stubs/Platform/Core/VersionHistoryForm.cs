// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VersionHistoryForm
    {
        public VersionHistoryForm(System.Collections.Generic.SortedList<byte, object> list)
        {
        }
        public void ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
