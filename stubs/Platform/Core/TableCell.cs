// Stand-in for the platform's table view: a cell of a TableView; a change shows in the view.
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public class TableCell : PELTELOR.ElreVia.Utilities.ICell
    {
        string _stValue;
        Color _foreColor;
        bool _bNoEdit;

        internal TableCellMatrix Matrix { get; set; }

        public int Row { get; internal set; }

        public int Column { get; internal set; }

        public object Tag { get; set; }

        public EditableChoiceTableCellEditor Editor { get; set; }

        public string Value
        {
            get { return _stValue; }
            set { _stValue = value; Changed(); }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; Changed(); }
        }

        public bool NoEdit
        {
            get { return _bNoEdit; }
            set { _bNoEdit = value; Changed(); }
        }

        public long ItemId
        {
            get { return Row; }
        }

        public int Top
        {
            get { return Row; }
        }

        public int Left
        {
            get { return Column; }
        }

        void Changed()
        {
            if (Matrix != null)
                Matrix.CellChanged(this);
        }
    }
}
