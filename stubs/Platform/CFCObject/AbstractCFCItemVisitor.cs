// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public class AbstractCFCItemVisitor
    {
        protected virtual bool DoAction(PELTELOR.ElreVia.CFCObject.ICFCElement item) { throw new System.NotImplementedException(); }

        protected virtual void DoActionFinal(PELTELOR.ElreVia.CFCObject.ICFCPage item) { }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public object StandardCellAttributes { get; set; }
    }
}
