// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationInfo
    {
        object Profile { get; }

        object ProjectName { get; }

        object Description { get; }

        object Version { get; }

        object Author { get; }

        ILastModification LastModification { get; }
    }
}
