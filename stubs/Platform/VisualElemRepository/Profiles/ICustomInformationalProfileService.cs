// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface ICustomInformationalProfileService
    {
        IEnumerable<string> ProfileNames { get; }

        Profile GetProfile(string stProfile);
    }
}
