/*
 * A grid text cell that holds a string and is edited in a MappingVariableEditingControl. When
 * editing starts, the base class prepares the control and the cell's value is then copied into it.
 * A value that is not a string, or null, reaches the control as null.
 */
using System;
using System.Windows.Forms;
using CodeBase.Mappings;

namespace CodeBase.Grid
{
    /// <summary>
    /// Grid cell holding a mapping variable name, edited in a single-line IEC text editor.
    /// </summary>
    public class DataGridViewSingleLineMappingVariableCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(MappingVariableEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(string); }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var editingControl = (MappingVariableEditingControl)this.DataGridView.EditingControl;
            editingControl.EditingControlFormattedValue = this.Value as string;
        }
    }
}
