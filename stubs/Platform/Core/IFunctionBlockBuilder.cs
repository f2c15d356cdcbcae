// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IFunctionBlockBuilder
    {
        string Name { get; set; }

        void AddToLanguageModel(object builder, ILanguageModel languageModel);

        void AddVariableDeclaration(object arg0, VarFlag input, string arg2, object iNT, IExpression countLineStyleNotSolid);

        void SetInhibitOnlineChange(bool arg0);

        void Initialize(ILanguageModelBuilder lmbuilder, object fbInhibitOnlineChangeInstanceGuid, object objectGuid);

        void AddMethod(IMethodBuilder getVersion);

        void AddVariableDeclaration(object arg0, VarFlag local, string arg2, string arg3);

        void SetExtends(object arg0, string arg1, string arg2);
    }
}
