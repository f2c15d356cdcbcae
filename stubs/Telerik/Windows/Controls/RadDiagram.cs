// Stand-in for Telerik.Windows.Controls.RadDiagram (Telerik's diagrams): a control showing a graph
// source on a grid, with a routing service and the active mouse tool.
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Diagrams.Core;

namespace Telerik.Windows.Controls
{
    public class RadDiagram : Control
    {
        public RadDiagram()
        {
            SnapX = 10;
            SnapY = 10;
            RoutingService = new RoutingService();
        }

        public IGraphSource GraphSource { get; set; }

        public double SnapX { get; set; }

        public double SnapY { get; set; }

        public RoutingService RoutingService { get; private set; }

        public MouseTool ActiveTool { get; set; }

        /// <summary>The point on the diagram (the stand-in neither pans nor zooms).</summary>
        public Point GetTransformedPoint(Point point)
        {
            return point;
        }
    }
}
