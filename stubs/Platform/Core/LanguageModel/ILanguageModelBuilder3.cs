// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder3 : ILanguageModelBuilder2
    {
        IExpression CreateStructureInitialisation(object arg0, List<IAssignmentExpression> assignments);

        IAssignmentExpression CreateAssignmentExpression(object arg0, IVariableExpression2 arg1, ILiteralExpression arg2);

        object CreateArrayInitialisation(object arg0, List<IExpression> arrayData);

        IStatement CreateAssignmentStatement(object arg0, object stAppName, object value_TRUE_Literal);

        ITypeDeclarationStatement CreateStructDeclaration(object arg0, string name, IExpression baseExpr, object arg3, ISequenceStatement2 structBlock, SignatureFlag none);

        IVariableDeclarationListStatement CreateVariableDeclarationListStatement(object arg0, VarFlag local, object varBlock);

        object CreatePragmaIfStatement(object arg0, IExpression enCond, object assigns, ISequenceStatement2 arg3);

        IExpression CreatePragmaOperatorExpression(object arg0, Operator not, IExpression arg2, object arg3);

        IOperatorExpression CreateOperatorExpression(object arg0, Operator or, IExpression eDestination, IExpression arg3);

        IExpression ParseExpression(string driverInitTypeConstantName, bool arg1);

        IExpression CreateHasAttributeExpression(object arg0, IExpression providerType, string arg2);

        IExpression CreatePouReference(object arg0, IVariableExpression2 arg1);

        IExpression CreateDeRefAccessExpression(object arg0, IVariableExpression2 arg1);

        ITypeDeclarationStatement CreateEnumTypeDeclaration(object arg0, string name, object arg2, IEnumDeclarationListStatement enumDeclList, SignatureFlag none);

        IEnumDeclarationListStatement CreateEnumDeclarationListStatement(object arg0, ICompiledType baseType, List<IEnumDeclarationStatement> enumsDecl);

        ICompiledType CreateSimpleType(TypeClass tc);

        IEnumDeclarationStatement CreateEnumDeclarationStatement(object arg0, string name, IExpression optInitialValue);

        IPOUDeclarationStatement CreatePOUDeclarationStatement(object arg0, Operator arg1, string name);

        ILMPOU CreatePou(string name, Guid languageModelGuid);

        object CreateIfStatement(object arg0, IVariableExpression2 varDeativate, ISequenceStatement2 arg2, ISequenceStatement2 arg3);

        IExpression CreateCompoAccessExpression(object arg0, object dataSrcImpl_Sources, IVariableExpression2 arg2);

        ILMGlobVarlist CreateGlobVarlist(string name, Guid languageModelGuid);

        object CreatePragmaAttributeStatement(object arg0, object attributeName, string arg2);

        void CreateCompilerMessage(object arg0, IStatement stmt, string text, object severity, object global);

        object CreateVariableDeclarationStatement(object arg0, string name, ICompiledType type, IExpression optInitialValue, object arg4);

        ICompiledType CreateComplexType(string type, out PELTELOR.ElreVia.Core.Messages.IMessage errorMessage);

        IStatement CreatePragmaStatement2(object arg0, string line);

        IExpression CreateIndexAccessExpression(object arg0, IExpression array, ILiteralExpression arg2);

        IExpression CreateNonFormalCallExpression(object arg0, object methodExpr, object arg2, object arg3, object arguments, List<IAssignmentExpression> arg5);

        object CreateDefineReference(object arg0, string define);

        ISequenceStatement2 CreateSequenceStatement(object arg0, List<IStatement> stmts);

        ILiteralExpression CreateLiteralExpression(object arg0, string value, TypeClass wString);

        object DuplicateExprement(object expr);

        object CreateNonFormalCallStatement(object arg0, IExpression2 compoAccess, object arg2, object arg3, List<IExpression> arguments, List<IAssignmentExpression> arg5);

        ILMDataType CreateDataType(string name, Guid languageModelGuid);

        ILanguageModel CreateLanguageModel(Guid applicationGuid, Guid empty, Guid objectGuid, string projectNameAsLibrary);

        ILanguageModel CreateLanguageModelOfXml(string arg0, object arg1);

        ICompiledType ParseType(string stBaseType, bool arg1);

        IStatement CreateCallStatement(object arg0, IExpression calleeExpression, object arg2, object arg3, List<IAssignmentExpression> arg4, List<IAssignmentExpression> arg5);

        object CreateSuperExpression(object arg0);
    }
}
