// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGVLBuilder
    {
        string Name { get; set; }

        void AddToLanguageModel(object arg0, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel languageModel);

        void AddAttribute(string arg0, string stReferenceToObjectGuid);

        void AddAttribute(string arg0);

        void SetSignatureFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag forceHMISignature);

        void SetGlobalInitSlot(string arg0);

        void AddVariableDeclaration(object arg0, PELTELOR.ElreVia.Core.LanguageModel.VarFlag global, string arg2, object bOOL);

        void AddVariableDeclaration(object arg0, PELTELOR.ElreVia.Core.LanguageModel.VarFlag arg1, string arg2, object iNT, object arg4);

        void AddAttribute(object arg0, PELTELOR.ElreVia.Core.LanguageModel.VarFlag global, string arg2);

        void Initialize(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder, object objectGuid, object objectGuid2);
    }
}
