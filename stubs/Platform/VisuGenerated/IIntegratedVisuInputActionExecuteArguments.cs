// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IIntegratedVisuInputActionExecuteArguments
    {
        PELTELOR.ElreVia.VisuGenerated.IClientData ClientData { get; }

        PELTELOR.ElreVia.VisuGenerated.IEnumValueLookup EnumValueLookup { get; }

        PELTELOR.ElreVia.VisuGenerated.IGeneratedVisualizationInstance GeneratedVisualizationInstance { get; }

        System.Guid OnlineApplication { get; }

        PELTELOR.ElreVia.Core.Objects.IObjectFactory ObjectFactory { get; }

        object VisualElementIEC { get; }

        object Visualisation { get; }
    }
}
