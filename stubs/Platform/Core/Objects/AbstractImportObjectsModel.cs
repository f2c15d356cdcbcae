// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractImportObjectsModel
    {
        public static PELTELOR.ElreVia.Core.Objects.IComparer Comparer { get; set; }
        public virtual System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry> GetChildEntries(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node, PELTELOR.ElreVia.Core.Objects.IMetaObject selectedMetaObject) { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public int ProjectHandle { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry> Entries { get; set; }

        public void RaiseChanged(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs arg0)
        {
            throw new System.NotImplementedException();
        }

        public bool AcceptsParentObject(PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry entry, PELTELOR.ElreVia.Core.Objects.IMetaObject selectedMetaObject, out string stMissingDeviceDesc)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry> GetAllChildEntries(PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry entry)
        {
            throw new System.NotImplementedException();
        }

        public object GetIcon(PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry entry)
        {
            throw new System.NotImplementedException();
        }

        protected AbstractImportObjectsModel(int projectHandle, PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry[] entries, bool arg2)
        {
        }
        public PELTELOR.ElreVia.Controls.Controls.IUnderlyingModel UnderlyingModel { get; set; }

        public void Sort(object arg0, bool arg1, object singleton)
        {
            throw new System.NotImplementedException();
        }
    }
}
