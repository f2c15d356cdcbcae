// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public class MarkRange
    {
        public Brush Brush { get; set; }

        public int Length { get; set; }

        public int Offset { get; set; }
    }
}
