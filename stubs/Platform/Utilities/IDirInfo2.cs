// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDirInfo2 : PELTELOR.ElreVia.Core.Online.IDirInfo
    {
        PELTELOR.ElreVia.Core.AdditionalDirInfo AdditionalDirInfoFlags { get; }
    }
}
