// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IGVLBuilder
    {
        string Name { get; set; }

        void AddToLanguageModel(object builder, ILanguageModel languageModel);

        void AddAttribute(string arg0, string stReferenceToObjectGuid);

        void AddAttribute(string arg0);

        void SetSignatureFlag(SignatureFlag forceHMISignature);

        void SetGlobalInitSlot(string arg0);

        void AddVariableDeclaration(object arg0, VarFlag flags, string arg2, object type);

        void AddVariableDeclaration(object arg0, VarFlag arg1, string arg2, object iNT, object arg4);

        void AddAttribute(object arg0, VarFlag global, string arg2);

        void Initialize(ILanguageModelBuilder lmbuilder, object objectGuid, object objectGuid2);
    }
}
