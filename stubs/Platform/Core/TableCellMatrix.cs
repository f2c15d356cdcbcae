// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TableCellMatrix
    {
        public PELTELOR.ElreVia.Core.TableCell this[int nRow, int iNDEX_VALUE_COLUMN]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }
        public void RemoveRow(int nRow)
        {
            throw new System.NotImplementedException();
        }

        public int AddRow()
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }
    }
}
