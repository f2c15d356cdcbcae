// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuOnlineManagerInitialized
    {
        void Initialize(Guid applicationGuid, IGeneratedVisualizationInstance instance, IVisuMessageManager visuMessageManager);

        void WriteVariables();

        void Dispose();
    }
}
