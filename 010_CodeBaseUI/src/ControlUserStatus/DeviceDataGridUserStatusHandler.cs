/*
 * Keeps the column widths of a DeviceDataGrid across sessions. Each width change is reported
 * through SaveControlStatus under a name built from the column index. Restore reads these names
 * back for the grid's current columns. A flag stops the widths that Restore sets from being saved
 * again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CodeBase.Grid;
using PELTELOR.ElreVia.Core.Options;

namespace CodeBaseUI.ControlUserStatus
{
    public class DeviceDataGridUserStatusHandler : IControlUserStatusHandler
    {
        private readonly DeviceDataGrid _deviceDataGrid;
        /// <summary>
        /// True only while Restore runs, so the width changes it makes are not reported back.
        /// </summary>
        private bool _isRestoring;

        public DeviceDataGridUserStatusHandler( DeviceDataGrid deviceDataGrid )
        {
            _deviceDataGrid = deviceDataGrid;

            // The handler subscribes here, so changes made before a callback is assigned are
            // dropped by the null check.
            _deviceDataGrid.ColumnWidthChanged += OnColumnWidthChanged;
        }

        public Control Control
        {
            get { return _deviceDataGrid; }
        }

        public SaveOptionCallback SaveControlStatus { get; set; }

        public void Restore( IOptionKey controlSubKey )
        {
            try
            {
                _isRestoring = true;
                foreach ( var columnIndex in Enumerable.Range( 0, _deviceDataGrid.ColumnCount ) )
                {
                    var valueName = GetColumnWithValueName( columnIndex );
                    // Only int values for the grid's current column indexes are read, so stored
                    // entries beyond ColumnCount are ignored.
                    if ( controlSubKey.HasValue( valueName, typeof( int ) ) )
                    {
                        var columnWidth = (int)controlSubKey[valueName];
                        // Widths are kept at 5 or more; a stored 0 becomes 5.
                        _deviceDataGrid.Columns[columnIndex].Width = Math.Max( 5, columnWidth );
                    }
                }
            }
            finally
            {
                // Done in finally, so the flag is cleared even if setting a width throws.
                _isRestoring = false;
            }
        }

        private static string GetColumnWithValueName( int columnIndex )
        {
            // Column 2 gives "Columns[2].Width"; the same name is used when saving and when
            // restoring.
            return string.Format( "Columns[{0}].Width", columnIndex );
        }

        private void OnColumnWidthChanged( object sender, DataGridViewColumnEventArgs e )
        {
            if ( _isRestoring || SaveControlStatus == null )
            {
                return;
            }

            SaveControlStatus( ( (Control)sender ), GetColumnWithValueName( e.Column.Index ), e.Column.Width );
        }
    }
}
