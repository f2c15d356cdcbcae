// Stand-in for the platform's CAM library: the master and slave ranges of a cam.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Holds a cam's master and slave start and end; Clone copies member-wise.
    /// </summary>
    [Serializable]
    public class CAMArea : ICAMArea, ICloneable
    {
        public CAMArea(double dMasterStart, double dSlaveStart, double dMasterEnd, double dSlaveEnd)
        {
            this.dMasterStart = dMasterStart;
            this.dSlaveStart = dSlaveStart;
            this.dMasterEnd = dMasterEnd;
            this.dSlaveEnd = dSlaveEnd;
        }

        public double dSlaveEnd { get; set; }

        public double dSlaveStart { get; set; }

        public double dMasterEnd { get; set; }

        public double dMasterStart { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
