// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public class ProjectDiffView
    {
        public ProjectDiffView()
        {
        }
        public object RightLabel { get; set; }

        public object LeftLabel { get; set; }

        public bool CanForwardToObject { get; set; }

        public event System.EventHandler TreeDoubleClick;

        public System.Guid SelectedObjectGuid { get; set; }

        public int ChangesCount { get; set; }

        public int DeletionsCount { get; set; }

        public int AdditionsCount { get; set; }

        public bool ExplicitNodeExpand { get; set; }

        public bool GetForwardToObjectTarget(out int nLeftProjectHandle, out System.Guid leftObjectGuid, out int nRightProjectHandle, out System.Guid rightObjectGuid, out object acceptState)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Core.ICompareProject leftProject, PELTELOR.ElreVia.Core.ICompareProject rightProject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            throw new System.NotImplementedException();
        }
    }
}
