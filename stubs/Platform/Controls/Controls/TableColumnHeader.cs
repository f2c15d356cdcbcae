// Stand-in for the platform's table view: a column of a TableView, its title and width.
using System.ComponentModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TableColumnHeader : Component
    {
        public TableColumnHeader(IContainer components)
        {
            components.Add(this);
        }

        public string Text { get; set; }

        /// <summary>0: the grid's width.</summary>
        public int Width { get; set; }

        public bool NoEdit { get; set; }

        public object Value { get; set; }

        public object Sorter { get; set; }

        public object Renderer { get; set; }

        public object Editor { get; set; }
    }
}
