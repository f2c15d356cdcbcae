// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface ICustomInformationalProfileService
    {
        System.Collections.Generic.IEnumerable<string> ProfileNames { get; }

        PELTELOR.ElreVia.Core.Components.Profile GetProfile(string stProfile);
    }
}
