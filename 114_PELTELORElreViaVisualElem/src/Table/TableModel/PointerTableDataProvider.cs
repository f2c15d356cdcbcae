/*
 * Shows a pointer variable as the table of the type it points to. SetType keeps only the
 * pointed-to type. Every query is forwarded to a provider that the factory creates for that type
 * on first use. The variable name handed to that provider gets a '^' appended, so its titles
 * describe the dereferenced value. The visualization context must be set before the first query,
 * because creating the nested provider reads it.
 */
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
	/// <summary>
    /// Data model for Pointer variables. We create a Table based on the pointeds attributes.
	/// </summary>
	internal sealed class PointerTableDataProvider : AbstractTableDataProvider
	{
        #region Private members

        private IType _baseType;

        #endregion

        #region Public methods

        public override void SetType(IType type)
        {
            Debug.Assert(type is IPointerType, "No IArrayType passed");
            IPointerType ptrType = (IPointerType)type;
            _baseType = ptrType.Base;
        }
        #endregion

        private ITableDataProvider BaseTypeTableDataProvider
        {
            get
            {
                // Created on first use and cached afterwards, so a context or variable name set
                // after the first query does not reach the nested provider.
                if (this._baseTypeTableDataProvider == null)
                {
                    // For example, variable "pData" becomes "pData^" for the pointed-to provider.
                    string varName = string.Format("{0}^", GetVariableName());
                    this._baseTypeTableDataProvider =
                        TableDataProviderFactory.Instance.getTableDataProvider(_baseType,
                                                               this.VisualizationContext, varName);
                }
                return this._baseTypeTableDataProvider;
            }
        }

        private ITableDataProvider _baseTypeTableDataProvider = null;

        public override int GetFirstRowIndex() { return this.BaseTypeTableDataProvider.GetFirstRowIndex(); }

        public override int GetFirstColumnIndex() { return this.BaseTypeTableDataProvider.GetFirstColumnIndex(); }

        public override int GetColumnCount() { return this.BaseTypeTableDataProvider.GetColumnCount(); }

        public override int GetRowCount() { return this.BaseTypeTableDataProvider.GetRowCount(); }

        public override string GetColumnName(int iColumnIndex, bool bFullyQualified) { return this.BaseTypeTableDataProvider.GetColumnName(iColumnIndex, bFullyQualified); }

        public override TypeClass GetColumnType(int iColumnIndex) { return this.BaseTypeTableDataProvider.GetColumnType(iColumnIndex); }

        public override bool HasBaseType() { return this.BaseTypeTableDataProvider.HasBaseType(); }
    }
}
