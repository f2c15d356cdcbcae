// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPreCompileContext9 : PELTELOR.ElreVia.Core.IPreCompileContext8
    {
        object[] AllSignatures { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo[] GetIdentifierInfo(object objectGuid, string searchStr);

        object GetSignature(System.Guid gdSig);
    }
}
