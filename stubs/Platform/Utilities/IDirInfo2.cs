// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDirInfo2 : IDirInfo
    {
        AdditionalDirInfo AdditionalDirInfoFlags { get; }
    }
}
