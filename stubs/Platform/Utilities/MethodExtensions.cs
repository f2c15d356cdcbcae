// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class MethodExtensions
    {
        public static bool SequenceContain(IList<Point> endPoints, IList<Point> indexPoints)
        {
            throw new NotImplementedException();
        }
    }
}
