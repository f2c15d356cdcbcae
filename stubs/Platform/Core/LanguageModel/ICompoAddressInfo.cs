// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompoAddressInfo
    {
        IAddressInfo Base { get; }

        int Offset { get; }
    }
}
