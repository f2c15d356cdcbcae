/*
 * Shared base for the table data providers. Subclasses work out the table layout (first row and
 * column index, counts, column names and types) for the type passed to SetType. This class holds
 * the visualization context and the variable name that those computations, and any nested
 * providers created through the factory, rely on. SetVisualizationContext must be called before a
 * subclass reads the VisualizationContext property, otherwise that read throws. The array-specific
 * queries default to "not an array", and IsBaseDataType checks a TypeClass against a fixed list of
 * elementary types.
 */
using System;


using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
	/// <summary>
	/// Common ancestor of all concrete table model classes.
	/// </summary>
    internal abstract class AbstractTableDataProvider : ITableDataProvider,  ITableModel 
	{
        #region Private members

        /// <summary>
        /// Null until SetVisualizationContext runs; every read goes through the guarded protected
        /// property.
        /// </summary>
        private VisualizationContext _context;
        /// <summary>
        /// Stored without any check, so it may be null or empty; subclasses use it as the prefix of
        /// column titles and to look up where the variable is declared.
        /// </summary>
        private string _variableName;

        #endregion

        #region ITableDataProvider methods

        public abstract void SetType(IType type);

        public abstract int GetFirstRowIndex();

        public abstract int GetFirstColumnIndex();

        public abstract int GetColumnCount();

        public abstract int GetRowCount();

        public abstract string GetColumnName(int iColumnIndex, bool bFullyQualified);

        public abstract TypeClass GetColumnType(int iColumnIndex);

        public abstract bool HasBaseType();

        #endregion

        #region ITableModel methods

        public void SetVisualizationContext(VisualizationContext context)
        {
            // Null is rejected, so once a context is assigned it can only be replaced by another
            // non-null one.
            if (context == null) throw new ArgumentNullException("context");

            _context = context;
        } 

        protected VisualizationContext VisualizationContext
        {
            get
            {
                // Throws instead of returning null, because subclasses hand the context straight
                // to the factory and to the evaluation code.
                if (_context == null) throw new InvalidOperationException("VisualizationContext not yet assigned");

                return _context;
            }
        }

        public void SetVariableName(string aName)
        {
            _variableName = aName;
        }

        protected string GetVariableName()
        {
            return _variableName;
        }

        /// <summary>
        /// Created derived tables(ArrayTableDataModel) from basetypes returns null
        /// </summary>
        /// <returns></returns>
        public virtual ArrayBound[] GetArrayBounds()
        {
            // null, not an empty array, is the "no bounds to show" result; ArrayTableDataProvider
            // overrides this.
            return null;
        }

        /// <summary>
        /// Only the ArrayTableDataModel-class must implement this function
        /// </summary>
        /// <param name="iCountDimensions"></param>
        /// <param name="baseType"></param>
        /// <returns></returns>
        public virtual bool IsArray(out int iCountDimensions, out IType baseType)
        {
            // The out parameters must be assigned; the false result comes with zero dimensions and
            // no base type.
            iCountDimensions = 0;
            baseType = null;

            return false;
        }

        /// <summary>
        /// Determine whether the given type class is one of the supported base data types.
        /// </summary>
        /// <param name="aType">Type class to check.</param>
        public static bool IsBaseDataType(TypeClass aType)
        {
            bool isBaseType = false;

            // Linear scan of the fixed list: TypeClass.INT finds a match and gives true, while a
            // class not listed gives false.
            foreach (TypeClass baseType in BASE_DATA_TYPES)
            {
                if (aType == baseType)
                {
                    isBaseType = true;
                    break;
                }
            }

            return isBaseType;
        }

        /// <summary>
        /// Elementary type classes accepted by IsBaseDataType; subclasses handle any class outside
        /// this list in their user-defined, array or pointer branches.
        /// </summary>
        private static readonly TypeClass[] BASE_DATA_TYPES = 
        { 
            TypeClass.BOOL, TypeClass.BIT, TypeClass.BYTE,
            TypeClass.WORD, TypeClass.DWORD, TypeClass.LWORD,
            TypeClass.SINT, TypeClass.INT, TypeClass.DINT, TypeClass.LINT,
            TypeClass.USINT, TypeClass.UINT, TypeClass.UDINT, TypeClass.ULINT,
            TypeClass.REAL, TypeClass.LREAL, TypeClass.STRING, 
            TypeClass.WSTRING, TypeClass.TIME, TypeClass.DATE,
            TypeClass.ENUM, TypeClass.LTIME, TypeClass.DATEANDTIME, TypeClass.TIMEOFDAY
        };

		#endregion
	}
}
