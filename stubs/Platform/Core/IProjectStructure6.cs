// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectStructure6 : IProjectStructure5
    {
        PELTELOR.ElreVia.Core.Objects.IPSObjectStream CreateObjectStream();
    }
}
