// Stand-in for the platform's graphical editor control library: the names of a cell's standard
// attributes.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public static class StandardCellAttributes
    {
        public const string FORE_COLOR = "ForeColor";
        public const string BACK_COLOR = "BackColor";
        public const string FONT = "Font";
    }
}
