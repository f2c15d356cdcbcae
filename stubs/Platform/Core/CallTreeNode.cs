// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core
{
    public class CallTreeNode
    {
        public bool HasChildren { get; set; }

        public int ChildCount { get; set; }

        public ICrossReferenceNode Node { get; set; }

        public bool IsCaller { get; set; }

        public bool IsRootNode { get; set; }

        public object GetChild(int i)
        {
            throw new NotImplementedException();
        }
    }
}
