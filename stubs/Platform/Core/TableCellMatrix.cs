// Stand-in for the platform's table view: the cells of a TableView by row and column.
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class TableCellMatrix
    {
        readonly TableView _view;
        readonly List<Dictionary<int, TableCell>> _rows = new List<Dictionary<int, TableCell>>();

        internal TableCellMatrix(TableView view)
        {
            _view = view;
        }

        public int RowCount
        {
            get { return _rows.Count; }
        }

        /// <summary>null where no cell was set.</summary>
        public TableCell this[int nRow, int nColumn]
        {
            get
            {
                TableCell cell;
                return _rows[nRow].TryGetValue(nColumn, out cell) ? cell : null;
            }
            set
            {
                _rows[nRow][nColumn] = value;
                if (value != null)
                {
                    value.Matrix = this;
                    value.Row = nRow;
                    value.Column = nColumn;
                }
                _view.CellChanged(nRow, nColumn);
            }
        }

        public int AddRow()
        {
            _rows.Add(new Dictionary<int, TableCell>());
            _view.Refill();
            return _rows.Count - 1;
        }

        public void RemoveRow(int nRow)
        {
            _rows.RemoveAt(nRow);
            for (int n = nRow; n < _rows.Count; n++)
                foreach (TableCell cell in _rows[n].Values)
                    cell.Row = n;
            _view.Refill();
        }

        public void Clear()
        {
            _rows.Clear();
            _view.Refill();
        }

        internal void CellChanged(TableCell cell)
        {
            _view.CellChanged(cell.Row, cell.Column);
        }
    }
}
