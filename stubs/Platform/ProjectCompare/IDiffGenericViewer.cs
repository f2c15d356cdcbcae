// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericViewer : IEmbeddedDiffViewer
    {
        IDiffGenericNodePair GetParentNode(object node);

        void Initialize(IDiffGenericContentProvider provider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);

        IEnumerable<IDiffGenericNodePair> FindNodes(string aTTRIBUTE_COLUMN_TEMPLATE);

        IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair nodePair);
    }
}
