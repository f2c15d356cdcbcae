// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class SFCGeneratorSegment : SFCGeneratorContainer
    {
        public SFCGeneratorSegment()
        {
        }
        public void Generate(LStringBuilder sbStepTransition, bool arg1)
        {
            throw new NotImplementedException();
        }
    }
}
