// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompoAddressInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo Base { get; }

        int Offset { get; }
    }
}
