/*
 * Resolves a parsed expression into a qualified variable name, an access name and the matching
 * identifier info, using an EvaluationContext for every lookup. The expression can be a dotted
 * variable path with optional array indices and a bit index, a literal, or a direct address.
 * Transverse flattens the expression tree into leaves in source order. Evaluate then dispatches
 * each leaf according to the current level of the nested VariableComposite. Each analysed name
 * moves that level forward, so the first name is treated as application or POU, the next as a
 * variable, and later names as struct members. Array bounds and indices are reduced to integers by
 * GetInitialValue, which builds further evaluators for the initial values of constants. Any
 * expression that cannot be resolved ends in an EvaluationException.
 */
namespace CodeBase.Mappings.Evaluation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using CodeBase.Helper;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Class for evaluating expressions.
    /// </summary>
    internal class EvaluationExpression
    {
        /// <summary>
        /// Arrays with more dimensions than this are rejected in AnalyseIndexAccess before any
        /// index is checked.
        /// </summary>
        private const int MaxArrayDimension = 3;

        /// <summary>
        /// Provides the application name, POU and variable lookups, identifier info and precompile
        /// scopes for every analysis step.
        /// </summary>
        private EvaluationContext _context;

        private VariableComposite _variableComposite;

        /// <summary>
        /// Identifier info of the part resolved so far; each step replaces it with a narrower one.
        /// It stays null until a variable, literal or address has been resolved.
        /// </summary>
        private IIdentifierInfo _identifierInfo;

        /// <summary>
        /// Set only by AnalyseLiteral; it makes IsLiteral true and is what GetInitialValue reads
        /// for a literal.
        /// </summary>
        private ILiteralValue _literalValue;

        /// <summary>
        /// Declared variable found by the first or second name; Constant and constant resolution
        /// read its flags. Member and index steps do not change it.
        /// </summary>
        private IVariable _declarVariable;

        /// <summary>
        /// Set once an index access is applied; together with _isStruct it stops the expression
        /// from serving as a constant initial value.
        /// </summary>
        private bool _isArray;

        private bool _isStruct;

        /// <summary>
        /// Bit index written after a variable, already checked against the variable's bit width; it
        /// has a value only when AnalyseBitIndex succeeds.
        /// </summary>
        private int? _bitAddress;

        public EvaluationExpression(EvaluationContext context, IExpression expression, bool isAccessNameWithApplication = true)

            : this(context, isAccessNameWithApplication)
        {
            // Evaluation runs inside the constructor, so an expression that cannot be resolved
            // throws here and no instance is returned.
            this.Evaluate(expression);
        }

        public EvaluationExpression(EvaluationContext context, bool isAccessNameWithApplication = true)
        {
            _context = context;
            // The composite starts at application level; the flag decides whether AccessName is
            // prefixed with the application name.
            _variableComposite = new VariableComposite(isAccessNameWithApplication);
        }

        public string VariableName
        {
            get { return _variableComposite.VariableName; }
        }

        public string AccessName
        {
            get { return _variableComposite.AccessName; }
        }

        public IType Type
        {
            get
            {
                if (_identifierInfo == null)
                {
                    return null;
                }

                return _identifierInfo.Type;
            }
        }

        public IIdentifierInfo IdentifierInfo
        {
            get { return _identifierInfo; }
        }

        public VarConstant Constant
        {
            get
            {
                // A declared variable flagged Parameter counts as a constant. It gives
                // ReplacedConstant when it is also flagged VarInput and NonReplacedConstant
                // otherwise; every other case, including no declared variable, gives NoConstant.
                if (_declarVariable != null && _declarVariable.GetFlag(VarFlag.Parameter))
                {
                    if (!_declarVariable.GetFlag(VarFlag.VarInput))
                        return VarConstant.NonReplacedConstant;
                    else
                        return VarConstant.ReplacedConstant;
                }
                else
                    return VarConstant.NoConstant;
            }
        }

        public bool IsLiteral
        {
            get { return _literalValue != null; }
        }

        public bool IsVariable
        {
            get { return _identifierInfo != null && _identifierInfo.Variable != null; }
        }

        public string Address
        {
            get { return _variableComposite.Address; }
        }

        public IDirectVariable DirectVariable { get; private set; }

        public int? BitIndex
        {
            get
            {
                // An explicit bit index from the expression takes precedence over any address.
                if (_bitAddress.HasValue)
                {
                    return _bitAddress;
                }

                IDirectVariable directVariableAddress = null;
                // The direct address of the expression is tried first, then the declared address
                // of the resolved variable.
                if (DirectVariable != null)
                {
                    directVariableAddress = DirectVariable;
                }
                else if (_identifierInfo != null && _identifierInfo.Variable != null)
                {
                    directVariableAddress = _identifierInfo.Variable.Address;
                }

                // Only a bit-sized address yields a bit index, taken from its last component; for
                // a bit-sized address with components 2 and 3 the result is 3.
                if (directVariableAddress != null && directVariableAddress.Size == DirectVariableSize.Bit)
                {
                    return directVariableAddress.Components.LastOrDefault();
                }

                return null;
            }
        }

        public bool HasBitAddressing
        {
            get { return _bitAddress.HasValue; }
        }

        public bool IsConstant(VarConstant constant = VarConstant.Constant)
        {
            // Flag test: the result is true when Constant shares any bit with the given mask, and
            // the default mask is VarConstant.Constant.
            return (this.Constant & constant) > 0;
        }

        /// <summary>
        /// Reduces an expression to an int, for example an array border or index. Plain integer
        /// text such as "5" returns 5 at once. Anything else is fully evaluated and must be a
        /// literal or an integer constant whose initial value resolves to an int.
        /// </summary>
        public int GetInitialValue(IExpression expression)
        {
            int result = 0;

            string text = expression.ToString();

            if (int.TryParse(text, out result))
            {
                return result;
            }

            // A separate evaluator shares the same context, so names resolve in the same
            // application.
            EvaluationExpression expEval = new EvaluationExpression(_context, expression);

            // Values outside the int range fail this parse and end in the exception below.
            if (int.TryParse(this.GetInitialValue(expEval), out result))
            {
                return result;
            }

            throw new EvaluationException(Strings.MappingVariableName_IdentifierExpected);
        }

        private static string GetInitialValue(ILiteralValue literal)
        {
            // Only signed and unsigned integer literals have a value here; any other kind of
            // literal throws.
            if (literal.KindOf == KindOfLiteral.Signed)
            {
                return literal.SignedLong.ToString(CultureInfo.InvariantCulture);
            }
            else if (literal.KindOf == KindOfLiteral.Unsigned)
            {
                return literal.UnsignedLong.ToString(CultureInfo.InvariantCulture);
            }

            throw new EvaluationException(Strings.MappingVariableName_IdentifierExpected);
        }

        private void Evaluate(IExpression expression)
        {
            // Leaves arrive in source order. The level flags below are read again for each leaf,
            // because the previous handler may have moved the composite to the next level.
            foreach (object node in this.Transverse(expression))
            {
                var addressExp = node as IAddressExpression;
                var indexAccessExp = node as IExpression[];
                var litExp = node as ILiteralExpression;
                var varExp = node as IVariableExpression;

                bool isAddressExp = addressExp != null;
                bool isIndexAccessExp = indexAccessExp != null;
                bool isLitExp = litExp != null;
                bool isVarExp = varExp != null;

                bool isApplicationLevel = _variableComposite.IsApplicationLevel;
                bool isPouLevel = _variableComposite.IsPouLevel;
                bool isVariableLevel = _variableComposite.IsVariableLevel;
                bool isDeepLevel = _variableComposite.IsDeepLevel;

                // Names at application or POU level are looked up as application, POU or global
                // variable. At variable level a name is a variable of the recorded POU, and deeper
                // names are struct members. Index lists are accepted only after a variable and are
                // reported as not-an-array before that. A literal at the start is the whole value,
                // while a literal after a name is a bit index.
                bool isFirstVar = (isApplicationLevel || isPouLevel) && isVarExp;
                bool isSecondVar = isVariableLevel && isVarExp;
                bool isDeepVar = isDeepLevel && isVarExp;
                bool isIndexAccessVar = isDeepLevel && isIndexAccessExp;
                bool isIndexAccessError = (isPouLevel || isVariableLevel) && isIndexAccessExp;
                bool isLiteral = isApplicationLevel && isLitExp;
                bool isNonApplicationLiteral = !isApplicationLevel && isLitExp;

                if (isFirstVar)
                {
                    this.AnalyseFirstVariable((IVariableExpression)node);
                }
                else if (isSecondVar)
                {
                    this.AnalyseSecondVariable((IVariableExpression)node);
                }
                else if (isDeepVar)
                {
                    this.AnalyseVariable((IVariableExpression)node);
                }
                else if (isIndexAccessVar)
                {
                    this.AnalyseIndexAccess((IExpression[])node);
                }
                else if (isIndexAccessError)
                {
                    throw new EvaluationException(Strings.MappingVariableName_IsNotArray, _variableComposite.VariableName);
                }
                else if (isLiteral)
                {
                    this.AnalyseLiteral(node as ILiteralExpression2);
                }
                else if (isAddressExp)
                {
                    this.AnalyseAddress((IAddressExpression)node);
                }
                else if (isNonApplicationLiteral)
                {
                    this.AnalyseBitIndex((ILiteralExpression)node);
                }
                else
                {
                    // Any node that matches none of the cases above is rejected as an argument
                    // error.
                    string message = string.Format(CultureInfo.InvariantCulture, "Unexpected expression type: '{0}'.", node.GetType().Name);

                    throw new ArgumentException(message, "expression");
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method will be kept non-static.")]
        private IEnumerable<Object> Transverse(IExpression startExpression)
        {
            Stack<Object> stack = new Stack<Object>();

            stack.Push(startExpression);

            while (stack.Count > 0)
            {
                object current = stack.Pop();

                if (current is ICompoAccessExpression)
                {
                    var ca = current as ICompoAccessExpression;
                    // Right is pushed before Left, so Left is popped first and the leaves keep
                    // their left-to-right order.
                    stack.Push(ca.Right);
                    stack.Push(ca.Left);
                }
                else if (current is IIndexAccessExpression)
                {
                    var iaa = current as IIndexAccessExpression;
                    // The whole index list is pushed as one array node after the array variable,
                    // so the variable is resolved first and all of its indices are then handled
                    // together.
                    stack.Push(iaa.Accesses);
                    stack.Push(iaa.Var);
                }
                else if (current is ILiteralExpression)
                {
                    yield return current;
                }
                else if (current is IVariableExpression)
                {
                    yield return current;
                }
                else if (current is IExpression[])
                {
                    yield return current;
                }
                else if (current is IAddressExpression)
                {
                    yield return current;
                }
                else if (current is INullExpression || current is IErrorExpression)
                {
                    // Null and error expressions come from an expression that did not parse, so
                    // the whole expression is reported as a syntax error.
                    throw new EvaluationException(Strings.MappingVariableName_InvalidSintax_2);
                }
                else
                {
                    throw new EvaluationException(Strings.MappingVariableName_Unsupported, current.ToString());
                }
            }
        }

        private void AnalyseFirstVariable(IVariableExpression variableExp)
        {
            string varName = variableExp.Name;
            // All lookups use the upper-case name, so names match regardless of case.
            string varNameuc = varName.ToUpperInvariant();

            // CASE 1: The variable is an application. In this case, the variable is always valid.
            if (_variableComposite.IsApplicationLevel && _context.IsApplication(varNameuc))
            {
                // AddApplication moves the composite to POU level, so the next name comes back to
                // this method and is looked up as a POU.
                _variableComposite.AddApplication(_context.ApplicationName);
                return;
            }

            // Other cases: search the first object. This can be a PLC, a GVL, POU, etc.
            PouInfo pouInfo = _context.GetPouInfo(varNameuc);

            if (pouInfo == null)
            {
                throw new EvaluationException(Strings.MappingVariableName_VariableDoesNotExist, varName);
            }
            else if (pouInfo.IsAmbiguous)
            {
                throw new EvaluationException(Strings.MappingVariableName_AmbiguousVariableName, varName);
            }
            else
            {
                // When the application was not written explicitly, it is inserted here; after an
                // explicit application name, this call does nothing.
                _variableComposite.AddApplication(_context.ApplicationName);

                // A POU or GVL name without a variable leaves the composite at variable level,
                // where the next name is resolved by AnalyseSecondVariable. A name that is itself
                // a variable adds both its signature and the variable, which reaches deep level,
                // where further names are struct members.
                if (pouInfo.Variable == null)
                {
                    _variableComposite.AddElements(pouInfo.Signature.OrgName);
                }
                else
                {
                    _variableComposite.AddElements(pouInfo.Signature.OrgName, pouInfo.Variable.OrgName);

                    // Identifier info is resolved from the composite's access name, so it reflects
                    // the application prefix setting.
                    _identifierInfo = _context.GetIdentifierInfo(_variableComposite.AccessName);

                    _declarVariable = _identifierInfo.Variable;

                    if (_declarVariable == null)
                    {
                        throw new EvaluationException(Strings.MappingVariableName_VariableDoesNotExist, varName);
                    }
                }
            }
        }

        private void AnalyseSecondVariable(IVariableExpression variableExp)
        {
            string varName = variableExp.Name;
            string varNameuc = varName.ToUpperInvariant();
            string pouNameuc = _variableComposite.PouName.ToUpperInvariant();

            // The variable is searched only inside the POU already recorded in the composite; an
            // unknown name is reported with the POU, a dot and the name.
            IVariable variable = _context.GetVariable(pouNameuc, varNameuc);

            if (variable != null)
            {
                _variableComposite.AddElement(variable.OrgName);
                _identifierInfo = _context.GetIdentifierInfo(_variableComposite.AccessName);
                _declarVariable = _identifierInfo.Variable;
            }
            else
            {
                throw new EvaluationException(Strings.MappingVariableName_VariableDoesNotExist, string.Join(".", _variableComposite.VariableName, varName));
            }
        }

        private void AnalyseVariable(IVariableExpression varExp)
        {
            string varParentName = _variableComposite.VariableName;
            string varName = varExp.Name;
            string varFullName = string.Join(".", this.AccessName, varName);

            // Member access is accepted only for user-defined types. The member must be declared
            // in the type or in one of its base types, and the full access name must resolve to a
            // variable with a type and a signature. Everything else ends in IsNoComponentOf.
            var userDef = _identifierInfo.Type as IUserdefType2;

            if (userDef != null)
            {
                // The type name is looked up in the precompile scope of the object that owns the
                // current identifier's signature.
                var precompileScope = _context.GetPreCompileScope(_identifierInfo.Signature.ObjectGuid);
                var userDefSignature = (ISignature2)precompileScope.FindSignatureGlobal(userDef.NameExpression);

                if (userDefSignature != null && this.ContainsVariable(precompileScope, userDefSignature, varName))
                {
                    _isStruct = true;

                    _identifierInfo = _context.GetIdentifierInfo(varFullName);

                    if (_identifierInfo.Type != null && _identifierInfo.Signature != null && _identifierInfo.Variable != null)
                    {
                        _variableComposite.AddElement(_identifierInfo.Variable.OrgName);
                        return;
                    }
                }
            }

            throw new EvaluationException(Strings.MappingVariableName_IsNoComponentOf, varParentName, varName);
        }

        /// <summary>
        /// Compares the upper-case name against each member of the signature and then follows the
        /// base-type chain recursively until the name is found or a base cannot be resolved. For
        /// example, a member declared only in base type B of type A is missing from A, found in B,
        /// and returns true.
        /// </summary>
        private bool ContainsVariable(IPrecompileScope5 scope, ISignature2 userDefSignature, string variableName)
        {
            bool contains = userDefSignature.All.Any(s => s.Name == variableName.ToUpperInvariant());

            if (!contains && userDefSignature.BaseExpression != null)
            {
                var baseDefSignatur = (ISignature2)scope.FindSignatureGlobal(userDefSignature.BaseExpression);

                if (baseDefSignatur != null)
                {
                    contains = ContainsVariable(scope, baseDefSignatur, variableName);
                }
            }

            return contains;
        }

        private void AnalyseIndexAccess(IExpression[] indexAccessExps)
        {
            // The checks run in a fixed order: the value must be an array, must have at most
            // MaxArrayDimension dimensions, and must receive exactly one index for each dimension.
            IArrayType arrayType = _identifierInfo.Type as IArrayType;

            if (arrayType == null)
            {
                throw new EvaluationException(Strings.MappingVariableName_IsNotArray, _variableComposite.VariableName);
            }

            if (arrayType.Dimensions.Length > MaxArrayDimension)
            {
                throw new EvaluationException(Strings.MappingVariableName_ArrayDimensions);
            }

            if (arrayType.Dimensions.Length != indexAccessExps.Length)
            {
                throw new EvaluationException(Strings.MappingVariableName_IndexOutOfRange, _variableComposite.VariableName);
            }

            _isArray = true;

            // The index strings are produced lazily and enumerated by string.Join inside
            // AddElementIndexAccess, so an out-of-range index throws before VariableName is
            // changed.
            IEnumerable<string> indexAccesses = this.GetArrayIndexAccesses(arrayType.Dimensions, indexAccessExps);

            // The level is not advanced, so a name that follows an index, as in a[1].b, is still
            // handled as a struct member. For example, a two-dimensional array x accessed with
            // [2,1] becomes x[2,1].
            _variableComposite.AddElementIndexAccess(indexAccesses);

            _identifierInfo = _context.GetIdentifierInfo(_variableComposite.AccessName);
        }

        /// <summary>
        /// The literal after a variable is a bit index and must be an integer within the bit width
        /// of the variable's type. Example: an 8-bit type allows 0 to 7.
        /// </summary>
        private void AnalyseBitIndex(ILiteralExpression literalExp)
        {
            if (_identifierInfo != null && _identifierInfo.Variable != null && _identifierInfo.Variable.Type != null)
            {
                // The literal's own identifier info is used to require an integer literal. The
                // width is the byte size of the variable's type class times 8; for a 2-byte type,
                // 15 is accepted and 16 is rejected.
                var indexInfo = _context.GetIdentifierInfo(literalExp.ToString());

                int bitIndex = (int)literalExp.LongValue;

                var integer = indexInfo.Type as ICompiledType;
                bool isIndexInteger = integer.IsInteger;

                int totalBits = TypeHelper.GetSize(_identifierInfo.Type.Class) * 8;

                if (isIndexInteger && bitIndex >= 0 && bitIndex < totalBits)
                {
                    _bitAddress = bitIndex;
                    // The composite names are left unchanged, so VariableName and AccessName do
                    // not include the bit. Type then reports the type of the literal TRUE rather
                    // than the type of the whole variable.
                    _identifierInfo = _context.GetIdentifierInfo("TRUE");
                    return;
                }
            }

            throw new EvaluationException(Strings.MappingVariableName_IsNoComponentOf, _variableComposite.VariableName, literalExp.ToString());
        }

        private void AnalyseLiteral(ILiteralExpression2 literalExp)
        {
            // The literal's normalised text becomes the access name, and its value is kept for
            // GetInitialValue.
            string literalValue = this.GetLiteralValue(literalExp);

            _variableComposite.AddLiteral(literalValue);

            _identifierInfo = _context.GetIdentifierInfo(literalExp.ToString());

            _literalValue = literalExp.LiteralValue;

        }

        private void AnalyseAddress(IAddressExpression addressExp)
        {
            string addressValue = addressExp.ToString();

            // The address text becomes the access name; the parsed direct address is kept for
            // BitIndex.
            _variableComposite.AddAddress(addressValue);

            _identifierInfo = _context.GetIdentifierInfo(addressValue);

            this.DirectVariable = addressExp.DirectAddress;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private IEnumerable<string> GetArrayIndexAccesses(IArrayDimension[] arrayDimensions, IExpression[] indexAccessExpressions)
        {
            // Check if the index expressions are within the bounds of the array.
            for (int i = 0; i < arrayDimensions.Length; i++)
            {
                var indexExp = indexAccessExpressions[i];
                var arrayDimension = arrayDimensions[i];

                // Borders may be written as constant expressions, so they go through the same
                // integer resolution as the index.
                int lowerBorder = this.GetInitialValue(arrayDimension.LowerBorder);
                int upperBorder = this.GetInitialValue(arrayDimension.UpperBorder);
                int index = this.GetInitialValue(indexExp);

                // Both borders are inclusive; with borders 1 to 3, index 3 is accepted and 4
                // raises IndexOutOfRange.
                if (index >= lowerBorder && index <= upperBorder)
                {
                    yield return index.ToString();
                }
                else
                {
                    throw new EvaluationException(Strings.MappingVariableName_IndexOutOfRange, _variableComposite.VariableName);
                }
            }
        }

        private string GetInitialValue(EvaluationExpression expEval)
        {
            // A literal yields its own value. A constant yields its declared initial value, read
            // from the private fields of the other evaluator. Any other expression throws
            // IdentifierExpected.
            if (expEval.IsLiteral || expEval.IsConstant())
            {
                if (expEval.IsLiteral)
                {
                    return GetInitialValue(expEval._literalValue);
                }
                else
                {
                    return this.GetInitialValue(expEval._declarVariable, expEval._identifierInfo.Type, expEval._isArray, expEval._isStruct);
                }
            }
            throw new EvaluationException(Strings.MappingVariableName_IdentifierExpected);
        }

        private string GetInitialValue(IVariable variable, IType type, bool isArray, bool isStruct)
        {
            // Only integer-typed, non-array, non-struct variables flagged Parameter can supply a
            // value. Their initial expression is evaluated again through this method, so A
            // initialised with B, and B initialised with 4, gives "4".
            bool isInteger = _context.TypeInfo.IsInteger(type.Class);
            bool isNonArrayNonEnumStructure = !isArray && !isStruct;
            bool isValidObj = isInteger && isNonArrayNonEnumStructure && variable.GetFlag(VarFlag.Parameter);

            if (isValidObj)
            {
                if (variable.Initial != null)
                {
                    IExpression exp = variable.Initial;

                    EvaluationExpression expEval = new EvaluationExpression(_context, exp);

                    return this.GetInitialValue(expEval);
                }
                else
                {
                    // A qualifying constant without an initial value is reported by name instead
                    // of falling back to a default.
                    throw new EvaluationException(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_ConstantNotInitialize, variable.Name));
                }
            }

            throw new EvaluationException(Strings.MappingVariableName_IdentifierExpected);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method will be kept non-static.")]
        private string GetLiteralValue(ILiteralExpression2 literalExp)
        {
            switch (literalExp.OriginalType)
            {
                case TypeClass.Bool:
                    if (literalExp.ULongValue == 0)
                    {
                        return false.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return true.ToString(CultureInfo.InvariantCulture);
                    }
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                    return literalExp.ULongValue.ToString(CultureInfo.InvariantCulture);
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.ULInt:
                    return literalExp.ULongValue.ToString(CultureInfo.InvariantCulture);
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.AnyInt:
                    return literalExp.LongValue.ToString(CultureInfo.InvariantCulture);
                case TypeClass.Real:
                case TypeClass.LReal:
                case TypeClass.AnyReal:
                    if (literalExp.RealValue == 0d)
                    {
                        // Zero is written as "0.0" so that a real literal keeps its decimal point;
                        // 2.5 is formatted as "2.5".
                        return "0.0";
                    }

                    return literalExp.RealValue.ToString(CultureInfo.InvariantCulture);
                default:
                    throw new EvaluationException(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_IsNotVariableOrNumber, literalExp.ToString()));
            }
        }

        /// <summary>
        /// Builds the qualified name piece by piece. Level 0 is the application, 1 is the POU, 2 is
        /// the variable, and anything above 2 is a member path. Each added name, literal or address
        /// moves the level on by one.
        /// </summary>
        private class VariableComposite
        {
            private const int LiteralLevelIndex = 0;

            private const int AddressLevelIndex = 0;

            private const int ApplicationLevelIndex = 0;

            private const int PouLevelIndex = 1;

            private const int VariableLevelIndex = 2;

            /// <summary>
            /// Number of elements added so far; it drives the Is*Level properties that Evaluate
            /// uses to choose a handler.
            /// </summary>
            private int _level;

            /// <summary>
            /// Cached access name; every mutating method clears it so that it is rebuilt on the
            /// next read.
            /// </summary>
            private string _accessName;

            private bool _isAccessNameWithApplication;

            public VariableComposite(bool isAccessNameWithApplication)
            {
                _isAccessNameWithApplication = isAccessNameWithApplication;
            }

            public string ApplicationName { get; private set; }

            public string PouName { get; private set; }

            public string VariableName { get; private set; }

            public string Literal { get; private set; }

            public bool IsLiteral { get; private set; }

            public string AccessName
            {
                get
                {
                    if (_accessName == null)
                    {
                        // A literal takes priority, then an address, then the variable path. With
                        // application App and VariableName GVL.x, the result is App.GVL.x with the
                        // prefix and GVL.x without it.
                        if (this.IsLiteral)
                        {
                            _accessName = this.Literal;
                        }
                        else if (this.Address != null)
                        {
                            _accessName = this.Address;
                        }
                        else
                        {
                            _accessName = _isAccessNameWithApplication ? string.Join(".", ApplicationName, VariableName) : VariableName;
                        }
                    }

                    return _accessName;
                }
            }

            public string Address { get; private set; }

            public bool IsApplicationLevel
            {
                get { return _level == ApplicationLevelIndex; }
            }

            public bool IsPouLevel
            {
                get { return _level == PouLevelIndex; }
            }

            public bool IsVariableLevel
            {
                get { return _level == VariableLevelIndex; }
            }

            public bool IsDeepLevel
            {
                get { return _level > VariableLevelIndex; }
            }

            public void AddApplication(string applicationName)
            {
                // Acts only at application level, so AnalyseFirstVariable can call it
                // unconditionally when resolving a POU name.
                if (this.IsApplicationLevel)
                {
                    this.AddElement(applicationName);
                }
            }

            public void AddElements(params string[] elementNames)
            {
                foreach (var element in elementNames)
                {
                    this.AddElement(element);
                }
            }

            public void AddElement(string elementName)
            {
                // The application name is stored but later overwritten in VariableName by the POU
                // name, so VariableName never contains the application. Later names are appended
                // with dots: App, GVL and x give GVL.x.
                if (this.IsApplicationLevel)
                {
                    ApplicationName = elementName;
                    VariableName = elementName;
                }
                else if (this.IsPouLevel)
                {
                    PouName = elementName;
                    VariableName = elementName;
                }
                else if (IsVariableLevel || IsDeepLevel)
                {
                    VariableName = string.Join(".", VariableName, elementName);
                }

                _accessName = null;

                _level++;
            }

            public void AddElementIndexAccess(IEnumerable<string> indexAccesses)
            {
                string accesses = string.Join(",", indexAccesses);

                // The index list is appended to the last element without moving the level; x with
                // indices 2 and 1 becomes x[2,1].
                VariableName = string.Join(string.Empty, VariableName, "[", accesses, "]");

                _accessName = null;
            }

            public void AddLiteral(string literalText)
            {
                // Marks the composite as a literal so that AccessName returns the literal text.
                this.IsLiteral = true;

                this.Literal = literalText;

                _accessName = null;

                _level++;
            }

            public void AddAddress(string addressText)
            {
                // Stores the address text that AccessName returns when no literal is set.
                this.Address = addressText;

                _accessName = null;

                _level++;
            }
        }
    }
}
