// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CFCObject
{
    public class AbstractCFCItemVisitor
    {
        protected virtual bool DoAction(ICFCElement item) { throw new NotImplementedException(); }

        protected virtual void DoActionFinal(ICFCPage item) { }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public object StandardCellAttributes { get; set; }
    }
}
