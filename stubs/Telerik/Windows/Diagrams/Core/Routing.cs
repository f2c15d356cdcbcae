// Stand-in for Telerik.Windows.Diagrams.Core's routing and mouse tools (Telerik's diagrams).
namespace Telerik.Windows.Diagrams.Core
{
    public interface IRouter
    {
    }

    public class RoutingService
    {
        public IRouter Router { get; set; }

        public IRouter FreeRouter { get; set; }
    }

    /// <summary>
    /// Routes nothing in this stub; Telerik's AStarRouter routes connections around shapes.
    /// </summary>
    public class AStarRouter : IRouter
    {
        public AStarRouter(object diagram)
        {
            Diagram = diagram;
        }

        public object Diagram { get; private set; }

        public bool WallOptimization { get; set; }
    }

    public enum MouseTool
    {
        PointerTool,
        PanTool,
        TextTool,
        PencilTool,
        PathTool,
        ConnectorTool
    }
}
