// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUUIDVersion
    {
        object Version5 { get; }

        object NameBasedSha1 { get; }
    }
}
