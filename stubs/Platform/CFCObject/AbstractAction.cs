// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CFCObject
{
    public class AbstractAction
    {
        public virtual object Redo() { throw new NotImplementedException(); }

        public virtual object Undo() { throw new NotImplementedException(); }

        public virtual string Description { get; set; }

        public object _host { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public bool _bUseElementPageId { get; set; }

        public ICFCImplementationObject GetModifiableImplementationObject()
        {
            throw new NotImplementedException();
        }

        protected AbstractAction(object host)
        {
        }

        public void AssignPageId(object item)
        {
            throw new NotImplementedException();
        }
    }
}
