// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class Selection
    {
        public int Start { get; set; }

        public int End { get; set; }

        public int EndLine { get; set; }

        public int StartLine { get; set; }
    }
}
