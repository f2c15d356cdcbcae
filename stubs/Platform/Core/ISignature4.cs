// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ISignature4 : ISignature3
    {
        string ChecksumNoInit { get; }

        string Checksum { get; }

        string OrgName { get; }

        string LibraryPath { get; }

        object Name { get; }

        object ParentSignatureId { get; }

        int PackMode { get; }
    }
}
