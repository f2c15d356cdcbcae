/*
 * Computes the table layout of an array variable. Its dimension bounds are evaluated as
 * compile-time constants, and the element type decides whether rows and columns are derived here
 * or taken from a provider the factory creates for that element type. With one dimension the rows
 * follow that dimension; with two, the first dimension gives the columns and the second the rows;
 * an array of arrays takes its columns from the outer dimension and its rows from the inner
 * provider. Bounds are evaluated in a language-model context narrowed to the signature that
 * declares the variable, so SetType, SetVisualizationContext and SetVariableName should all be
 * called before any query. Bounds that are not integral constants, that overflow or that are
 * reversed surface as ArrayBoundsException or ReverseArrayBoundsException.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;
using PELTELOR.ElreVia.VisualElem.Table.Obsolete;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
	/// <summary>
	/// Data model for array variables. We create a Table with one dimension 
	/// at this time only.
	/// </summary>
	internal sealed class ArrayTableDataProvider : AbstractTableDataProvider
	{
        #region Private members

	    /// <summary>
	    /// IType object provided by the caller
	    /// </summary>
		private IArrayType _type;

        #endregion Private members

        #region Pulic methods

        /// <summary>
        /// Set <tt>IType</tt> of the variable this data model instance is
        /// created for.
        /// </summary>
        /// <param name="type"><tt>IType</tt> object for a passed variable.</param>
        public override void SetType( IType type )
		{
			// Precondition checked only in debug builds: every query dereferences _type, so it
			// must be an IArrayType.
			Debug.Assert(type is IArrayType, "No IArrayType passed");
            		
			_type = type as IArrayType;
		}

        
        /// <summary>
        /// Determine the column its topmost row. 
        /// 
        /// Example: 'int4[-3..-1]' ==> TopRow==-3
        /// </summary>
        public override int GetFirstRowIndex()
        {
            // Stays 0 when the element type fits none of the branches below.
            int iRowIndex = 0;

            IArrayDimension[] dims = _type.Dimensions;

            IType baseType = _type.Base;

            //int == BaseType
            if ((AbstractTableDataProvider.IsBaseDataType(baseType.Class)) ||
                (baseType is IUserdefType) ||
                (baseType is IPointerType))/* Pointer to basetype or userdeftype */
			{
                // Rows run along the last dimension: ARRAY[-3..-1] OF INT starts at row -3, and
                // ARRAY[1..4, 5..8] OF INT takes dims[1] and starts at 5; three or more dimensions
                // are rejected.
                switch (dims.Length)
                {
                    case 1:
                        {
                            iRowIndex = this.GetLowerBoundValue(dims[0]);
                            break;
                        }
                    case 2:
                        {
                            iRowIndex = this.GetLowerBoundValue(dims[1]);
                            break;
                        }
                    default:
                        {
                            throw new InvalidArrayDimensionsException();
                        }
                }
			}
            else if (baseType is IArrayType) 
			{
                // For an array of arrays the inner array supplies the rows; the factory gets the
                // same context and variable name, so nested bounds are evaluated in the same
                // declaration scope.
                ITableDataProvider dataProvider =
                    TableDataProviderFactory.Instance.getTableDataProvider(baseType,
                    this.VisualizationContext, this.GetVariableName());

                iRowIndex = dataProvider.GetFirstRowIndex();
			}

            return iRowIndex;
        }


        /// <summary>
        /// Determine the column for a particular array type.
        /// </summary>
        public override int GetFirstColumnIndex()
        {
            int iColumnIndex = 0;

            IArrayDimension[] dims = _type.Dimensions;

            IType baseType = _type.Base;

            //int == BaseType
            if (AbstractTableDataProvider.IsBaseDataType(baseType.Class))
			{
                // One dimension means a single value column numbered 0; with two dimensions the
                // columns are numbered from the first dimension's lower bound, so ARRAY[2..3,
                // 0..9] starts at column 2.
                switch (dims.Length)
                {
                    case 1:
                        {
                            iColumnIndex = 0;
                            break;
                        }
                    case 2:
                        {
                            iColumnIndex = this.GetLowerBoundValue(dims[0]);
                            break;
                        }
                    default:
                        {
                            throw new InvalidArrayDimensionsException();
                        }
                }
			}
            else if (baseType is IUserdefType)
			{
                // Structured element types take their column numbering from the element type's own
                // provider.
                ITableDataProvider dataProvider =
                    TableDataProviderFactory.Instance.getTableDataProvider(baseType,
                    this.VisualizationContext, this.GetVariableName());
                iColumnIndex = dataProvider.GetFirstColumnIndex();
			}
            else if (baseType is IArrayType) // create one column per ArrayType
            {
                // Each outer element becomes one column, so the numbering starts at the outer
                // lower bound.
                iColumnIndex = this.GetLowerBoundValue(dims[0]);
            }
            // Pointer element types match no branch here and therefore start at column 0.
            return iColumnIndex;
        }


        /// <summary>
        /// Determine the column count for a particular array type.
        /// </summary>
        public override int GetColumnCount()
        {
            int iColumnCount = 0;

            IArrayDimension[] dims = _type.Dimensions;

            IType baseType = _type.Base;

            //int == BaseType
            if (AbstractTableDataProvider.IsBaseDataType(baseType.Class))
            {
                // One-dimensional arrays of elementary values show a single column;
                // two-dimensional ones show one column per index of the first dimension, so [1..3,
                // 0..9] gives 3.
                switch (dims.Length)
                {
                    case 1:
                        {
                            iColumnCount = 1;

                            break;
                        }
                    case 2:
                        {
                            iColumnCount = this.GetRange( dims[0] );

                            break;
                        }
                    default:
                        {
                            throw new InvalidArrayDimensionsException();
                        }
                }
            }
            else if (baseType is IUserdefType)
			{
                ITableDataProvider dataProvider =
                    TableDataProviderFactory.Instance.getTableDataProvider(baseType,
                    this.VisualizationContext, this.GetVariableName());
                iColumnCount = dataProvider.GetColumnCount();
			}
            else if (baseType is IArrayType) // create one column per ArrayType
            {
                // One column per outer element: ARRAY[0..4] OF ARRAY[...] gives 5 columns.
                iColumnCount = this.GetRange(dims[0]);
            }
            // Pointers are handled the same way as user defined types 
            else if (baseType is IPointerType) 
            {
                switch (dims.Length)
                {
                    case 1:
                        {
                            // Instance fuer pointer auf userdeftype/arraytype holen
                            IPointerType ptrType = (IPointerType)baseType;
                            // A one-dimensional array of pointers shows the columns of the
                            // pointed-to type, so the provider is built for ptrType.Base and not
                            // for the pointer itself.
                            ITableDataProvider dataProvider =
                                TableDataProviderFactory.Instance.getTableDataProvider(ptrType.Base,
                                this.VisualizationContext, this.GetVariableName());
                            iColumnCount = dataProvider.GetColumnCount();
                            break;
                        }
                    case 2:
                        {
                            // A two-dimensional pointer array is laid out like a two-dimensional
                            // elementary array, with one column per first-dimension index.
                            iColumnCount = this.GetRange(dims[0]);
                            break;
                        }
                    default:
                        {
                            throw new InvalidArrayDimensionsException();
                        }
                }
            }
			else
			{
				// Element types outside these four categories cannot be shown as a table.
				throw new UnsupportedBaseTypeException(baseType.ToString());
			}
            return iColumnCount;
        }


        /// <summary>
        /// Determine the row count for a particular array type.
        /// </summary>
        public override int GetRowCount()
        {
            int iRowCount = 0;

            IArrayDimension[] dims = _type.Dimensions;

            IType baseType = _type.Base;

            //int == BaseType
            if (AbstractTableDataProvider.IsBaseDataType(baseType.Class) ||
                (baseType is IUserdefType) ||
                (baseType is IPointerType))
            {
                // Rows span the last dimension: ARRAY[5..8] gives 8 - 5 + 1 = 4 rows, and with two
                // dimensions dims[1] is counted.
                switch (dims.Length)
                {
                    case 1:
                        {
                            iRowCount = this.GetRange(dims[0]);
                            break;
                        }
                    case 2:
                        {
                            iRowCount = this.GetRange(dims[1]);
                            break;
                        }
                    default:
                        {
                            throw new InvalidArrayDimensionsException();
                        }
                }
			} 
            else if (baseType is IArrayType)
			{
                ITableDataProvider dataProvider =
                    TableDataProviderFactory.Instance.getTableDataProvider(baseType,
                    this.VisualizationContext, this.GetVariableName());
                // The row count of an array of arrays is the inner array's row count.
                iRowCount = dataProvider.GetRowCount();
			}
			else
			{
				throw new UnsupportedBaseTypeException(baseType.ToString());
			}
            return iRowCount;
        }


        /// <summary>
        /// Builds a title that starts with the variable name, where INDEX marks the position that
        /// varies by row and any fixed index is the lower bound plus iColumnIndex. For arr :
        /// ARRAY[2..3, 0..9] OF INT and column 1 the title is arr[3,INDEX].
        /// </summary>
        public override string GetColumnName(int iColumnIndex, bool bFullyQualified)
        {
            StringBuilder sbTitle = new StringBuilder();
            sbTitle.Append(GetVariableName());

            int iValue = 0;

            IArrayDimension[] dims = _type.Dimensions;

            IType baseType = _type.Base;

            //int == BaseType
            if (AbstractTableDataProvider.IsBaseDataType(baseType.Class))
            {
                switch (dims.Length)
                {
                    case 1:
                        {
                            // One-dimensional elementary arrays have a single column, so the
                            // column index plays no part in the title.
                            sbTitle.Append("[INDEX]");
                            break;
                        }
                    case 2:
                        {
                            iValue = this.GetLowerBoundValue(dims[0]) + iColumnIndex;
                            sbTitle.Append("[").Append(iValue).Append(",INDEX]");
                            break;
                        }
                    default:
                        {
                            throw new InvalidArrayDimensionsException();
                        }
                }
            }
            else if (baseType is IUserdefType)
            {
                ITableDataProvider dataProvider =
                    TableDataProviderFactory.Instance.getTableDataProvider(baseType,
                    this.VisualizationContext, this.GetVariableName());

                sbTitle.Append("[INDEX]");
                // The element provider is asked without qualification so that its member title can
                // be appended after arr[INDEX].
                string strTitle = dataProvider.GetColumnName(iColumnIndex, false);
                // A '.' separator is added only when the member title doesn't already start with
                // one. It is also left out when the element provider is a UserDefTableDataProvider
                // whose IsEnum returns true; any other provider gets the dot.
                if (!strTitle.StartsWith("."))
                {
                    /* bei Enums 
                            'name.[index].itemname'  falsch
                            'name[index].itemname'   richtig
                        daher wird für Enummembers kein '.' angefügt.
                    */
                    bool bIsEnum = true;
                    UserDefTableDataProvider dataProvTable = dataProvider as UserDefTableDataProvider;
                    if (dataProvTable != null)
                    {
                        bIsEnum = !dataProvTable.IsEnum();
                    }

                    if (bIsEnum)
                    {
                        sbTitle.Append(".");
                    }
                }
                sbTitle.Append(strTitle);
            }
            else if (baseType is IArrayType) // create one column per ArrayType
            {
                // Each outer element is one column: with outer lower bound 0, column 2 gives
                // arr[2][INDEX].
                iValue = this.GetLowerBoundValue(dims[0]) + iColumnIndex;
                sbTitle.Append("[").Append(iValue).Append("][INDEX]");
            }
            // Pointers are handled the same way as user defined types 
            else if (baseType is IPointerType) 
            {
                switch (dims.Length)
                {
                    case 1:
                        {
                            // The element is dereferenced with '^', and the pointed-to type's
                            // member title follows, always joined by a single '.'.
                            IPointerType ptrType = (IPointerType)baseType;
                            baseType = ptrType.Base;

                            ITableDataProvider dataProvider = null;
                            dataProvider =
                                TableDataProviderFactory.Instance.getTableDataProvider(baseType,
                                this.VisualizationContext, this.GetVariableName());

                            sbTitle.Append("[INDEX]^");
                            string strTitle = dataProvider.GetColumnName(iColumnIndex, false);
                            if (!strTitle.StartsWith("."))
                            {
                                sbTitle.Append(".");
                            }
                            sbTitle.Append(strTitle);
                            break;
                        }
                    case 2:
                        {
                            // Two-dimensional pointer arrays get only the fixed first index and
                            // the dereference, e.g. arr[3,INDEX]^, with no member part.
                            iValue = this.GetLowerBoundValue(dims[0]) + iColumnIndex;
                            sbTitle.Append("[").Append(iValue).Append(",INDEX]^");
                            break;
                        }
                    default:
                        {
                            throw new InvalidArrayDimensionsException();
                        }
                }
			}
			else
			{
				throw new UnsupportedBaseTypeException(baseType.ToString());
			}

            return sbTitle.ToString();
        }


        public override TypeClass GetColumnType( int iColumnIndex )
        {
            TypeClass tc = TypeClass.NONE;

            // Extract the array's base type
            IType baseType =  _type.Base;

            if ( IsBaseDataType( baseType.Class ) )
            {
                // For elementary element types every column has the element's own class.
                tc = baseType.Class;
            }
            else if ( baseType is IUserdefType )
            {
                ITableDataProvider dataProvider =
                    TableDataProviderFactory.Instance.getTableDataProvider(baseType, 
                                                                           this.VisualizationContext, 
                                                                           this.GetVariableName());

                // For structured element types the column type is whatever the element provider
                // reports for the same column index.
                tc = dataProvider.GetColumnType(iColumnIndex);
            }
            else if (baseType is IArrayType) // create one column per ArrayType
            {
                IArrayType arrayType = baseType as IArrayType; 
                // Only one level of nesting is resolved: every column takes the inner array's
                // direct element class.
                tc = arrayType.Base.Class; 
            }
            else if (baseType is IPointerType)
            {
                IPointerType ptrType = (IPointerType)baseType;
                ITableDataProvider dataProvider =
                    TableDataProviderFactory.Instance.getTableDataProvider(ptrType.Base, 
                                                                           this.VisualizationContext, 
                                                                           this.GetVariableName());
                // Pointer element types report the column type of the pointed-to type's provider.
                tc = dataProvider.GetColumnType(iColumnIndex);
            }
            else
            {
                throw new UnsupportedBaseTypeException(baseType.ToString());
            }
            return tc;
        }

        /// <summary>
        /// Determine whether the variable's type is based on BaseTypes.
        /// </summary>
        public override bool HasBaseType()
        {
            bool bRetVal = false;

            // Extract the array's base type
            IType baseType = _type.Base;

            // For an array of arrays only one level is looked through; pointer element types match
            // no branch and give false.
            if (IsBaseDataType(baseType.Class))
            {
                bRetVal = true;
            }
            else if (baseType is IUserdefType)
            {
                bRetVal = false;
            }
            else if (baseType is IArrayType)// create one column per ArrayType
            {
                IArrayType arrayType = baseType as IArrayType;
                baseType = arrayType.Base;
                bRetVal = IsBaseDataType(baseType.Class);
            }
            return bRetVal;
        }

        public override ArrayBound[] GetArrayBounds()
        {
            IArrayDimension[] arrDims = _type.Dimensions;
            ArrayBound[] retBounds = null;

            List<ArrayBound> lstArrBounds = new List<ArrayBound>();

            // Each dimension contributes its lower and then its upper bound expression.
            // ARRAY[1..10] keeps none of them, while ARRAY[1..myConstant] keeps myConstant,
            // because AddArrayBoundIfNeeded drops bounds whose text equals their value.
            for (int i = 0; i < arrDims.Length; i++)
            {
                AddArrayBoundIfNeeded(lstArrBounds, arrDims[i].LowerBorder);
                AddArrayBoundIfNeeded(lstArrBounds, arrDims[i].UpperBorder);
            }

            // An empty list becomes null, matching the base class's "no bounds" result.
            if ( 0 < lstArrBounds.Count )
            {
                retBounds = lstArrBounds.ToArray();
            }

            return retBounds;
        }

        /// <summary>
        /// Determine the number of array dimensions, including those of nested
        /// array types, and the innermost base type.
        /// </summary>
        /// <param name="iCountDimensions">Number of array dimensions.</param>
        /// <param name="baseType">Innermost base type of the array.</param>
        /// <returns>Always <tt>true</tt>.</returns>
        public override bool IsArray(out int iCountDimensions, out IType baseType)
        {
            // Counts this array's own dimensions and adds one for each nested array level,
            // whatever that level's own dimension count. ARRAY[1..2, 1..3] OF ARRAY[0..4] OF INT
            // gives 3 with base type INT.
            iCountDimensions = _type.Dimensions.Length;

            baseType = _type.Base;
            // Bei verschachtelten ArrayTypen bis zum eigentlichen Basetype abarbeiten
            while (baseType is IArrayType)
            {
                iCountDimensions++;
                baseType = ((IArrayType)(baseType)).Base;
            }

            return true;
        }

        /// <summary>
        /// Evaluates one bound expression and records it with a display name when that bound is
        /// written as something other than its own number.
        /// </summary>
        private void AddArrayBoundIfNeeded(List<ArrayBound> lstBounds, IExpression borderExpression)
        {
            ISignature owner = null;
            ArrayBound bound = new ArrayBound();
            // The identifier starts out as the text of the expression itself.
            bound.BoundIdentifier = string.Format("{0}", borderExpression);

            int iArrayBound;
            iArrayBound = EvaluateExpression(borderExpression, out owner);
            bound.BoundValue = iArrayBound;

            /* so wird z.B. 
             *  par2[myConstant..2,     1..myConstant]  ==>  par2[MC.myConstant..2, 1..MC.myConstant]
             * angezeigt.
             */
            if (owner != null && // ist identifier in (parameter-) struktur/liste enthalten?
                Operator.SIGNATURE == owner.POUType)
            {
                // A constant found in a signature gets a prefix when its name is unqualified. If
                // the constant is declared in the same signature as the variable, the prefix is
                // the variable's owning path; otherwise it is the declaring signature's name.
                string varName = bound.BoundIdentifier;

                if (!varName.Contains("."))
                {
                    string owningVariableName = this.GetVariableName();
                    PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext context = this.DetermineLanguageModelContext();
                    Guid guidNeededDeclaration = APEnvironment.LanguageModelUtilities.PreCompileUtils.GetDeclaringSignature(context, owningVariableName);
                    string strVariableTitle = null;

                    // if local enum defined - use owningVariableName for TableTitle
                    if (guidNeededDeclaration.Equals(owner.ObjectGuid))
                    {
                        int iPos = owningVariableName.LastIndexOf(".");
                        // For example, an owning variable "prog.inst.arr" gives the prefix
                        // "prog.inst".
                        strVariableTitle = owningVariableName.Substring(0, iPos);
                    }
                    else
                    {
                        strVariableTitle = owner.OrgName;
                    }
                    // An empty prefix leaves the name unqualified.
                    if (!string.IsNullOrEmpty(strVariableTitle))
                    {
                        varName = strVariableTitle + "." + varName;
                    }
                    bound.BoundIdentifier = varName;
                }
            }

            // A bound whose identifier equals the decimal text of its value, such as "10", is not
            // recorded.
            if (!bound.BoundIdentifier.Equals(bound.BoundValue.ToString()))
            {
                // array bound given by an enum value: prefix it with the enum name
                if (null != owner && Operator.ENUM == owner.POUType && borderExpression is IVariableExpression)
                {
                    // A bound given by an enum value is shown with the enum name in front, e.g.
                    // Colors.Red.
                    bound.BoundIdentifier = string.Format("{0}.{1}", owner.OrgName, borderExpression);
                }
                lstBounds.Add(bound);
            }
	    }

		/// <summary>
		/// Extract the given dimension's range. 
		/// </summary>
		/// <param name="dimension">Array dimension as retrieved from <tt>IArrayType.Dimensions</tt></param>
		///                         
		/// <returns>Array index range.</returns>
		private int GetRange(IArrayDimension dimension)
		{
			int iRange = 0;

			IExpression lowerBorder = dimension.LowerBorder;
			IExpression upperBorder = dimension.UpperBorder;
			
			ISignature owningSignature = null;

			// Both bounds must evaluate to integral constants; the owning signature is not needed
			// for counting.
			int iLBnd = this.EvaluateExpression(lowerBorder, out owningSignature);
			int iUBnd = this.EvaluateExpression(upperBorder, out owningSignature);


            // Reversed bounds are rejected; equal bounds give one element (3..3 gives 1), and
            // -3..-1 gives 3.
            if (iLBnd > iUBnd)
            {
                throw new ReverseArrayBoundsException(iLBnd, iUBnd);
            }
            iRange = iUBnd - iLBnd + 1;

			return iRange;
		}

		/// <summary>
		/// Evaluate variable/function/action expressions that are insusceptible to runtime changes.
		/// </summary>
		private int EvaluateExpression(IExpression expr, out ISignature owningSignature)
		{
            try
            {
                // Assigned first, so the out parameter is still null when the evaluator only
                // offers the interface without owner reporting.
                owningSignature = null;

                if (null == expr)
                    throw new ArrayBoundsException(new Exception("Missing border expression"));

                PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext context = this.DetermineLanguageModelContext();
                Debug.Assert(context != null);

                // The evaluator is created in the context chosen for this variable, so constants
                // local to the declaring signature can be resolved.
                PELTELOR.ElreVia.LanguageModelUtilities.IConstantEvaluator evaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);
                // Pass owning signature in array bounds
                PELTELOR.ElreVia.LanguageModelUtilities.IConstantEvaluator2 evaluator2 = evaluator as PELTELOR.ElreVia.LanguageModelUtilities.IConstantEvaluator2;

                ILiteralValue literal = null;
                if (null == evaluator2)
                {
                    literal = evaluator.Evaluate(expr);
                }
                else
                {
                    literal = evaluator2.Evaluate(expr, out owningSignature);
                }
                Debug.Assert(literal != null);

                int value = 0;
                string msg = null;
                // Only signed or unsigned integer literals are accepted; any other literal kind is
                // rejected.
                if (literal.KindOf != KindOfLiteral.SIGNED && literal.KindOf != KindOfLiteral.UNSIGNED)
                    msg = "NoIntegralConstantValue_Error";
                else
                {
                    bool isOK = false;
                    // GetInt reports through isOK whether the value fits an int; a value outside
                    // that range counts as overflow.
                    value = literal.GetInt(ref isOK);
                    if (!isOK)
                        msg = "ConstantValueOverflow_Error";
                }
                if (null != msg)
                    throw new ArrayBoundsException(new Exception(
                        string.Format(msg, expr.ToString())));

                return value;
            }
            catch (ConstantEvaluatorException ex)
            {
                // Evaluator and utility failures are wrapped, so callers only have to handle
                // ArrayBoundsException.
                throw new ArrayBoundsException(ex);
            }
            catch(PELTELOR.ElreVia.LanguageModelUtilities.LanguageModelUtilitiesException ex)
            {
                throw new ArrayBoundsException(ex);
            }
		}

        private PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext DetermineLanguageModelContext()
        {
            // Starts from the application context. If the variable name resolves to a declaring
            // signature, it switches to that signature's context. Each evaluation builds a fresh
            // context.
            PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext context =
                APEnvironment.LanguageModelUtilities.PreCompileUtils.
                CreateContext(this.VisualizationContext.ApplicationGuid, this.VisualizationContext.LanguageModelContextGuid);


            string strVariablename = this.GetVariableName();
            if (!string.IsNullOrEmpty(strVariablename))
            {
                System.Guid aSign = APEnvironment.LanguageModelUtilities.PreCompileUtils.GetDeclaringSignature(context, strVariablename);
                // Guid.Empty means no declaring signature was found, and the application-level
                // context is kept.
                if (aSign != System.Guid.Empty)
                    context =
                        APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(this.VisualizationContext.ApplicationGuid, aSign);
            }
            return context;
        }

		/// <summary>
		/// Extract the given dimension's lower bound. Remark: We only 
		/// support integral constants. 
		/// </summary>
		private int GetLowerBoundValue(IArrayDimension dimension)
		{
            ISignature owningSignature = null;	// out parameter of method not used here
			return this.EvaluateExpression(dimension.LowerBorder, out owningSignature);
		}

		/// <summary>
		/// Determine the array variable's owner on its first name element. 
		/// </summary>
		private string OwnerName
		{
			get
			{
				// Returns the text before the first '.' of the variable name, or the whole name
				// when it contains no dot.
				string strOwner = string.Empty;
                string varName = GetVariableName();
                string[] splits = varName.Split(new char[] { '.' });
				if (splits != null && splits.Length > 0)
				{
					strOwner = splits[0];
				}
				return strOwner;	
			}
		}
        #endregion
    }
}
