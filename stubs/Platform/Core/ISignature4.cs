// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ISignature4 : ISignature3
    {
        string ChecksumNoInit { get; }

        string Checksum { get; }

        int PackMode { get; }
    }
}
