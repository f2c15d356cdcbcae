// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericViewer : PELTELOR.ElreVia.ProjectCompare.IEmbeddedDiffViewer
    {
        PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodePair GetParentNode(object node);

        void Initialize(PELTELOR.ElreVia.ProjectCompare.IDiffGenericContentProvider provider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodePair> FindNodes(string aTTRIBUTE_COLUMN_TEMPLATE);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodePair> GetChildren(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodePair nodePair);
    }
}
