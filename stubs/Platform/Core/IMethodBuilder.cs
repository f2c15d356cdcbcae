// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMethodBuilder
    {
        string Name { get; set; }

        void AddStatement(object arg0, object ifStatement);

        void SetReturnType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass uDINT);

        void Initialize(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder, System.Guid fbGetInitializeVersionInstanceGuid, object objectGuid);

        void AddVariableDeclaration(object arg0, PELTELOR.ElreVia.Core.LanguageModel.VarFlag local, string arg2, object iNT);
    }
}
