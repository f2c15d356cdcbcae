// Stand-in for the platform's table view: the columns of a TableView, in order.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TableColumnCollection : List<TableColumnHeader>, IColumns
    {
    }
}
