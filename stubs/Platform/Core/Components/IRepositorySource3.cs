// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IRepositorySource3 : IRepositorySource2
    {
        IRepositoryProfile[] AvailableExtensions { get; }
    }
}
