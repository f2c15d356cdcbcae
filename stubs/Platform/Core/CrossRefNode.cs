// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CrossRefNode
    {
        public CrossRefNode(PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
        {
        }
        public bool HasChildren { get; set; }

        public int ChildCount { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode Node { get; set; }

        public object GetChild(int i)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.IStringValue GetStringValue(int iColumn, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void AddChildNode(PELTELOR.ElreVia.Core.CrossRefNode cMNode)
        {
            throw new System.NotImplementedException();
        }
    }
}
