// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InterfaceObject
{
    public interface IPreCompileContext3 : IPreCompileContext2
    {
        string GetNamespaceOfLibrary(IPreCompileContext precomInterface, object arg1);

        ISignature[] GetSubSignatures(object objectGuid);
    }
}
