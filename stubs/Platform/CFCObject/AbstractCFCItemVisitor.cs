// Stand-in for the platform (declared from what its callers use): the CFC object's visitor base.
// ICFCImplementationObject.Accept walks the items: DoAction of an implementation object, page or
// element returns whether to visit the items below it, DoActionFinal follows them.
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public class AbstractCFCItemVisitor
    {
        protected internal virtual bool DoAction(ICFCImplementationObject item) { return true; }

        protected internal virtual bool DoAction(ICFCPage item) { return true; }

        protected internal virtual bool DoAction(ICFCElement item) { return true; }

        protected internal virtual void DoAction(ICFCPin item) { }

        protected internal virtual void DoAction(ICFCText item) { }

        protected internal virtual void DoAction(ICFCConnection item) { }

        protected internal virtual void DoAction(ICFCParameter item) { }

        protected internal virtual void DoActionFinal(ICFCImplementationObject item) { }

        protected internal virtual void DoActionFinal(ICFCPage item) { }

        protected internal virtual void DoActionFinal(ICFCElement item) { }
    }
}
