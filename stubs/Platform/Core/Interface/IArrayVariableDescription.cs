// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Interface
{
    public interface IArrayVariableDescription
    {
        int FirstRowIndex { get; }

        int RowCount { get; }

        int FirstColumnIndex { get; }

        int ColumnCount { get; }

        string DataArrayType { get; set; }
    }
}
