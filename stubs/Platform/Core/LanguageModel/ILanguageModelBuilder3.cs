// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder3 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder2
    {
        object CreateStructureInitialisation(object arg0, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> assignments);

        PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression CreateAssignmentExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression2 arg1, PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression arg2);

        object CreateArrayInitialisation(object arg0, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IExpression> arrayData);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateAssignmentStatement(object arg0, object stAppName, object value_TRUE_Literal);

        PELTELOR.ElreVia.Core.LanguageModel.ITypeDeclarationStatement CreateStructDeclaration(object arg0, string name, PELTELOR.ElreVia.Core.LanguageModel.IExpression baseExpr, object arg3, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 structBlock, PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag none);

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 CreateSequenceStatement(object arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IVariableDeclarationListStatement CreateVariableDeclarationListStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.VarFlag local, object varBlock);

        object CreatePragmaIfStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression enCond, object assigns, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 arg3);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreatePragmaOperatorExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.Operator not, PELTELOR.ElreVia.Core.LanguageModel.IExpression arg2, object arg3);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateEmptyStatement(object arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateOperatorExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.Operator or, PELTELOR.ElreVia.Core.LanguageModel.IExpression eDestination, PELTELOR.ElreVia.Core.LanguageModel.IExpression arg3);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression(string driverInitTypeConstantName, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateConversionExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.TypeClass dInt, PELTELOR.ElreVia.Core.LanguageModel.TypeClass dWord, object arg3);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateOperatorExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.Operator sIZEOF, PELTELOR.ElreVia.Core.LanguageModel.IExpression driverInit);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateHasAttributeExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression providerType, string arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreatePouReference(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression2 arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateDeRefAccessExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression2 arg1);

        PELTELOR.ElreVia.Core.LanguageModel.ITypeDeclarationStatement CreateEnumTypeDeclaration(object arg0, string name, object arg2, PELTELOR.ElreVia.Core.LanguageModel.IEnumDeclarationListStatement enumDeclList, PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag none);

        PELTELOR.ElreVia.Core.LanguageModel.IEnumDeclarationListStatement CreateEnumDeclarationListStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType baseType, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IEnumDeclarationStatement> enumsDecl);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc);

        PELTELOR.ElreVia.Core.LanguageModel.IEnumDeclarationStatement CreateEnumDeclarationStatement(object arg0, string name, PELTELOR.ElreVia.Core.LanguageModel.IExpression optInitialValue);

        PELTELOR.ElreVia.Core.LanguageModel.IPOUDeclarationStatement CreatePOUDeclarationStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.Operator arg1, string name);

        PELTELOR.ElreVia.Core.LanguageModel.ILMPOU CreatePou(string name, System.Guid languageModelGuid);

        object CreateIfStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression2 varDeativate, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 arg2, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 arg3);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateCompoAccessExpression(object arg0, object dataSrcImpl_Sources, PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression2 arg2);

        PELTELOR.ElreVia.Core.LanguageModel.ILMGlobVarlist CreateGlobVarlist(string name, System.Guid languageModelGuid);

        object CreatePragmaAttributeStatement(object arg0, object aTTRIBUTE_SIGNATURE_FLAG, string arg2);

        void CreateCompilerMessage(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IStatement stmt, string text, object severity, object global);

        object CreateVariableDeclarationStatement(object arg0, string name, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type, PELTELOR.ElreVia.Core.LanguageModel.IExpression optInitialValue, object arg4);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CreateComplexType(string type, out object errorMessage);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreatePragmaStatement2(object arg0, string line);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateDefinedExpression(object arg0, object arg1);

        object CreateVariableReference(object arg0, object condition1);

        PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression CreateLiteralExpression(object arg0, object value);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateIndexAccessExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression array, PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateNonFormalCallExpression(object arg0, object methodExpr, object arg2, object arg3, object arguments, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> arg5);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateExpressionStatement(PELTELOR.ElreVia.Core.LanguageModel.IExpression arg0);

        object CreateDefineReference(object arg0, string define);

        PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression2 CreateVariableExpression(object arg0, string ident);

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 CreateSequenceStatement(object arg0, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IStatement> stmts);

        PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression CreateLiteralExpression(object arg0, string value, PELTELOR.ElreVia.Core.LanguageModel.TypeClass wString);

        object DuplicateExprement(object expr);

        object CreateNonFormalCallStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression2 compoAccess, object arg2, object arg3, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IExpression> arguments, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> arg5);

        PELTELOR.ElreVia.Core.LanguageModel.ILMDataType CreateDataType(string name, System.Guid languageModelGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel CreateLanguageModel(System.Guid applicationGuid, System.Guid empty, System.Guid objectGuid, string projectNameAsLibrary);

        PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel CreateLanguageModelOfXml(string arg0, object arg1);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType ParseType(string stBaseType, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IStatement CreateCallStatement(object arg0, PELTELOR.ElreVia.Core.LanguageModel.IExpression calleeExpression, object arg2, object arg3, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> arg4, System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression> arg5);

        object CreateSuperExpression(object arg0);
    }
}
