// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public class AbstractAction
    {
        public virtual object Redo() { throw new System.NotImplementedException(); }

        public virtual object Undo() { throw new System.NotImplementedException(); }

        public virtual string Description { get; set; }

        public object _host { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public bool _bUseElementPageId { get; set; }

        public PELTELOR.ElreVia.CFCObject.ICFCImplementationObject GetModifiableImplementationObject()
        {
            throw new System.NotImplementedException();
        }

        protected AbstractAction(object host)
        {
        }

        public void AssignPageId(object item)
        {
            throw new System.NotImplementedException();
        }
    }
}
