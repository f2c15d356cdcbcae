// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtils
    {
        void VisitAllVariables(IVariableVisitor visitor, object parseTree);
        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseAndTypifyExpression(System.Guid appGuid, string stExpression, int signatureIdOpt, out System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessage> messageOfCondition);
    }
}
