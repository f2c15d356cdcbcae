// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.Core
{
    public class Plot
    {
        public PELTELOR.ElreVia.FPlot.IConfig Config { get; set; }

        public Interval ComputeMinMaxY()
        {
            throw new NotImplementedException();
        }

        public void SetXRange(Interval iXrange)
        {
            throw new NotImplementedException();
        }
    }
}
