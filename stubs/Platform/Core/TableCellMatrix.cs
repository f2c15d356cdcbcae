// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class TableCellMatrix
    {
        public TableCell this[int nRow, int iNDEX_VALUE_COLUMN]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public void RemoveRow(int nRow)
        {
            throw new NotImplementedException();
        }

        public int AddRow()
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }
    }
}
