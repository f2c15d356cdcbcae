// Stand-in for the platform's table view: a grid of TableCells under TableColumnHeaders, shown
// by a DataGridView. Editing a cell raises AfterCellEdit (a handler may cancel the edit); a right
// click raises ContextMenuTrigger.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TableView : UserControl
    {
        readonly DataGridView _grid = new DataGridView();
        readonly TableColumnCollection _columns = new TableColumnCollection();
        readonly TableCellMatrix _cells;
        int _nUpdating;

        public TableView()
        {
            _cells = new TableCellMatrix(this);
            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.CellEndEdit += OnCellEndEdit;
            _grid.MouseUp += OnMouseUp;
            Controls.Add(_grid);
        }

        public delegate void ContextMenuHandler(object sender, TableViewExContextMenuEventArgs e);
        public delegate void AfterCellEditHandler(object sender, CellEditEventArgs e);

        public event ContextMenuHandler ContextMenuTrigger;

        public event AfterCellEditHandler AfterCellEdit;

        public IColumns Columns
        {
            get { return _columns; }
        }

        public TableCellMatrix Cells
        {
            get { return _cells; }
        }

        public int[] SelectedRows
        {
            get
            {
                int[] rows = new int[_grid.SelectedRows.Count];
                for (int i = 0; i < rows.Length; i++)
                    rows[i] = _grid.SelectedRows[i].Index;
                return rows;
            }
            set
            {
                _grid.ClearSelection();
                foreach (int nRow in value)
                    if (nRow < _grid.Rows.Count)
                        _grid.Rows[nRow].Selected = true;
            }
        }

        public void BeginUpdate()
        {
            _nUpdating++;
        }

        public void EndUpdate()
        {
            if (_nUpdating > 0 && --_nUpdating == 0)
                Refill();
        }

        public void BeginEdit(int nRow, int nColumn)
        {
            _grid.CurrentCell = _grid[nColumn, nRow];
            _grid.BeginEdit(true);
        }

        /// <summary>Ends an open edit; with bCancel its value is dropped.</summary>
        public void EndEdit(bool bCancel)
        {
            if (!_grid.IsCurrentCellInEditMode)
                return;
            if (bCancel)
                _grid.CancelEdit();
            _grid.EndEdit();
        }

        public void EnsureVisible(int nRow, int nColumn)
        {
            if (nRow >= 0 && nRow < _grid.Rows.Count)
                _grid.FirstDisplayedScrollingRowIndex = nRow;
        }

        /// <summary>Shows the columns and cells again (at the end of an update, or for a changed cell).</summary>
        internal void Refill()
        {
            if (_nUpdating > 0)
                return;
            while (_grid.Columns.Count > _columns.Count)
                _grid.Columns.RemoveAt(_grid.Columns.Count - 1);
            while (_grid.Columns.Count < _columns.Count)
                _grid.Columns.Add(new DataGridViewTextBoxColumn());
            for (int nColumn = 0; nColumn < _columns.Count; nColumn++)
            {
                _grid.Columns[nColumn].HeaderText = _columns[nColumn].Text;
                if (_columns[nColumn].Width > 0)
                    _grid.Columns[nColumn].Width = _columns[nColumn].Width;
            }
            _grid.Rows.Clear();
            for (int nRow = 0; nRow < _cells.RowCount; nRow++)
            {
                _grid.Rows.Add();
                for (int nColumn = 0; nColumn < _columns.Count; nColumn++)
                    ShowCell(nRow, nColumn);
            }
        }

        void ShowCell(int nRow, int nColumn)
        {
            TableCell cell = _cells[nRow, nColumn];
            DataGridViewCell gridCell = _grid[nColumn, nRow];
            gridCell.Value = cell == null ? null : cell.Value;
            gridCell.ReadOnly = cell == null || cell.NoEdit || _columns[nColumn].NoEdit;
            gridCell.Style.ForeColor = cell == null || cell.ForeColor.IsEmpty ? SystemColors.WindowText : cell.ForeColor;
        }

        internal void CellChanged(int nRow, int nColumn)
        {
            if (_nUpdating == 0 && nRow < _grid.Rows.Count && nColumn < _grid.Columns.Count)
                ShowCell(nRow, nColumn);
        }

        void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            TableCell cell = _cells[e.RowIndex, e.ColumnIndex];
            if (cell == null || AfterCellEdit == null)
                return;
            CellEditEventArgs args = new CellEditEventArgs { Cell = cell, Value = Convert.ToString(_grid[e.ColumnIndex, e.RowIndex].Value) };
            AfterCellEdit(this, args);
            if (args.CancelEdit && e.RowIndex < _grid.Rows.Count)
                ShowCell(e.RowIndex, e.ColumnIndex);
        }

        void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && ContextMenuTrigger != null)
                ContextMenuTrigger(this, new TableViewExContextMenuEventArgs { ClientPosition = e.Location });
        }
    }
}
