// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RestoreMode
    {
        public RestoreMode()
        {
        }
        public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Guid, bool>> GetCheckedItems { get; set; }

        public uint NumberOfCRCSlaves { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }

        public void CheckItem(System.Guid logicalDevGuids)
        {
            throw new System.NotImplementedException();
        }

        public void AddListItem(string stName, System.Guid logicalDevGuids)
        {
            throw new System.NotImplementedException();
        }
    }
}
