// Stand-in for the platform (declared from what its callers use).
using System;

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

        public event EventHandler TreeDoubleClick;

        public Guid SelectedObjectGuid { get; set; }

        public int ChangesCount { get; set; }

        public int DeletionsCount { get; set; }

        public int AdditionsCount { get; set; }

        public bool ExplicitNodeExpand { get; set; }

        public bool GetForwardToObjectTarget(out int nLeftProjectHandle, out Guid leftObjectGuid, out int nRightProjectHandle, out Guid rightObjectGuid, out object acceptState)
        {
            throw new NotImplementedException();
        }

        public void Initialize(ICompareProject leftProject, ICompareProject rightProject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            throw new NotImplementedException();
        }
    }
}
