// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IGeneratedVisualizationInstance
    {
        PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext GlobalContext { get; }

        PELTELOR.ElreVia.VisuGenerated.IVisuManager VisuManager { get; }

        PELTELOR.ElreVia.Core.IVisualizationData3 VisualizationData { get; set; }

        PELTELOR.ElreVia.VisuGenerated.IEventQueue EventQueue { get; }

        PELTELOR.ElreVia.Core.IGeneratedPaintResult PaintResult { get; }

        uint ClientId { get; }

        event System.EventHandler<PELTELOR.ElreVia.VisualPaintCommands.LogMessageEventArgs> LoggedMessage;

        void CyclicCall();
    }
}
