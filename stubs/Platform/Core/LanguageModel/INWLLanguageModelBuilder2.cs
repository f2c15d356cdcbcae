// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface INWLLanguageModelBuilder2 : INWLLanguageModelBuilder
    {
        IExpression CreateCompoAccessExpression(string varname, string arg1);

        IStatement CreateCallStatement(object rtrigcall);

        ICallExpression2 CreateCallExpression(object arg0, bool arg1, string varname, List<IAssignmentExpression> assignments, List<IAssignmentExpression> outAssignments);

        IAssignmentExpression CreateAssignmentExpression(IExpression param, IExpression expression, bool arg2);

        IExpression CreateVariableExpression(string varname);

        IExpression CreateExpression(string empty, string empty1);

        IStatement CreateErrorStatement(string message);

        IStatement CreateAssignmentStatement(IExpression advancingExpr, IExpression orexpr, object flgs);

        IExpression CreateOperatorExpression(Operator oR, List<IExpression> exps);

        IIfStatement CreateIfStatement(List<IExpression> ifconditionsmultiple, List<ISequenceStatement2> ifcontentsmultiple, ISequenceStatement2 ifcontent);

        ISequenceStatement CreateSequenceStatement();

        IExpression CreateExpression(string outputName);

        IExpression CreateNegatedExpression(IExpression expression);

        IStatement CreateJumpStatement(IExpression produced_expression, string outputName);

        IStatement CreateReturnStatement(IExpression produced_expression);

        IStatement CreateWarningStatement(string sMsg);

        IStatement CreateAssignmentStatement(IExpression varExpr, IExpression enexpr, Flags arg2, bool arg3);

        IStatement CreateTypeAssertionStatement(object operandExpr, object boxType, bool checkInstance);

        IStatement CreateIfStatement(IExpression enoexpr, object seqEn);

        ISequenceStatement2 ParseSTSnippet(string knownSignatureImpl);

        IExpression CreateConversionExpression(string csSourceType, string csDestinationType, IExpression arg2);

        IStatement CreateErrorStatement(string message, string brokenElementHint);

        IExprementPosition CreateExprementPosition(long position);

        IStatement CreateExpressionStatement(IExpression expr);

        ILabelStatement CreateLabelStatement(string sLabel);
    }
}
