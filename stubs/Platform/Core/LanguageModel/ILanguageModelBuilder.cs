// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder
    {
        ILibParameterTable CreateLibraryParameterTable();

        ILMLibraryInfo CreateLibInfo(string arg0, string stNamespace, object arg2, object systemLibrary, object publishSymbolsInContainer, object linkAllContent, bool bLinkInSimulation, bool bQualifiedOnly);

        ILMPlaceholderInfo CreateLibraryPlaceholder(string stDisplayName, string stLibraryId, string stNamespace, object publishSymbolsInContainer, object linkAllContent, bool bLinkInSimulation, Guid resolverGuid);

        ILMLibraryList CreateLibraryList(object objectGuid);

        ILanguageModel CreateLanguageModel(Guid applicationGuid, Guid pouGuid, object objectGuid, string sLibraryID);

        IExpression CreateLiteralExpression(object arg0, object value, TypeClass typeClass);

        IPragmaIfStatement CreatePragmaIfStatement(object arg0, IDefinedExpression existDefineExpression, ISequenceStatement2 sequenceThen, ISequenceStatement2 sequenceElse);

        IExpression CreateConversionExpression(object arg0, TypeClass dWORD, TypeClass dINT, object rightId);

        IExpression CreateLiteralExpression(object arg0, object value, TypeClass typeClass, int arg3);

        ISequenceStatement2 CreateSequenceStatement(object arg0);

        IDefinedExpression CreateDefinedExpression(object arg0, object existVariableReference);

        IVariableReference CreateVariableReference(object arg0, object rightId);

        IExpression2 CreateCompoAccessExpression(object arg0, IExpression ptrVariable, object arg2);

        IVariableExpression2 CreateVariableExpression(object arg0, string stEnumMember);

        void CreateCompilerMessage(IExprementPosition experimentPosition, IStatement emptyStatement, string msg, object sev);

        IStatement CreateEmptyStatement(object arg0);

        IOperatorExpression CreateOperatorExpression(object arg0, Operator bitOffsetOf, IExpression expressionInfo);

        object CreateIfStatement(object arg0, IExpression defineExpression, ISequenceStatement2 sequenceProperty, ISequenceStatement2 sequenceVariable);

        IOperatorExpression CreateOperatorExpression(object arg0, Operator and, IExpression expressionInfo, IExpression getterAccess);

        ILiteralExpression CreateLiteralExpression(object arg0, object uiMaxRecordCount);

        IStatement CreateExpressionStatement(IExpression callExpression);

        IExprementPosition CreateExprementPosition(long position);

        IIndexAccessExpression CreateIndexAccessExpression(object arg0, object arg1, object arg2);

        IStatement CreateForStatement(object arg0, object arg1, object arg2, object arg3, ISequenceStatement body);

        IAssignmentExpression CreateAssignmentExpression(object arg0, object arg1, object arg2);

        IStatement CreateAssignmentStatement(object arg0, IExpression arg1, IExpression arg2);

        IExpression CreateCallExpression(object arg0, object arg1, object arg2, object arg3, List<IAssignmentExpression> arguments, List<IAssignmentExpression> arg5);

        IPouReference CreatePouReference(object arg0, IExpression trendMgrGetConfigFromFilePtr);

        IExpression CreateDeRefAccessExpression(object arg0, object arg1);
    }
}
