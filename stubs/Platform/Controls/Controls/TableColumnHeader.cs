// Stand-in for the platform (declared from what its callers use).
using System.ComponentModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TableColumnHeader
    {
        public TableColumnHeader(IContainer components)
        {
        }
        public object Value { get; set; }

        public string Text { get; set; }

        public object Sorter { get; set; }

        public object Renderer { get; set; }

        public object Editor { get; set; }

        public bool NoEdit { get; set; }

        public int Width { get; set; }
    }
}
