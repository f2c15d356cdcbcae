// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder
    {
        PELTELOR.ElreVia.Core.ILibParameterTable CreateLibraryParameterTable();

        PELTELOR.ElreVia.Core.ILMLibraryInfo CreateLibInfo(string arg0, string stNamespace, object arg2, object systemLibrary, object publishSymbolsInContainer, object linkAllContent, bool bLinkInSimulation, bool bQualifiedOnly);

        PELTELOR.ElreVia.Core.ILMPlaceholderInfo CreateLibraryPlaceholder(string stDisplayName, string stLibraryId, string stNamespace, object publishSymbolsInContainer, object linkAllContent, bool bLinkInSimulation, System.Guid resolverGuid);

        PELTELOR.ElreVia.Core.ILMLibraryList CreateLibraryList(object objectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel CreateLanguageModel(System.Guid applicationGuid, System.Guid pouGuid, object objectGuid, string sLibraryID);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateLiteralExpression(object arg0, object yAxis, PELTELOR.ElreVia.Core.LanguageModel.TypeClass wSTRING);

        PELTELOR.ElreVia.Core.LanguageModel.IPragmaIfStatement CreatePragmaIfStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IDefinedExpression existDefineExpression, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 sequenceThen, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 sequenceElse);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateConversionExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.TypeClass dWORD, PELTELOR.ElreVia.Core.LanguageModel.TypeClass dINT, object rightId);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateLiteralExpression(object arg0, uint graphColor, PELTELOR.ElreVia.Core.LanguageModel.TypeClass dWORD, int arg3);

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 CreateSequenceStatement(object arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IDefinedExpression CreateDefinedExpression(object arg0, object existVariableReference);

        PELTELOR.ElreVia.Core.LanguageModel.IVariableReference CreateVariableReference(object arg0, object rightId);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression2 CreateCompoAccessExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression ptrVariable, object arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression2 CreateVariableExpression(object arg0, string stEnumMember);

        void CreateCompilerMessage(PELTELOR.ElreVia.Core.IExprementPosition experimentPosition, PELTELOR.ElreVia.Core.LanguageModel.IStatement emptyStatement, string msg, object sev);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateEmptyStatement(object arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateOperatorExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.Operator bitOffsetOf, PELTELOR.ElreVia.Core.LanguageModel.IExpression expressionInfo);

        object CreateIfStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression defineExpression, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 sequenceProperty, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 sequenceVariable);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateOperatorExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.Operator and, PELTELOR.ElreVia.Core.LanguageModel.IExpression expressionInfo, PELTELOR.ElreVia.Core.LanguageModel.IExpression2 getterAccess);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateLiteralExpression(object arg0, object uiMaxRecordCount);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateExpressionStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression callExpression);

        PELTELOR.ElreVia.Core.IExprementPosition CreateExprementPosition(long position);

        PELTELOR.ElreVia.Core.LanguageModel.IIndexAccessExpression CreateIndexAccessExpression(object arg0, object arg1, object arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateForStatement(object arg0, object arg1, object arg2, object arg3, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement sequenceStatement0);

        PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression CreateAssignmentExpression(object arg0, object arg1, object arg2);

        object CreateAssignmentStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IIndexAccessExpression arg1, PELTELOR.ElreVia.Core.LanguageModel.IIndexAccessExpression arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateCallExpression(object arg0, object arg1, object arg2, object arg3, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> arguments, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> arg5);

        PELTELOR.ElreVia.Core.LanguageModel.IPouReference CreatePouReference(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression trendMgrGetConfigFromFilePtr);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateDeRefAccessExpression(object arg0, object arg1);
    }
}
