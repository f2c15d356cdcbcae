using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
	/// <summary>
	/// Data model for atomic variables, e.g. int, dint, sint, usint. 
	/// 
	/// We create always set is single item containing the variable name. If this names
	/// contains type definitions, we also get these.
	/// </summary>
	internal sealed class BaseTableDataProvider : AbstractTableDataProvider
	{
        #region Private members

	    /// <summary>
	    /// IType object provided by the caller
	    /// </summary>
		private IType _type;

        #endregion

        #region Pulic methods

        /// <summary>
        /// Set <tt>IType</tt> of the variable this data model instance is
        /// used for.
        /// </summary>
        /// <param name="type"><tt>IType</tt> object for a passed variable.</param>
        public override void SetType( IType type )
		{
			// Any type is accepted. The provider always gives a fixed 1x1 table at index 0.
			_type = type;
		}

        /// <summary>
        /// The topmost row of the created table.
        /// </summary>
        public override int GetFirstRowIndex()
        {
            return 0;
        }

        /// <summary>
        /// The leftmost column of the created table.
        /// </summary>
        public override int GetFirstColumnIndex()
        {
            return 0;
        }

        /// <summary>
        /// Column count is allways 1 for atomic variables
        /// </summary>
        public override int GetColumnCount()
        {
            return 1;
        }

        /// <summary>
        /// Row count is allways 1 for atomic variables
        /// </summary>
        public override int GetRowCount()
        {
            return 1;
        }

        public override string GetColumnName(int iColumnIndex, bool bFullyQualified)
        {
            // The header is the bare variable name; the column index and qualification flag are
            // ignored.
            return GetVariableName();
        }

        /// <summary>
        /// Column type is the type of the variable
        /// </summary>
        public override TypeClass GetColumnType(int iColumnIndex)
        {
            return this._type.Class; 
        }

        /// <summary>
        /// Determine whether the variable's type is based on BaseTypes.
        /// </summary>
        public override bool HasBaseType()
        {
            return true;
        }

        /// <summary>
        /// BaseTypes aren't ArrayTypes
        /// </summary>
        /// <param name="iCountDimensions"></param>
        /// <param name="baseType"></param>
        /// <returns></returns>
        public override bool IsArray(out int iCountDimensions, out IType baseType)
        {
            iCountDimensions = 0;
            // The base type output is the scalar's own type even though the result is false.
            baseType = this._type;

            return false;
        }
        #endregion
    }
}
