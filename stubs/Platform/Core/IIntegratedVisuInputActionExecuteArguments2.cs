// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IIntegratedVisuInputActionExecuteArguments2 : IIntegratedVisuInputActionExecuteArguments
    {
        Guid VisuObjectGuid { get; }

        int VisuProjectHandle { get; }
    }
}
