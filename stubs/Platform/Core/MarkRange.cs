// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public class MarkRange
    {
        public Brush Brush { get; set; }

        public object Length { get; set; }

        public object Offset { get; set; }
    }
}
