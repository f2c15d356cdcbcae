// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface INWLLanguageModelBuilder2 : PELTELOR.ElreVia.Core.LanguageModel.INWLLanguageModelBuilder
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateCompoAccessExpression(string varname, string arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateCallStatement(object rtrigcall);

        PELTELOR.ElreVia.Core.ICallExpression2 CreateCallExpression(object arg0, bool arg1, string varname, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> assignments, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> outAssignments);

        PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression CreateAssignmentExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression param, PELTELOR.ElreVia.Core.LanguageModel.IExpression expression, bool arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateVariableExpression(string varname);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateExpression(string empty, string empty1);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateErrorStatement(string nWLErrorTriggerInFunction);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateAssignmentStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression advancingExpr, PELTELOR.ElreVia.Core.LanguageModel.IExpression orexpr, object flgs);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateOperatorExpression(PELTELOR.ElreVia.Core.LanguageModel.Operator oR, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IExpression> exps);

        PELTELOR.ElreVia.Core.LanguageModel.IIfStatement CreateIfStatement(System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IExpression> ifconditionsmultiple, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2> ifcontentsmultiple, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 ifcontent);

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement CreateSequenceStatement();

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateExpression(string outputName);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateNegatedExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression expression);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateJumpStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression produced_expression, string outputName);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateReturnStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression produced_expression);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateWarningStatement(string sMsg);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateAssignmentStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression varExpr, PELTELOR.ElreVia.Core.LanguageModel.IExpression enexpr, PELTELOR.ElreVia.Core.Flags arg2, bool arg3);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateTypeAssertionStatement(object operandExpr, object boxType, bool checkInstance);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateIfStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression enoexpr, object seqEn);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement ParseSTSnippet(string knownSignatureImpl);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateConversionExpression(string csSourceType, string csDestinationType, PELTELOR.ElreVia.Core.LanguageModel.IExpression arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateErrorStatement(string nWLWarnBrokenElementDetected, string brokenElementHint);

        PELTELOR.ElreVia.Core.IExprementPosition CreateExprementPosition(long arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateExpressionStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression expr);

        PELTELOR.ElreVia.Core.LanguageModel.ILabelStatement CreateLabelStatement(string sLabel);
    }
}
