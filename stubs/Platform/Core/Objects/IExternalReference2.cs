// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IExternalReference2 : PELTELOR.ElreVia.Core.Objects.IExternalReference
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }

        uint CRC { get; }
    }
}
