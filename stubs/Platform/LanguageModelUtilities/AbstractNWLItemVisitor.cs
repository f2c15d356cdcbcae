// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class AbstractNWLItemVisitor
    {
        protected virtual void DoAction(PELTELOR.ElreVia.Core.LanguageModel.IOperand iop) { }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
