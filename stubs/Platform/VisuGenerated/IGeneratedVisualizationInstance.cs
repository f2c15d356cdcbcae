// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IGeneratedVisualizationInstance
    {
        IGlobalContext GlobalContext { get; }

        IVisuManager VisuManager { get; }

        IVisualizationData3 VisualizationData { get; set; }

        IEventQueue EventQueue { get; }

        IGeneratedPaintResult PaintResult { get; }

        uint ClientId { get; }

        event EventHandler<LogMessageEventArgs> LoggedMessage;

        void CyclicCall();
    }
}
