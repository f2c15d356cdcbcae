// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IRepositorySource2 : PELTELOR.ElreVia.VisualElemRepository.IRepositorySource
    {
        PELTELOR.ElreVia.VisualElemRepository.Profiles.IRepositoryProfile[] AvailableProfiles { get; }
    }
}
