// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InterfaceObject
{
    public interface IPreCompileContext3 : PELTELOR.ElreVia.Core.IPreCompileContext2
    {
        string GetNamespaceOfLibrary(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext precomInterface, object arg1);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] GetSubSignatures(object objectGuid);
    }
}
