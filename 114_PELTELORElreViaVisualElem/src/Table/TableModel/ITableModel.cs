using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    /// <summary>
    /// Indices start at the values returned by GetFirstRowIndex and GetFirstColumnIndex, not always
    /// at 0. Count and name lookups use the same index space.
    /// </summary>
    interface ITableModel
    {
        int GetFirstRowIndex();
        int GetFirstColumnIndex();

        int GetColumnCount();
        int GetRowCount();

        string GetColumnName(int iColumnIndex, bool bFullyQualified);

        TypeClass GetColumnType(int iColumnIndex);

        bool HasBaseType();

        /// <summary>
        /// Gets the bounds of a potentially multi-dimensional array
        /// </summary>
        /// <returns>First dimension's bounds are the first entry of the returned array</returns>
        ArrayBound[] GetArrayBounds();

        /// <summary>
        /// Determines if the type that is used to base the table model contains arrays. If it does,
        /// the amount of array dimensions is given back out, as well as the base type used for the array.
        /// </summary>
        /// <param name="iCountDimensions">Dimension count of the array</param>
        /// <param name="baseType">Base type used for the array</param>
        /// <returns>true if that datatype based the model is an array, false otherwise</returns>
        bool IsArray(out int iCountDimensions, out IType baseType);
    }
}
