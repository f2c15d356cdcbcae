// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ImportDialog
    {
        public ImportDialog()
        {
        }
        public PELTELOR.ElreVia.Core.Objects.IPSNode SelectedTargetNode { get; set; }

        public System.Windows.Forms.DialogResult DialogResult { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry> GetSelectedEntries()
        {
            throw new System.NotImplementedException();
        }

        public void Close()
        {
            throw new System.NotImplementedException();
        }

        public void Show(object frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry[] entries)
        {
            throw new System.NotImplementedException();
        }
    }
}
