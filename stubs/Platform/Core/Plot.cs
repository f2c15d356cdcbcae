// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Plot
    {
        public PELTELOR.ElreVia.FPlot.IConfig Config { get; set; }

        public PELTELOR.ElreVia.FPlot.Interval ComputeMinMaxY()
        {
            throw new System.NotImplementedException();
        }

        public void SetXRange(PELTELOR.ElreVia.FPlot.Interval iXrange)
        {
            throw new System.NotImplementedException();
        }
    }
}
