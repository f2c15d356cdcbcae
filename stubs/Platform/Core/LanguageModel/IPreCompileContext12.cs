// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext12 : PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext11
    {
        object LibraryTable { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo> GetIdentifierInfoFast(object objectGuid, string symbol);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ISignature> GetAllSignaturesFlat();
    }
}
