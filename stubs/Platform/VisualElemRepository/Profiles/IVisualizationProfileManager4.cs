// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager4 : IVisualizationProfileManager3
    {
        void AddNecessaryLibrariesFromNewestProfile(int nProjectHandle, Guid empty);

        bool VisualizationProfileVersionGreaterEq(ushort generation, ushort version, ushort servicePack, ushort patch);
    }
}
