// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFunctionBlockBuilder
    {
        string Name { get; set; }

        void AddToLanguageModel(object arg0, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel languageModel);

        void AddVariableDeclaration(object arg0, PELTELOR.ElreVia.Core.LanguageModel.VarFlag input, string arg2, object iNT, PELTELOR.ElreVia.Core.LanguageModel.IExpression countLineStyleNotSolid);

        void SetInhibitOnlineChange(bool arg0);

        void Initialize(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder, object fbInhibitOnlineChangeInstanceGuid, object objectGuid);

        void AddMethod(PELTELOR.ElreVia.Core.IMethodBuilder getVersion);

        void AddVariableDeclaration(object arg0, PELTELOR.ElreVia.Core.LanguageModel.VarFlag local, string arg2, string arg3);

        void SetExtends(object arg0, string arg1, string arg2);
    }
}
