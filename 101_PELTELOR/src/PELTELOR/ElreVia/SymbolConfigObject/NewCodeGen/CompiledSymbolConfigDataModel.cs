/*
 * Implements the symbol data model over a compile context. Signatures, sizes, array borders and
 * base types all come from the context and its global scope, and most overrides ignore the context
 * signature they receive. Types are unified by their text. Bit-field and byte-addressed array
 * types are created once per key, have their members ensured and are added to the list of all
 * exported types. A nested ScopeWrapper resolves identifiers either in the global scope or inside
 * one signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// The data model of the symbols over the compile context of the application: its signatures,
    /// their variables and the compiled types with their sizes in the global scope.
    /// </summary>
    internal sealed class CompiledSymbolConfigDataModel : SymbolConfigDataModel
    {
        private readonly ICompileContext _context;
        private readonly IScope _globalScope;
        private readonly IScopeWrapper _scope;

        /// <summary>Types of the same text are one type of the export.</summary>
        private readonly Dictionary<string, IType> _unifiedTypes = new Dictionary<string, IType>(StringComparer.OrdinalIgnoreCase);

        internal CompiledSymbolConfigDataModel(SymbolConfigObject instance, ICompileContext context)
            : base(instance)
        {
            _context = context;
            // The scopes are set up before BuildDataTree is called, so everything it reaches
            // through Scope, GetSize or the border methods already has them.
            _globalScope = context.CreateGlobalIScope();
            _scope = new ScopeWrapper(this, _globalScope, null);
            BuildDataTree();
        }

        internal override IList<ISignature> GetAllSignatures()
        {
            // A context without signatures yields an empty array rather than null.
            return _context.AllSignatures ?? new ISignature[0];
        }

        internal override ExportedTypesSignature EnsureTypesPresent(IVariable exportedVariable, ISignature contextSignature, byte? bitOffset)
        {
            // Only a bit-typed variable with a given bit offset gets a bit-field type, and one
            // type is shared per offset, so every bit at offset 3 uses the same type; all other
            // variables go through the type overload.
            if (exportedVariable.Type.Class == TypeClass.Bit && bitOffset != null)
            {
                ExportedBitFieldSignature bitField;
                if (!ExportedBiITypes.TryGetValue(bitOffset.Value, out bitField))
                {
                    bitField = new ExportedBitFieldSignature(this, exportedVariable.Type, contextSignature, bitOffset.Value);
                    ExportedBiITypes.Add(bitOffset.Value, bitField);
                    // Members are ensured here before the type is added to AllExportedTypes.
                    bitField.EnsureMembersAndSubTypes();
                    AllExportedTypes.Add(bitField);
                }
                return bitField;
            }
            return EnsureTypesPresent(exportedVariable.Type, contextSignature);
        }

        internal override ExportedByteAddressedIOArraySignature EnsureByteAddressedArrayTypesPresent(IVariable variable, ISignature contextSignature)
        {
            // Keying by the unified type lets two variables whose types have the same text share
            // one array type.
            IType type = Unify(variable.Type, contextSignature);
            ExportedByteAddressedIOArraySignature array;
            if (!ExportedByteAddressedIOArrayTypes.TryGetValue(type, out array))
            {
                array = new ExportedByteAddressedIOArraySignature(this, type, contextSignature);
                ExportedByteAddressedIOArrayTypes.Add(type, array);
                array.EnsureMembersAndSubTypes();
                AllExportedTypes.Add(array);
            }
            return array;
        }

        internal override IType Unify(IType compiledType, ISignature contextSignature)
        {
            string key = compiledType.ToString();
            IType unified;
            // The first type seen for a text is stored and returned for every later one; "ARRAY
            // [0..9] OF INT" and "array [0..9] of int" share one entry, since the key ignores
            // case.
            if (!_unifiedTypes.TryGetValue(key, out unified))
            {
                unified = compiledType;
                _unifiedTypes.Add(key, unified);
            }
            return unified;
        }

        internal override ISignature6 GetBaseSignature(ISignature signature)
        {
            // A negative id means the signature has no base, and an id the context can't resolve
            // to ISignature6 also gives null.
            return signature.BaseSignatureId >= 0 ? _context.GetSignatureById(signature.BaseSignatureId) as ISignature6 : null;
        }

        internal override ISignature6 GetSignature(IUserdefType userDefType)
        {
            return _context.GetSignatureById(userDefType.SignatureId) as ISignature6;
        }

        internal override ISignature6 GetSignature(IVariable variable)
        {
            var userDefType = variable.Type as IUserdefType;
            return userDefType != null ? GetSignature(userDefType) : null;
        }

        internal override ISignature GetSignature(IEnumType2 enumType)
        {
            return _context.GetSignatureById(enumType.SignatureId);
        }

        internal override int GetSize(IType type, ISignature contextSignature)
        {
            // The size is taken from the global scope; the context signature is not used.
            return type.Size(_globalScope);
        }

        public override ISignature[] FindSignature(string name)
        {
            return _globalScope.FindSignature(name);
        }

        internal override IType GetBaseTypeForAliasType(IType compiledType, ISignature signature)
        {
            return GetBaseType(compiledType);
        }

        internal override IType GetBaseTypeForEnumType(IType compiledType, ISignature signature)
        {
            var enumType = compiledType as IEnumType2;
            // Types that are not enumerations fall back to GetBaseType.
            return enumType != null ? enumType.BaseType : GetBaseType(compiledType);
        }

        /// <summary>The type pointed or referred to, the element type of an array.</summary>
        internal override IType GetBaseType(IType compiledType)
        {
            // Returns null for a type that is neither an array nor a compiled type.
            var arrayType = compiledType as IArrayType;
            if (arrayType != null)
                return arrayType.Base;
            var compiled = compiledType as ICompiledType;
            return compiled != null ? compiled.BaseType : null;
        }

        /// <summary>The IEC text of the array type, e.g. "ARRAY [0..9] OF INT".</summary>
        internal override string CreateArrayName(IType compiledType, ISignature contextSignature)
        {
            var arrayType = (IArrayType)compiledType;
            var sb = new StringBuilder("ARRAY [");
            IArrayDimension[] dimensions = arrayType.Dimensions ?? new IArrayDimension[0];
            // Example: dimensions 0..9 and 1..3 over a base whose text is INT give "ARRAY [0..9,
            // 1..3] OF INT"; with no dimensions the text is "ARRAY [] OF INT".
            for (int i = 0; i < dimensions.Length; i++)
            {
                int lower, upper;
                GetArrayBorders(dimensions[i], contextSignature, out lower, out upper);
                if (i > 0)
                    sb.Append(", ");
                sb.Append(lower).Append("..").Append(upper);
            }
            return sb.Append("] OF ").Append(arrayType.Base).ToString();
        }

        internal override void GetArrayBorders(IArrayDimension dimension, ISignature contextSignature, out int lowerBorder, out int upperBorder)
        {
            bool bValid = true;
            // Both borders are evaluated against the global scope.
            lowerBorder = dimension.LowerBorderInt(ref bValid, _globalScope);
            upperBorder = dimension.UpperBorderInt(out bValid, _globalScope);
        }

        /// <summary>The value of an enumeration's member is the literal it is initialized with.</summary>
        internal override Func<IVariable, ILiteralValue> CreateEnumInitialValueGetter(ISignature signature)
        {
            return variable =>
            {
                // A member with no initial value, or with one that is not a literal, gives null.
                var literal = variable.Initial as ILiteralExpression;
                return literal != null ? literal.LiteralValue : null;
            };
        }

        /// <summary>The compile context gives no borders of a subrange type.</summary>
        internal override void GetSubrangeBorders(ISubrangeType subRangeType, ISignature contextSignature, out ILiteralValue lowerBorder, out ILiteralValue upperBorder)
        {
            lowerBorder = null;
            upperBorder = null;
        }

        internal override IScopeWrapper CreateSignatureScope(ISignature signature)
        {
            return new ScopeWrapper(this, null, signature);
        }

        internal override IScopeWrapper Scope
        {
            get { return _scope; }
        }

        /// <summary>
        /// The global scope (its variables and signatures; a signature leads into the scope of its
        /// variables and sub signatures) or the scope of one signature.
        /// </summary>
        private sealed class ScopeWrapper : IScopeWrapper
        {
            private readonly CompiledSymbolConfigDataModel _model;
            private readonly IScope _scope;
            private readonly ISignature _signature;

            internal ScopeWrapper(CompiledSymbolConfigDataModel model, IScope scope, ISignature signature)
            {
                _model = model;
                _scope = scope;
                _signature = signature;
            }

            public void FindDeclaration(string identifier, out IVariable[] vars, out ISignature[] sigs, out IScopeWrapper scope)
            {
                if (_signature != null)
                {
                    // Inside a signature, at most one variable and one sub signature match the
                    // identifier, and only a sub signature opens a further scope.
                    IVariable variable = _signature[identifier];
                    ISignature sub = _signature.GetSubSignature(identifier);
                    vars = variable != null ? new[] { variable } : new IVariable[0];
                    sigs = sub != null ? new[] { sub } : new ISignature[0];
                    scope = sub != null ? new ScopeWrapper(_model, null, sub) : null;
                    return;
                }
                // A null result from the global scope becomes an empty array; when several
                // signatures share the name, only the first opens the next scope.
                vars = _scope.FindVariable(identifier) ?? new IVariable[0];
                sigs = _scope.FindSignature(identifier) ?? new ISignature[0];
                scope = sigs.Length > 0 ? new ScopeWrapper(_model, null, sigs[0]) : null;
            }
        }
    }
}
