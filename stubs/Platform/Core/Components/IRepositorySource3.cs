// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IRepositorySource3 : PELTELOR.ElreVia.Core.Components.IRepositorySource2
    {
        PELTELOR.ElreVia.VisualElemRepository.Profiles.IRepositoryProfile[] AvailableExtensions { get; }

        PELTELOR.ElreVia.VisualElemRepository.Profiles.IRepositoryProfile[] AvailableProfiles { get; }
    }
}
