// Stand-in for the platform's plot library: sets the ranges of the axes of a plot control.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.FPlot
{
    public interface IAxisScaler
    {
        void SetAxisRanges(IList<PlotAxis> axes, IList<PlotDiagram> diags);
    }
}
