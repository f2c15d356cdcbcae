// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core
{
    public class CrossRefNode
    {
        public CrossRefNode(ICrossReferenceNode node)
        {
        }
        public bool HasChildren { get; set; }

        public int ChildCount { get; set; }

        public ICrossReferenceNode Node { get; set; }

        public object GetChild(int i)
        {
            throw new NotImplementedException();
        }

        public IStringValue GetStringValue(int iColumn, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void AddChildNode(CrossRefNode cMNode)
        {
            throw new NotImplementedException();
        }
    }
}
