// Stand-in for the platform's CAM library: how a cam is compiled (by default its points; sampled
// tables take the number of samples).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    [Serializable]
    public class CAMProperty : ICAMProperty2, ICloneable
    {
        public CAMProperty()
        {
            CompileType = CAMCompileType.XYVA;
            Points = 256;
        }

        public CAMCompileType CompileType { get; set; }

        public int Points { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
