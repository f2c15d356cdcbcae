// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MarkRange
    {
        public System.Drawing.Brush Brush { get; set; }

        public object Length { get; set; }

        public object Offset { get; set; }
    }
}
