namespace CodeBase.Mappings
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.Helper;
    using CodeBase.Mappings.Evaluation;

    /// <summary>
    /// This class tries to represents an ST variable in mappings globaly.
    /// Includes accesname, location info , etc
    /// </summary>
    public class MappingVariable
    {
        /// <summary>
        /// Holds <see cref="VariableName"/>.
        /// </summary>
        private string _variableName;

        /// <summary>
        /// Holds evaluation context for <see cref="MetaObject"/>.
        /// </summary>
        private EvaluationContext _evaluationContext;

        /// <summary>
        /// Constants mask for <see cref="VariableName"/>.
        /// </summary>
        private VarConstant _allowConstants;

        /// <summary>
        /// Indicating whether literals are permitted for <see cref="VariableName"/>.
        /// </summary>
        private bool _allowLiteral;

        /// <summary>
        /// Indicating whether direct addressing are permitted for <see cref="VariableName"/>.
        /// </summary>
        private bool _allowDirectAddress;

        /// <summary>
        /// Indicating whether bit addressing are permitted for <see cref="VariableName"/>.
        /// </summary>
        private bool _allowBitAddressing;

        /// <summary>
        /// Indicating whether application prefixes are permitted for <see cref="VariableName"/>.
        /// </summary>
        private bool _allowApplication;

        /// <summary>
        /// Indicating whether read acess names with application is allowed.
        /// </summary>
        private bool _isAccessNameWithApplication;

        /// <summary>
        /// Indicating <see cref="VariableName"/> should be automatically reloaded.
        /// </summary>
        private bool _isReloadProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingVariable"/> class.
        /// </summary>
        /// <param name="allowConstant">Indicating whether Constants are permitted.</param>
        /// <param name="allowReplacedConstant">Indicating whether replaced Constants are permitted.</param>
        /// <param name="allowNonReplacedConstant">Indicating whether non replaced Constants are permitted.</param>
        /// <param name="allowLiteral">Indicating whether literals are permitted.</param>
        /// <param name="allowDirectAddress">Indicating whether direct addressing are permitted.</param>
        /// <param name="allowBitAddressing">Indicating whether bit addressings are permitted.</param>
        /// <param name="isAccessNameWithApplication">Indicating whether application name allowed in access names.</param>
        /// <param name="allowApplication">Indicating whether application prefixes are permitted for variables.</param>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1612:ElementParameterDocumentationMustMatchElementParameters", Justification = "TODO: Fix and remove this when possible.")]
        public MappingVariable(bool allowConstant = false, bool allowReplacedConstant = false, bool allowNonReplacedConstant = false, bool allowLiteral = false, bool allowDirectAddress = false, bool allowBitAddressing = false, bool isAccessNameWithApplication = true, bool allowApplication = false)
        {
            // Giving both replaced and non-replaced constants collapses to VarConstant.Constant, the
            // same as allowConstant. Otherwise each flag ORs in its own bit, so with both false
            // the mask is NoConstant and no constant kind is accepted.
            _allowConstants = (allowConstant || (allowReplacedConstant && allowNonReplacedConstant)) ? VarConstant.Constant : ((allowReplacedConstant ? VarConstant.ReplacedConstant : VarConstant.NoConstant) | (allowNonReplacedConstant ? VarConstant.NonReplacedConstant : VarConstant.NoConstant));
            _allowLiteral = allowLiteral;
            _allowDirectAddress = allowDirectAddress;
            _allowBitAddressing = allowBitAddressing;
            _allowApplication = allowApplication;
            _isAccessNameWithApplication = isAccessNameWithApplication;
            // Reload starts enabled, so every VariableName assignment revalidates at once, but
            // only after SetMetaObject has supplied a MetaObject.
            _isReloadProperties = true;
        }

        /// <summary>
        /// Gets the <see cref="IMetaObject"/>.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="VariableName"/>.
        /// </summary>
        public string VariableName
        {
            get
            {
                return _variableName;
            }

            set
            {
                // The raw text is stored before validation. On success SetPropertyValues
                // overwrites it with the validated name; on failure the entered text stays and
                // ErrorText explains it.
                _variableName = value;
                // While reload is suspended, the name changes but the derived properties keep
                // their old values until another assignment happens with reload resumed.
                // ResumePropertyReload does not revalidate by itself.
                if (_isReloadProperties)
                {
                    UpdatePropertyValues();
                }
            }
        }

        /// <summary>
        /// Gets or sets the AccessName.
        /// </summary>
        public string AccessName { get; set; }

        /// <summary>
        /// Gets the size(number of total elements) of <see cref="Variable"/> associated with the mapping variable.
        /// </summary>
        public int Size
        {
            get
            {
                // Size resolves the identifier again on each read, so it follows the current name
                // and context rather than the state cached by the last validation.
                IIdentifierInfo info = GetIdentifierInfo(VariableName);

                // 1 means it's not array:
                int size = 0;
                // An empty name or an unresolved identifier returns 0. A resolved scalar returns
                // 1, and an array returns the product of its dimension ranges.
                if (info != null && !string.IsNullOrEmpty(VariableName))
                {
                    IArrayType arrayType = info.Type as IArrayType;
                    size = 1;

                    if (arrayType != null)
                    {
                        foreach (IArrayDimension arrayDimension in arrayType.Dimensions)
                        {
                            try
                            {
                                EvaluationExpression lowerBorder = new EvaluationExpression(EvaluationContext, true);
                                int startIndex = lowerBorder.GetInitialValue(arrayDimension.LowerBorder);
                                int endIndex = lowerBorder.GetInitialValue(arrayDimension.UpperBorder);
                                // Bounds are inclusive. For example, ARRAY[2..5] gives 5 - 2 + 1 =
                                // 4 elements, and ARRAY[0..3, 1..2] gives 4 * 2 = 8.
                                int currentRange = endIndex - startIndex + 1;

                                // A dimension whose bounds fail to evaluate is skipped and
                                // contributes a factor of 1, so the size counts only the
                                // dimensions that could be evaluated.
                                size *= currentRange;
                            }
                            catch (EvaluationException)
                            {
                                // this is needed if variabl is of type [1..NumElementMax] (1..lb etc)
                            }
                        }
                    }

                    return size;
                }

                return size;
            }
        }

        /// <summary>
        /// Gets or sets the Dimension of array type
        /// </summary>
        public int Dimension { get; set; }

        /// <summary>
        /// Gets <see cref="IArrayDimension"/> of <see cref="MappingVariable.VariableName"/> variable.
        /// </summary>
        public ReadOnlyCollection<IArrayDimension> ArrayDimensions { get; private set; }

        /// <summary>
        /// Gets the error text of <see cref="Variable"/>.
        /// </summary>
        public string ErrorText { get; private set; }

        /// <summary>
        /// Gets the property VariableType of the <see cref="MappingVariable"/>.
        /// </summary>
        /// <returns>Returns the VariableType as string.</returns>
        public string VariableType
        {
            get
            {
                IIdentifierInfo info = GetIdentifierInfo(VariableName);

                if (!string.IsNullOrEmpty(VariableName) && info != null && info.Type != null)
                {
                    var itemType = info.Type;
                    var arrayType = itemType as IArrayType;
                    // For arrays the element type decides the reported type, so an array of BOOL
                    // reports the same type as a single BOOL.
                    var type = arrayType != null ? arrayType.Base : itemType;

                    // DirectVariable
                    if (type.Class == TypeClass.Bit || BitIndex.HasValue)
                    {
                        // TypeClass.Bit is upper-cased, giving "BIT".
                        return TypeClass.Bit.ToString().ToUpperInvariant();
                    }

                    if (type.Class == TypeClass.Enum)
                    {
                        // Enum
                        var typeName = LibraryManagerMonitor.Instance.GetTypeFullName(type.ToString());

                        var project = SystemInstances.Engine.Projects.PrimaryProject;
                        var preCompileContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(project.ActiveApplication);

                        // Anything up to the first '.' in the full name is removed before the
                        // signature lookup, so only the part after the first dot is searched.
                        var endIndex = typeName.IndexOf('.');
                        var enumTypeName = endIndex >= 0 ? typeName.Substring(endIndex + 1) : typeName;
                        var signatures = preCompileContext.FindSignature(enumTypeName);
                        // Alias chains are followed to their target type. The loop stops at the
                        // first signature that is not an alias, or when a target has no signature;
                        // either way that last type name is returned.
                        while (signatures.Length > 0 && signatures[0].GetFlag(SignatureFlag.Alias))
                        {
                            typeName = signatures[0].All[0].Type.ToString();
                            signatures = preCompileContext.FindSignature(typeName);
                            if (signatures.Length <= 0)
                            {
                                return typeName;
                            }
                        }

                        return typeName;
                    }

                    return type.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets IecDataType for generic type like T IEC01 data type.
        /// To show introduced signature in dropdown.
        /// </summary>
        public string IecDataType
        {
            get
            {
                // Unlike VariableType, this does not unwrap arrays or resolve enums and aliases.
                // It returns the declared type text as it stands, such as a generic type name.
                IIdentifierInfo info = GetIdentifierInfo(VariableName);

                if (info != null)
                {
                    IType type = info.Type;
                    if (type != null)
                    {
                        return type.ToString();
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the bit index of <see cref="Variable"/> or <see cref="DirectVariable"/>.
        /// <code>null</code> indicates that the current <see cref="MappingVariable"/> hasn't any bit index.
        /// </summary>
        public int? BitIndex { get; private set; }

        /// <summary>
        /// Gets <see cref="VarConstant"/> of <see cref="VariableName"/> .
        /// </summary>
        public VarConstant Constant { get; private set; }

        /// <summary>
        /// Gets <see cref="IVariable"/> of <see cref="VariableName"/> if exist.
        /// </summary>
        public IVariable Variable { get; private set; }

        /// <summary>
        /// Gets <see cref="IDirectVariable"/> of <see cref="VariableName"/> if exist.
        /// </summary>
        public IDirectVariable DirectVariable { get; private set; }

        /// <summary>
        /// Gets the <see cref="EvaluationContext"/>.
        /// </summary>
        private EvaluationContext EvaluationContext
        {
            get
            {
                // The context is created lazily from MetaObject's project handle and stays null
                // while no MetaObject is set. SetPropertyValues discards it after each validation,
                // so a later read builds a fresh one.
                if (MetaObject != null && _evaluationContext == null)
                {
                    _evaluationContext = new EvaluationContext(MetaObject.ProjectHandle);
                }

                return _evaluationContext;
            }
        }

        /// <summary>
        /// Sets the <see cref="IMetaObject"/> for the <see cref="MappingVariable"/>.
        /// </summary>
        /// <param name="metaObject">The instance of <see cref="IMetaObject"/>.</param>
        public void SetMetaObject(IMetaObject metaObject)
        {
            // Setting the MetaObject does not revalidate on its own; VariableName has to be
            // assigned again to fill the derived properties.
            MetaObject = metaObject;
        }

        /// <summary>
        /// Determines whether the current <see cref="VariableName"/> is a constant.
        /// </summary>
        /// <param name="constant">Constant mask.</param>
        /// <returns>
        /// <c>true</c> if <see cref="MappingVariable"/> is valid constant; otherwise, <c>false</c>.
        /// </returns>
        public bool IsConstant(VarConstant constant = VarConstant.Constant)
        {
            // The default mask tests for a constant of either kind. A narrower mask, such as
            // ReplacedConstant, tests only for that kind.
            return (constant & Constant) != 0;
        }

        /// <summary>
        /// Determines whether the <see cref="System.Object"/> is equal to the current <see cref="MappingVariable"/>.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="MappingVariable"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current <see cref="MappingVariable"/>.</returns>
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1125:UseShorthandForNullableTypes", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public override bool Equals(object obj)
        {
            var other = obj as MappingVariable;
            if (other == null || GetType() != other.GetType())
            {
                return false;
            }

            // The operands are typed as MappingVariable, so == is a reference comparison here and
            // does not recurse into Equals.
            if (this == other)
            {
                return true;
            }

            // VariableType and Size are computed again from the evaluation context on each call.
            // Two instances can therefore stop being equal if the project changes while their
            // stored fields stay the same.
            return string.Equals(_variableName, other._variableName) && Equals(Variable, other.Variable) && string.Equals(VariableType, other.VariableType)
                && string.Equals(ErrorText, other.ErrorText) && Equals(Dimension, other.Dimension) && Equals(Size, other.Size)
                && Equals(DirectVariable, other.DirectVariable) && Equals(Constant, other.Constant) && Equals(BitIndex, other.BitIndex)
                && Equals(MetaObject, other.MetaObject) && TypeHelper.ArrayDimensionCollectionEquals(ArrayDimensions, other.ArrayDimensions);
        }

        /// <summary>
        /// Serves as a hash function for a <see cref="MappingVariable"/> type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="MappingVariable"/>.</returns>
        public override int GetHashCode()
        {
            // Null members contribute a factor of 1 rather than 0, so one null member does not
            // zero the whole product. Like Equals, this reads VariableType and Size, so the hash
            // can change if the project changes.
            return (((17 * (_variableName != null ? 23 + _variableName.GetHashCode() : 1) *
                (Variable != null ? 23 + Variable.GetHashCode() : 1) *
                (VariableType != null ? 23 + VariableType.GetHashCode() : 1) *
                (ErrorText != null ? 23 + ErrorText.GetHashCode() : 1) *
                (MetaObject != null ? 23 + MetaObject.GetHashCode() : 1) *
                (DirectVariable != null ? 23 + DirectVariable.GetHashCode() : 1) *
                (BitIndex.HasValue ? 23 + BitIndex.GetHashCode() : 1)) *
                23 + Constant.GetHashCode()) * 23 + Dimension.GetHashCode()) * 23 + Size.GetHashCode();
        }

        /// <summary>
        /// Suspends <see cref="VariableName"/> automatically reloading.
        /// </summary>
        public void SuspendPropertyReload()
        {
            _isReloadProperties = false;
        }

        /// <summary>
        /// Resume <see cref="VariableName"/> automatically reloading.
        /// </summary>
        public void ResumePropertyReload()
        {
            _isReloadProperties = true;
        }

        /// <summary>
        /// Gets <see cref="IIdentifierInfo"/> of a string, evaluates the string if necessary.
        /// </summary>
        /// <param name="variable">Value of the <see cref="MappingVariable"/>.</param>
        /// <returns><see cref="IIdentifierInfo"/> by specified string.</returns>
        private IIdentifierInfo GetIdentifierInfo(string variable)
        {
            // Blank or whitespace names skip the lookup, so the evaluation context is never
            // created for them.
            if (!string.IsNullOrWhiteSpace(variable))
            {
                // Get identifier info for a variableName
                return EvaluationContext.GetIdentifierInfo(variable);
            }

            return null;
        }

        /// <summary>
        /// Automatically calls the <see cref="SetPropertyValues"/>.
        /// </summary>
        private void UpdatePropertyValues()
        {
            if (MetaObject != null)
            {
                // With no MetaObject, nothing is validated and the earlier derived values remain
                // in place.
                SetPropertyValues();
            }
        }

        /// <summary>
        /// Sets values of all properties of <see cref="MappingVariable"/>.
        /// All properties needed to be set explicitly.
        /// This method is not available completely at constructor because at that moment it is necessary all property values to be set.
        /// </summary>
        private void SetPropertyValues()
        {
            VariableInfo variableInfo = Validate();
            // The context is cleared after validation, so the next lookup builds a new one that
            // sees the current project state.
            _evaluationContext = null;
            if (variableInfo.HasErrorMessage == false)
            {
                AccessName = variableInfo.AccessName;
                Variable = variableInfo.Variable;
                ArrayDimensions = variableInfo.ArrayDimensions;
                Dimension = variableInfo.Dimension;
                DirectVariable = variableInfo.DirectVariable;
                BitIndex = variableInfo.BitIndex;
                Constant = variableInfo.Constant;

                // After successful validation, the stored name is the name returned by the
                // validator.
                _variableName = variableInfo.VariableName;
                ErrorText = null;
            }
            else
            {
                // On an error, Variable, DirectVariable and Constant keep their earlier values.
                // Only the access name, dimensions, dimension count and bit index are reset.
                AccessName = string.Empty;
                ArrayDimensions = new ReadOnlyCollection<IArrayDimension>(new List<IArrayDimension>());
                Dimension = 0;
                BitIndex = null;

                ErrorText = variableInfo.ErrorMessage;
            }
        }

        /// <summary>
        /// Validates option of <see cref="MappingVariable.MappingVariable"/> value.
        /// </summary>
        /// <returns><see cref="VariableInfo"/> of the specified <see cref="MappingVariable.MappingVariable"/> value.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private VariableInfo Validate()
        {
            string variable = _variableName;

            bool allowReplacedConstant = (_allowConstants & VarConstant.ReplacedConstant) != 0;
            bool allowNonReplacedConstant = (_allowConstants & VarConstant.NonReplacedConstant) != 0;
            bool allowLiteral = _allowLiteral;
            bool allowDirectAddress = _allowDirectAddress;
            bool allowBitAddressing = _allowBitAddressing;
            bool allowApplication = _allowApplication;

            if (string.IsNullOrWhiteSpace(variable))
            {
                // An empty name counts as valid with nothing to resolve; it has no error message,
                // so SetPropertyValues clears ErrorText.
                return new VariableInfo(string.Empty, string.Empty, null, null, null, VarConstant.NoConstant);
            }

            // Handle variable name parsing and checking
            ParserExpression parser = new ParserExpression();
            // The local grammar check runs first. An expression is accepted only if this parser
            // matches it and the evaluation context can also build an expression from it.
            bool valid = parser.Parse(variable);

            IExpression exp = EvaluationContext.GetExpression(variable.ToString());
            if (!valid || exp == null)
            {
                return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_InvalidSintax, variable));
            }

            try
            {
                EvaluationExpression evaluationExpression = new EvaluationExpression(EvaluationContext, exp, _isAccessNameWithApplication);
                // This reads the field rather than the property. That is possible only because the
                // GetExpression call above has already created the context. The prefix test
                // ignores case, and the dot keeps a name that merely starts with the same letters
                // from matching.
                bool isApplicationPrefix = variable.StartsWith(_evaluationContext.ApplicationName + ".", StringComparison.OrdinalIgnoreCase);

                bool isReplacedConstant = evaluationExpression.IsConstant(VarConstant.ReplacedConstant);
                bool isNonReplacedConstant = evaluationExpression.IsConstant(VarConstant.NonReplacedConstant);
                if (isApplicationPrefix && !allowApplication)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_ApplicaitonNotAllowed));
                }

                // The XOR is true only when exactly one constant kind is detected. Such a constant
                // is rejected when neither kind is allowed.
                if ((isReplacedConstant ^ isNonReplacedConstant) && !allowReplacedConstant && !allowNonReplacedConstant)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_Constant, evaluationExpression.VariableName));
                }
                else if (isReplacedConstant && !isNonReplacedConstant && !allowReplacedConstant && allowNonReplacedConstant)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_ConstantReplaced, evaluationExpression.VariableName));
                }
                else if (!isReplacedConstant && isNonReplacedConstant && allowReplacedConstant && !allowNonReplacedConstant)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_ConstantNonReplaced, evaluationExpression.VariableName));
                }
                else if (evaluationExpression.Address != null && !allowDirectAddress)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_Address, evaluationExpression.AccessName));
                }
                else if (evaluationExpression.HasBitAddressing && !allowBitAddressing)
                {
                    return new VariableInfo(Strings.MappingVariableName_IsNotAllowBitAddressing);
                }
                else if (evaluationExpression.IsLiteral && !allowLiteral)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_Literal, evaluationExpression.AccessName));
                }
                else if (evaluationExpression.Type == null)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_IsNotVariableOrNumber, evaluationExpression.VariableName));
                }
                else
                {
                    return new VariableInfo(
                        variable,
                        evaluationExpression.AccessName,
                        evaluationExpression.IdentifierInfo,
                        evaluationExpression.DirectVariable,
                        evaluationExpression.BitIndex,
                        evaluationExpression.Constant);
                }
            }
            catch (EvaluationException e)
            {
                // An evaluation failure becomes the error text instead of propagating to the
                // VariableName setter.
                return new VariableInfo(e.Message);
            }
        }

        /// <summary>
        /// Parser.
        /// </summary>
        private class ParserExpression
        {
            /// <summary>
            /// Holds scanner.
            /// </summary>
            private IScanner _scanner;

            /// <summary>
            /// Holds tokens.
            /// </summary>
            private List<IToken> _tokens;

            /// <summary>
            /// Holds index of a processing token.
            /// </summary>
            private int _tokenIndex;

            /// <summary>
            /// Validates a production of the grammar.
            /// </summary>
            /// <returns><c>true</c> if production is successful; otherwise, <c>false</c>.</returns>
            private delegate bool ValidateProduction();

            /// <summary>
            /// Gets a current token.
            /// </summary>
            private IToken CurrentToken
            {
                get
                {
                    return _tokens[_tokenIndex];
                }
            }

            /// <summary>
            /// Parses string.
            /// </summary>
            /// <param name="expressionText">Expression expressionText.</param>
            /// <returns><c>true</c> if parsed; otherwise, <c>false</c>.</returns>
            public bool Parse(string expressionText)
            {
                _tokens = new List<IToken>();
                _scanner = SystemInstances.LanguageModelMgr.CreateScanner(expressionText, false, false, false, false);
                IToken token;
                // Every token up to EOF is collected, and the EOF token itself is appended too.
                // That sentinel keeps CurrentToken in range, because no match rule advances past
                // EOF.
                while (_scanner.GetNext(out token) != TokenType.EOF)
                {
                    _tokens.Add(token);
                }

                _tokens.Add(token);

                return ValidateExpression();
            }

            /// <summary>
            /// Moves forward <see cref="_tokenIndex"/> if token's type equals to specified <paramref name="tokenType"/>.
            /// </summary>
            /// <param name="tokenType">Token type.</param>
            /// <returns><c>true</c> if <see cref="_tokenIndex"/> moved forward; otherwise, <c>false</c>.</returns>
            private bool MatchToken(TokenType tokenType)
            {
                if (CurrentToken.Type == tokenType)
                {
                    _tokenIndex++;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Moves forward <see cref="_tokenIndex"/> if tokens match to specified <paramref name="tokens"/>.
            /// </summary>
            /// <param name="tokens">Tokens.</param>
            /// <returns><c>true</c> if token's type equals to specified <paramref name="tokens"/>; otherwise, <c>false</c>.</returns>
            [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "The cast is part of a conditional and happens only if the type involved is complimentary.")]
            private bool MatchTokens(params object[] tokens)
            {
                // Every alternative is matched from a saved index and rolled back on failure. This
                // lets the caller try the next alternative with || from the same position.
                int tokenIndex = _tokenIndex;
                bool matched = true;
                foreach (object eachTokens in tokens)
                {
                    if (eachTokens is TokenType)
                    {
                        TokenType tokenType = (TokenType)eachTokens;
                        if (!MatchToken(tokenType))
                        {
                            matched = false;
                            break;
                        }
                    }
                    else if (eachTokens is Operator)
                    {
                        int identifierIndex = _tokenIndex;
                        if (!MatchToken(TokenType.Operator))
                        {
                            matched = false;
                            break;
                        }

                        // The operator is read from the token just consumed, whose position was
                        // saved before MatchToken advanced the index.
                        Operator identifierOperator = _scanner.GetOperator(_tokens[identifierIndex]);
                        Operator allowedOperator = (Operator)eachTokens;
                        if (identifierOperator != allowedOperator)
                        {
                            matched = false;
                            break;
                        }
                    }
                    else if (eachTokens is ValidateProduction)
                    {
                        if (!((ValidateProduction)eachTokens).Invoke())
                        {
                            matched = false;
                            break;
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Invalid token.", "tokens");
                    }
                }

                if (!matched)
                {
                    _tokenIndex = tokenIndex;
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Validates context free grammars.
            /// </summary>
            /// <returns><c>true</c> if production is successful; otherwise, <c>false</c>.</returns>
            private bool ValidateExpression()
            {
                // Requiring EOF after the terminal rejects trailing text, such as "a b".
                return MatchTokens(new ValidateProduction(ValidateTerminal), TokenType.EOF);
            }

            /// <summary>
            /// Validates context free grammars.
            /// </summary>
            /// <returns><c>true</c> if production is successful; otherwise, <c>false</c>.</returns>
            private bool ValidateTerminal()
            {
                // A scanner error token is accepted as a terminal, so this grammar lets it
                // through. The second check, by the evaluation context, still has to accept the
                // expression.
                return MatchTokens(TokenType.Error) || MatchTokens(new ValidateProduction(ValidateNumber)) ||
                    MatchTokens(new ValidateProduction(ValidateString)) || MatchTokens(new ValidateProduction(ValidateIdentifier));
            }

            /// <summary>
            /// Validates context free grammars.
            /// </summary>
            /// <returns><c>true</c> if production is successful; otherwise, <c>false</c>.</returns>
            private bool ValidateNumber()
            {
                // Longer forms come before their prefixes. Otherwise "1.5" would match only "1"
                // and then fail at the period.
                return MatchTokens(Operator.minus, TokenType.Value, Operator.Peroid, TokenType.Value) ||
                    MatchTokens(Operator.minus, TokenType.Value) ||
                    MatchTokens(Operator.minus, TokenType.HexNumber) ||
                    MatchTokens(Operator.Plus, TokenType.Value, Operator.Peroid, TokenType.Value) ||
                    MatchTokens(Operator.Plus, TokenType.Value) ||
                    MatchTokens(Operator.Plus, TokenType.HexNumber) ||
                    MatchTokens(TokenType.Value, Operator.Peroid, TokenType.Value) ||
                    MatchTokens(TokenType.Value) ||
                    MatchTokens(TokenType.HexNumber);
            }

            /// <summary>
            /// Validates context free grammars.
            /// </summary>
            /// <returns><c>true</c> if production is successful; otherwise, <c>false</c>.</returns>
            private bool ValidateString()
            {
                return MatchTokens(TokenType.String) ||
                    MatchTokens(TokenType.MultilineString);
            }

            /// <summary>
            /// Validates context free grammars.
            /// </summary>
            /// <returns><c>true</c> if production is successful; otherwise, <c>false</c>.</returns>
            private bool ValidateIdentifier()
            {
                // The longest forms are tried first. The dot-plus-Value forms accept a bit access
                // such as "x.3" or "a[1].3". The scanner's OpenParen and CloseParen operators are
                // used for index brackets.
                return MatchTokens(TokenType.Identifier, Operator.OpenParen, new ValidateProduction(ValidateIndexAccess), Operator.CloseParen, Operator.Peroid, new ValidateProduction(ValidateIdentifier)) ||
                    MatchTokens(TokenType.Identifier, Operator.OpenParen, new ValidateProduction(ValidateIndexAccess), Operator.CloseParen, Operator.Peroid, TokenType.Value) ||
                    MatchTokens(TokenType.Identifier, Operator.OpenParen, new ValidateProduction(ValidateIndexAccess), Operator.CloseParen) ||
                    MatchTokens(TokenType.Identifier, Operator.Peroid, new ValidateProduction(ValidateIdentifier)) ||
                    MatchTokens(TokenType.Identifier, Operator.Peroid, TokenType.Value) ||
                    MatchTokens(TokenType.Identifier);
            }

            /// <summary>
            /// Validates context free grammars.
            /// </summary>
            /// <returns><c>true</c> if production is successful; otherwise, <c>false</c>.</returns>
            private bool ValidateIndexAccess()
            {
                // Indices are comma-separated terminals, which may themselves be indexed
                // identifiers. For example, "a[1, b[2]]" is accepted.
                return MatchTokens(new ValidateProduction(ValidateTerminal), Operator.Comma, new ValidateProduction(ValidateIndexAccess)) ||
                    MatchTokens(new ValidateProduction(ValidateTerminal));
            }
        }
    }
}
