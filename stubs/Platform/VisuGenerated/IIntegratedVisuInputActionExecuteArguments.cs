// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IIntegratedVisuInputActionExecuteArguments
    {
        IClientData ClientData { get; }

        IEnumValueLookup EnumValueLookup { get; }

        IGeneratedVisualizationInstance GeneratedVisualizationInstance { get; }

        Guid OnlineApplication { get; }

        IGeneratedAssemblyObjectFactory ObjectFactory { get; }

        object VisualElementIEC { get; }

        object Visualisation { get; }
    }
}
