// Stand-in for the platform: the network list's language model builder over the compiler's builder.
// The compiler is not part of the stand-in; a new sequence is built by the compiler's builder, the
// other statements and expressions are not built here.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class NWLLanguageModelBuilder : INWLLanguageModelBuilder2
    {
        readonly ILanguageModelBuilder5 _builder;

        public NWLLanguageModelBuilder(ILanguageModelBuilder5 builder5)
        {
            _builder = builder5;
        }

        public INWLItem CurrentItem { get; set; }

        public IExpression CreateCompoAccessExpression(string varname, string arg1)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateCallStatement(object rtrigcall)
        {
            throw new NotImplementedException();
        }

        public ICallExpression2 CreateCallExpression(object arg0, bool arg1, string varname, List<IAssignmentExpression> assignments, List<IAssignmentExpression> outAssignments)
        {
            throw new NotImplementedException();
        }

        public IAssignmentExpression CreateAssignmentExpression(IExpression param, IExpression expression, bool arg2)
        {
            throw new NotImplementedException();
        }

        public IExpression CreateVariableExpression(string varname)
        {
            throw new NotImplementedException();
        }

        public IExpression CreateExpression(string empty, string empty1)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateErrorStatement(string message)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateAssignmentStatement(IExpression advancingExpr, IExpression orexpr, object flgs)
        {
            throw new NotImplementedException();
        }

        public IExpression CreateOperatorExpression(Operator oR, List<IExpression> exps)
        {
            throw new NotImplementedException();
        }

        public IIfStatement CreateIfStatement(List<IExpression> ifconditionsmultiple, List<ISequenceStatement2> ifcontentsmultiple, ISequenceStatement2 ifcontent)
        {
            throw new NotImplementedException();
        }

        public ISequenceStatement CreateSequenceStatement()
        {
            return _builder.CreateSequenceStatement(null);
        }

        public IExpression CreateExpression(string outputName)
        {
            throw new NotImplementedException();
        }

        public IExpression CreateNegatedExpression(IExpression expression)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateJumpStatement(IExpression produced_expression, string outputName)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateReturnStatement(IExpression produced_expression)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateWarningStatement(string sMsg)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateAssignmentStatement(IExpression varExpr, IExpression enexpr, Flags arg2, bool arg3)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateTypeAssertionStatement(object operandExpr, object boxType, bool checkInstance)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateIfStatement(IExpression enoexpr, object seqEn)
        {
            throw new NotImplementedException();
        }

        public ISequenceStatement2 ParseSTSnippet(string knownSignatureImpl)
        {
            throw new NotImplementedException();
        }

        public IExpression CreateConversionExpression(string csSourceType, string csDestinationType, IExpression arg2)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateErrorStatement(string message, string brokenElementHint)
        {
            throw new NotImplementedException();
        }

        public IExprementPosition CreateExprementPosition(long position)
        {
            throw new NotImplementedException();
        }

        public IStatement CreateExpressionStatement(IExpression expr)
        {
            throw new NotImplementedException();
        }

        public ILabelStatement CreateLabelStatement(string sLabel)
        {
            throw new NotImplementedException();
        }
    }
}
