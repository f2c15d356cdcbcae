/*
 * Takes a snapshot of a table model's shape: column and row counts, first indices, per-column
 * names and types, array bounds and the base-type flag. It also classifies the variable as a
 * scalar, column array, struct array or two-dimensional array. The ITableModel constructor fills
 * everything in one pass. The parameterless constructor leaves counts at zero and references null.
 * DataArrayType is set only through its setter. The array getters hand out the stored arrays
 * themselves, and HasOnlyRowChanged compares two descriptions to see whether only the row layout
 * differs.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Interface;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;
using PELTELOR.ElreVia.VisualElem.Table.Obsolete;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{8FAC7628-4F9D-401d-8713-D78D623FA87E}")]
    internal sealed class DataVariableInformation: GenericObject2, IArrayVariableDescription
    {
        [DefaultSerialization("ColumnCount"), StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        private int _iColumnCount = 0;
        [DefaultSerialization("RowCount"), StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        private int _iRowCount = 0;
        [DefaultSerialization("FirstColumnIndex"), StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        private int _iFirstColumnIndex = 0;
        [DefaultSerialization("FirstRowIndex"), StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        private int _iFirstRowIndex = 0;
        [DefaultSerialization("DataArrayType"), StorageVersion("3.3.0.0"),
		 DefaultDuplication(DuplicationMethod.Copy)]
        private string _stDataArrayType;
        [DefaultSerialization("ColumnTypes"), StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        private TypeClass[] _stArrColumnTypes;
        [DefaultSerialization("ColumnNames"), StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        private string[] _stArrColumnNames;
        [DefaultSerialization("BaseType"), StorageVersion("3.3.0.0"),
        DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bBaseType;
        [DefaultSerialization("Bounds"), 
        StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0"), StorageDefaultValue(null),
        DefaultDuplication(DuplicationMethod.Copy)]
        private ArrayBound[] _arrBounds;
        /// <summary>
        /// Set only by the ITableModel constructor; the value (EArrayType)(-1) means the model
        /// matched none of the recognised shapes.
        /// </summary>
        [DefaultSerialization("ArrayType"), StorageVersion("3.5.4.0"), StorageIgnorable, 
        DefaultDuplication(DuplicationMethod.Copy)]
        private EArrayType _arrayType;

        public DataVariableInformation() : base()
        {
        }

        /// <summary>
        /// Copies counts and indices first, because the per-column loop and the struct check below
        /// both run up to ColumnCount.
        /// </summary>
        internal DataVariableInformation(ITableModel tableModel)
            : this()
        {
            ColumnCount = tableModel.GetColumnCount();
            RowCount = tableModel.GetRowCount();
            FirstColumnIndex = tableModel.GetFirstColumnIndex();
            FirstRowIndex = tableModel.GetFirstRowIndex();
            // Both arrays are sized by ColumnCount, so a model with zero columns yields empty
            // arrays rather than null.
            _stArrColumnTypes = new TypeClass[ColumnCount];
            _stArrColumnNames = new string[ColumnCount];
            for (int i = 0; i < ColumnCount; i++)
            {
                _stArrColumnNames[i] = tableModel.GetColumnName(i, false);
                _stArrColumnTypes[i] = tableModel.GetColumnType(i);
            }
            _bBaseType = tableModel.HasBaseType();
            _arrBounds = tableModel.GetArrayBounds();

            // Starts from the sentinel; each case below replaces it only when its condition holds,
            // so a dim other than 0, 1 or 2 keeps -1.
            _arrayType = (EArrayType)(-1);
            int dim;
            IType elemType;
            bool isArray = tableModel.IsArray(out dim, out elemType);
            switch(dim)
            {
                case 0://varA
                    // A null elemType makes IsScalarType return false, so a non-array of unknown
                    // type keeps the sentinel.
                    if(IsScalarType(elemType))
                        _arrayType = EArrayType.IECVariable;
                    break;
                case 1://varA[0..2]
                    if(IsScalarType(elemType))
                        _arrayType = EArrayType.ColumnArray;
                    else if(elemType is IUserdefType2)
					{//could contain scalar types only
                        bool found = false;
                        int columnIdx = 0;
                        while(columnIdx < ColumnCount && !found)
                        {
                            TypeClass columnType = tableModel.GetColumnType(columnIdx);
                            found = !IsScalarType(columnType);
                            if(!found)
                                ++columnIdx;
						}
                        if(!found)
                            _arrayType = EArrayType.StructArray;
					}
                    break;
                case 2://varA[0..2, 0..1]
                    // Only two-dimensional arrays of scalars are classified; a two-dimensional
                    // array of structs keeps the sentinel.
                    if(IsScalarType(elemType))
                        _arrayType = EArrayType.BasicArray;
                    break;
            }
        }

		/// <summary>
		/// Null counts as not scalar; otherwise the check delegates to the TypeClass overload.
		/// </summary>
		private static bool IsScalarType(IType type)
		{
            bool scalarType = false;
            if(type != null)
                scalarType = IsScalarType(type.Class);

            return scalarType;
        }

		private static bool IsScalarType(TypeClass typeClass)
		{
            // The negated chain of inequalities is a membership test. It is true for any listed
            // class and also for tUndefined; for example, tInt and tUndefined give true, and any
            // other class gives false.
            return  !(typeClass != TypeClass.tBit && 
				typeClass != TypeClass.tSInt && 
				typeClass != TypeClass.tInt && 
				typeClass != TypeClass.tDInt && 
				typeClass != TypeClass.tLInt && 
				typeClass != TypeClass.tUSInt && 
				typeClass != TypeClass.tUInt && 
				typeClass != TypeClass.tUDInt && 
				typeClass != TypeClass.tULInt && 
				typeClass != TypeClass.tByte && 
				typeClass != TypeClass.tWord && 
				typeClass != TypeClass.tDWord && 
				typeClass != TypeClass.tLWord &&
				typeClass != TypeClass.tDateDT &&
				typeClass != TypeClass.tReal && 
				typeClass != TypeClass.tLReal &&
				typeClass != TypeClass.tPointer &&
				typeClass != TypeClass.tTime &&
				typeClass != TypeClass.tTimeOfDayType &&
				typeClass != TypeClass.tDateTimeType &&
				typeClass != TypeClass.tString &&
				typeClass != TypeClass.tWString) || typeClass == TypeClass.tUndefined;
        }

        #region IArrayVariableDescription Members

		/// <summary>
		/// Returns the ArrayBound[] field through array covariance. Callers get the same instance,
		/// so storing any other IArrayBoundDescription type into it throws
		/// ArrayTypeMismatchException.
		/// </summary>
		public IArrayBoundDescription[] ArrayBounds
		{
			get{return _arrBounds;}
		}

        /// <summary>
        /// Neither constructor assigns this. HasOnlyRowChanged calls Equals on it, so it must be
        /// set to a non-null value before that call.
        /// </summary>
        public string DataArrayType
        {
            get{return _stDataArrayType;}
            set{_stDataArrayType = value;}
        }

        /// <summary>
        /// The count setters do not resize ColumnNames or ColumnTypes, so after a set those lengths
        /// can differ from ColumnCount.
        /// </summary>
        public int ColumnCount
        {
            get{return _iColumnCount;}
            set{_iColumnCount = value;}
        }
        
        public int RowCount
        {
            get{return _iRowCount;}
            set{_iRowCount = value;}
        }

        public int FirstColumnIndex
        {
            get{return _iFirstColumnIndex;}
            set{_iFirstColumnIndex = value;}
        }
        
        public int FirstRowIndex
        {
            get{return _iFirstRowIndex;}
            set{_iFirstRowIndex = value;}
        }
        
        public bool HasBaseType
        {
            get{return _bBaseType;}
        }

        /// <summary>
        /// Returns the stored array itself, with no copy, so changes made by callers are visible
        /// here.
        /// </summary>
        public string[] ColumnNames
        {
            get{return _stArrColumnNames;}
        }

        public TypeClass[] ColumnTypes
        {
            get{return _stArrColumnTypes;}
        }

        /// <summary>
        /// A null argument gives false. Otherwise the result is true only when the DataArrayType
        /// strings differ (ordinal comparison), ColumnCount and FirstColumnIndex match, and
        /// RowCount or FirstRowIndex differs. Example: 3 columns from 0 with 5 rows, compared with
        /// 3 columns from 0 with 8 rows and a different type name, gives true; with 5 rows on both
        /// sides it gives false.
        /// </summary>
        public bool HasOnlyRowChanged(IArrayVariableDescription other)
        {
            bool result = false;
            if(other != null)
            {
                result = !DataArrayType.Equals(other.DataArrayType) && 
                          ColumnCount == other.ColumnCount &&
                          FirstColumnIndex == other.FirstColumnIndex && 
                         (RowCount != other.RowCount || 
                          FirstRowIndex != other.FirstRowIndex);
            }
            return result;
        }

        public EArrayType ArrayType
        {
            get{return _arrayType;}
        }

        #endregion
    }
}
