/*
 * Declares a grid column whose cell template is a DataGridViewSingleLineMappingVariableCell, so
 * the grid creates new cells in this column from that cell type.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace CodeBase.Grid
{
    public class DataGridViewSingleLineMappingVariableColumn : DataGridViewColumn
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        public DataGridViewSingleLineMappingVariableColumn()
            : base(new DataGridViewSingleLineMappingVariableCell())
        {
        }
    }
}
