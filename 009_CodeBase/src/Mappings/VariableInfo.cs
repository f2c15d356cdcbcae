using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.Mappings
{
    /// <summary>
    /// An object that stores information about an access name (variable name, decl on adresse) provided in the access key.
    /// </summary>
    internal class VariableInfo
    {
        /// <summary>Instance containing the variable information.</summary>
        private IIdentifierInfo _identifierInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableInfo"/> class.
        /// </summary>
        /// <param name="variableName">The variable name.</param>
        /// <param name="accessName">The complete access name provided by the user (variable name with additional index, bit access etc.).</param>
        /// <param name="identifierInfo">The variable information instance from TwinCAT.</param>
        /// <param name="directVariable">The direct variable is available.</param>
        /// <param name="bitIndex">The variable bit index (if available).</param>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1612:ElementParameterDocumentationMustMatchElementParameters", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public VariableInfo(string variableName, string accessName, IIdentifierInfo identifierInfo, IDirectVariable directVariable, int? bitIndex, VarConstant constant = VarConstant.NoConstant)
        {
            // Only this constructor fills the name, type, bit index and dimension fields; the
            // error constructor leaves them null or zero.
            VariableName = variableName;
            AccessName = accessName;
            BitIndex = bitIndex;
            DirectVariable = directVariable;
            Constant = constant;

            _identifierInfo = identifierInfo;
            // With no identifier info, Type and Variable stay null, so the array check below falls
            // to the empty branch.
            if (_identifierInfo != null)
            {
                Type = _identifierInfo.Type;
                Variable = _identifierInfo.Variable;
            }

            // A type that is not an array, or a null type, yields an empty collection rather than
            // null, so Dimension returns 0 instead of throwing.
            if (Type is IArrayType)
            {
                var arrayType = Type as IArrayType;
                ArrayDimensions = new ReadOnlyCollection<IArrayDimension>(arrayType.Dimensions);
            }
            else
            {
                // An empty array keeps ArrayDimensions non-null for callers that iterate or count
                // it.
                ArrayDimensions = new ReadOnlyCollection<IArrayDimension>(new IArrayDimension[] { });
            }
        }

        /// <summary>Initializes a new instance of the <see cref="VariableInfo"/> class.</summary>
        /// <param name="errorMessage">A message explaining why this variable is incorrect.</param>
        public VariableInfo(string errorMessage)
        {
            // This instance has no array dimensions set, so ArrayDimensions is null here and
            // reading Dimension throws; check HasErrorMessage first.
            ErrorMessage = errorMessage;
        }

        /// <summary>Gets the variable name.</summary>
        public string VariableName { get; private set; }

        /// <summary>Gets the access name of the variable as provided by the user.</summary>
        public string AccessName { get; private set; }

        /// <summary>Gets the dimension of the variable (0 in case it is not an array variable).</summary>
        public int Dimension
        {
            get
            {
                // This reads the number of array dimensions, not the size of any dimension: a
                // two-dimensional array gives 2 whatever its bounds.
                return ArrayDimensions.Count;
            }
        }

        /// <summary>Gets the array dimensions of the variable. Empty if not an array variable.</summary>
        public ReadOnlyCollection<IArrayDimension> ArrayDimensions { get; private set; }

        /// <summary>Gets a message explaining why this variable is incorrect.</summary>
        public string ErrorMessage { get; private set; }

        /// <summary>Gets a value indicating whether the variable is incorrect.</summary>
        public bool HasErrorMessage
        {
            get
            {
                // A message made only of whitespace counts as no error.
                return !string.IsNullOrWhiteSpace(ErrorMessage);
            }
        }

        /// <summary>Gets the variable information.</summary>
        public IVariable Variable { get; private set; }

        /// <summary>Gets the variable type information.</summary>
        public IType Type { get; private set; }

        /// <summary>Gets the bit index of the variable, if available.</summary>
        public int? BitIndex { get; private set; }

        /// <summary>Gets the direct variable.</summary>
        public IDirectVariable DirectVariable { get; private set; }

        /// <summary>Gets the variable's constant (const or persistent).</summary>
        public VarConstant Constant { get; private set; }
    }
}
