/*
 * Builds descriptor nodes for types that are reached through symbolic variable access and turns
 * them into generated IEC declaration and initialisation text. Each node wraps a compiled type
 * and, optionally, the variable it was found on. AddTypeNodes walks arrays, references and
 * user-defined types recursively and registers one node per type key in a shared dictionary and
 * list, computing byte sizes as it goes. CalculateBitFieldNodeSize then derives enlarged sizes for
 * packed or bit-bearing structures. AddDeclarations and AddGvlEntries emit the variable
 * declarations, and AddInitcode emits the assignments that fill each descriptor. Keys come from
 * the static GetVariableName, and every library-version check reads one static version field that
 * each constructor and SetLibVersion overwrite.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
    /// <summary>
    /// One descriptor node per type. Nodes are created for a variable's own type and recursively
    /// for array elements, structure members and reference targets. The caller's dictTypes
    /// dictionary, keyed by GetVariableName, deduplicates them, so types that produce the same key
    /// text share one node.
    /// </summary>
    internal sealed class SymbolTypeNode
    {
        #region Constants

        /// <summary>
        /// Joins a node's variable name to the suffixes of its helper arrays, so T_MyStruct leads
        /// to T_MyStruct_Components and T_MyStruct_PropertyInfo.
        /// </summary>
        private const string NAME_SEPARATOR = "_";

        #endregion

        #region Fields

        /// <summary>
        /// Static, so it is shared by every node and by the static GetVariableName. Each
        /// constructor call and each SetLibVersion call overwrites it for all existing instances,
        /// and the most recent value decides every later version check.
        /// </summary>
        private static Version _libVersion;
        private ICompiledType _type;
        /// <summary>
        /// Set first by AddTypeNodes and overwritten by AddInitcode. DetermineSize just returns
        /// this field, so it stays 0 for a node that never went through AddTypeNodes.
        /// </summary>
        private int _size;
        /// <summary>
        /// Assigned only in AddInitcode, so NativeSize reads 0 until init code has been generated
        /// for this node.
        /// </summary>
        private int _nativesize;
        /// <summary>
        /// Assigned only in AddInitcode, so SwapSize reads 0 until init code has been generated for
        /// this node.
        /// </summary>
        private int _swapsize;
        /// <summary>
        /// Cached bit position. The BitOffset getter recomputes it from the address or the data
        /// location whenever those apply, so a value stored through the setter survives only on
        /// nodes that have neither.
        /// </summary>
        private int _bitoffset;
        /// <summary>
        /// Enlarged size computed by CalculateBitFieldNodeSize. It is only meaningful when
        /// _bitFieldSizeNeeded is true.
        /// </summary>
        private int _bitFieldSize;
        private bool _bitFieldSizeNeeded;
        /// <summary>
        /// Set at the very start of CalculateBitFieldNodeSize, so a node reached through several
        /// parents is computed only once.
        /// </summary>
        private bool _bitFieldSizeCalculated;
        /// <summary>
        /// The override fields below are set only through the private setters, on typeless nodes
        /// that stand for interface references. While they are null, the values are derived from
        /// _type.
        /// </summary>
        private string _stTypeClass;
        private string _stIecTypeClass;
        private string _stVariableName;
        /// <summary>
        /// Holds only the type-class member name. TypeId adds the library's type-class path in
        /// front of it.
        /// </summary>
        private string _stTypeId;
        /// <summary>
        /// Null for nodes created for array element types and for interface reference nodes. The
        /// address, bit number and property checks all read from it.
        /// </summary>
        private IVariable2 _variable;
        private readonly IScope _scope;
        private readonly bool _bSupportOPCUA;
        private Operator _pouClass;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Stores the shared library version, falling back to a fixed default version when null.
        /// Because the field is static, this also changes the version seen by every other node.
        /// </summary>
        internal SymbolTypeNode(Version libVersion, IScope scope, bool bSupportOPCUA)
        {
            _libVersion = libVersion;
            if (_libVersion == null)
            {
                _libVersion = new Version("3.2.2.0");
            }
            // The scope captured here is used by the name, size and bit-field methods. Several
            // other methods take a scope argument of their own instead.
            _scope = scope;
            _bSupportOPCUA = bSupportOPCUA;
        }


        #endregion Constructors

        #region Properties

        internal Operator POUClass
        {
            get
            {
                return _pouClass;
            }
            set
            {
                _pouClass = value;
            }
        }

        internal ICompiledType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Write-only. The bound variable is read back through DirectVariable, BitOffset and the
        /// naming and type helpers.
        /// </summary>
        internal IVariable2 Variable
        {
            set { _variable = value; }
        }

        /// <summary>
        /// The bound variable's direct address, or null when no variable is bound. A non-null
        /// result switches naming, the descriptor type and the init code to their bit-address
        /// forms.
        /// </summary>
        internal IDirectVariable DirectVariable
        {
            get
            {
                if (_variable == null)
                    return null;
                return _variable.Address;
            }
        }

        /// <summary>
        /// The descriptor's identifier. An explicit override wins; otherwise GetVariableName is
        /// called again on every read, so the result follows the current static library version.
        /// </summary>
        internal string VariableName
        {
            get
            {
                if (_stVariableName != null)
                    return _stVariableName;
                // No caching here, so repeated reads repeat the enum signature lookup that
                // GetVariableName may perform.
                return GetVariableName(_type, _variable, _scope);
            }
            private set { _stVariableName = value; }
        }

        /// <summary>
        /// Prefixes the namespace that init code uses to refer to the declared descriptors; for
        /// example, T_INT becomes __Symbols.T_INT.
        /// </summary>
        internal string QualifiedVariableName
        {
            get
            {
                return "__Symbols." + VariableName;
            }
        }
        internal int Size
        {
            get { return _size; }
        }

        /// <summary>
        /// Never smaller than Size. The enlarged value is returned only when a bit-field layout was
        /// flagged and it exceeds Size. For example, Size 8 with a computed 12 gives 12, and Size 8
        /// with a computed 6 gives 8.
        /// </summary>
        internal int BitFieldSize
        {
            get
            {
                if (!_bitFieldSizeNeeded || _bitFieldSize <= Size)
                    return Size;
                return _bitFieldSize;
            }
        }

        internal bool BitFieldSizeNeeded
        {
            get { return _bitFieldSizeNeeded; }
        }

        private bool BitFieldSizeCalculated
        {
            get { return _bitFieldSizeCalculated; }
        }

        internal int NativeSize
        {
            get { return _nativesize; }
        }

        internal int SwapSize
        {
            get { return _swapsize; }
        }

        /// <summary>
        /// Recomputed on each read. For a direct address, the last address component modulo 8 gives
        /// the bit within its byte: a last component of 13 gives 5.
        /// </summary>
        internal int BitOffset
        {
            get
            {
                IDirectVariable directVariable = DirectVariable;
                if (directVariable != null)
                    _bitoffset = directVariable.Components[directVariable.Components.Length - 1] % 8;

                // For a Bit-typed node, the data location's bit number replaces the
                // address-derived value. This path reads the bound variable, so it assumes one is
                // set.
                if (_type != null && _type.Class == TypeClass.Bit)
                    _bitoffset = _variable.DataLocation.BitNr;

                return _bitoffset;
            }

            set
            {
                _bitoffset = value;
            }
        }

        /// <summary>
        /// A node with neither a type nor an override is reported as a bit, matching the typeless
        /// bit case in AddInitcode.
        /// </summary>
        internal string TypeClassString
        {
            get
            {
                if (_stTypeClass != null)
                    return _stTypeClass;
                if (_type == null)
                    return "Bit";
                return _type.Class.ToString();
            }
            private set { _stTypeClass = value; }
        }

        /// <summary>
        /// Resolves the IEC type text in this order: the override, then BIT for a typeless node,
        /// then the array type text for arrays, then the declared spelling for enums when OPC UA
        /// support and the version allow, then a REFERENCE TO prefix for references from the
        /// reference threshold on, and otherwise the type's own text.
        /// </summary>
        internal String GetTypeIecString(IScope scope)
        {
            if (_stIecTypeClass != null)
                return _stIecTypeClass;
            if (_type == null)
                return "BIT";
            // Arrays delegate to the shared array-type formatter, so their text matches the name
            // GetVariableName builds for array keys.
            if (_type.Class == TypeClass.Array)
            {
                return SymbolConfigObject.GetArrayType(_type, scope);
            }

            // The enum lookup searches the scope for a signature whose Name equals the type text
            // and returns its OrgName, the spelling as declared. If nothing matches, or the lookup
            // throws, the plain type text is returned instead.
            if (SupportOPCUA && _libVersion >= Constants.s_version3550 && _type.Class == TypeClass.Enum)
            {
                try
                {
                    String typeString = _type.ToString();
                    ISignature[] signatures = scope.FindSignature(typeString);
                    if (signatures != null)
                    {
                        foreach (ISignature signature in signatures)
                        {
                            if (typeString == signature.Name)
                            {
                                return signature.OrgName;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            else if (_libVersion >= Constants.s_version35350 && _type.Class == TypeClass.Reference)
            {
                return "REFERENCE TO " + _type;
            }
            return _type.ToString();
        }

        /// <summary>
        /// Write-only override that GetTypeIecString returns in preference to anything derived from
        /// the type.
        /// </summary>
        private string TypeIecString
        {
            set { _stIecTypeClass = value; }
        }

        private string VariableType
        {
            get { return GetVariableType(_type); }
        }

        /// <summary>
        /// Maps a type class to a member name of the library's type-class enumeration. Numeric,
        /// time and string classes are built by uppercasing: DInt gives TYPE_DINT and WString gives
        /// TYPE_WSTRING. Any class not listed throws InvalidOperationException, which surfaces
        /// through TypeId.
        /// </summary>
        private string GetIecTypeClass(TypeClass tc)
        {
            string stIecTypeClass;
            switch (tc)
            {
                case TypeClass.Bit:
                    stIecTypeClass = "TYPE_BIT";
                    break;
                case TypeClass.Bool:
                    stIecTypeClass = "TYPE_BOOL";
                    break;
                case TypeClass.Byte:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.DWord:
                case TypeClass.LReal:
                case TypeClass.LWord:
                case TypeClass.Int:
                case TypeClass.LTime:
                case TypeClass.Real:
                case TypeClass.SInt:
                case TypeClass.String:
                case TypeClass.Time:
                case TypeClass.UDInt:
                case TypeClass.UInt:
                case TypeClass.ULInt:
                case TypeClass.USInt:
                case TypeClass.WString:
                case TypeClass.Word:
                    stIecTypeClass = "TYPE_" + tc.ToString().ToUpperInvariant();
                    break;
                case TypeClass.SubRange:
                case TypeClass.Enum:
                    // Subranges and enums recurse on the class of this node's own base type, not
                    // on a base of tc. An enum over INT therefore yields TYPE_INT.
                    stIecTypeClass = GetIecTypeClass(_type.BaseType.Class);
                    break;
                case TypeClass.DateAndTime:
                    stIecTypeClass = "TYPE_DATEANDTIME";
                    break;
                case TypeClass.Date:
                    stIecTypeClass = "TYPE_DATE";
                    break;
                case TypeClass.TimeOfDay:
                    stIecTypeClass = "TYPE_TIMEOFDAY";
                    break;
                case TypeClass.UDT:
                    stIecTypeClass = "TYPE_USERDEF";
                    break;
                case TypeClass.Pointer:
                    stIecTypeClass = "TYPE_POINTER";
                    break;
                case TypeClass.Reference:
                    // Below the reference threshold, references are reported with the pointer type
                    // class.
                    if (_libVersion >= Constants.s_version35350)
                        stIecTypeClass = "TYPE_REFERENCE";
                    else
                        stIecTypeClass = "TYPE_POINTER";
                    break;
                case TypeClass.Array:
                    stIecTypeClass = "TYPE_ARRAY";
                    break;
                default:
                    throw new InvalidOperationException("Invalid type class");
            }
            return stIecTypeClass;
        }

        /// <summary>
        /// Full type-class expression used in init code. An override suffix is used when set,
        /// TYPE_BIT for a typeless node, and otherwise GetIecTypeClass of the type's class, for
        /// example IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_INT.
        /// </summary>
        private string TypeId
        {
            get
            {
                if (_stTypeId != null)
                    return "IecVarAccessLibrary.IBaseLibrary.TypeClass." + _stTypeId;
                String typeString;
                if (_type == null)
                    typeString = "TYPE_BIT";
                else
                    typeString = GetIecTypeClass(_type.Class);

                return "IecVarAccessLibrary.IBaseLibrary.TypeClass." + typeString;
            }
            set { _stTypeId = value; }
        }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Returns the stored size rather than asking the compiler. This lets AddInitcode reuse
        /// what AddTypeNodes computed, including padding added for structures.
        /// </summary>
        private int DetermineSize()
        {
            return Size;
        }

        /// <summary>
        /// The value written as _dwSwapSize: 0 for bools, bits, byte strings, arrays and
        /// structures; 2 for wide strings; and the full stored size for other scalars, for example
        /// 4 for a DINT.
        /// </summary>
        private int DetermineSwapSize()
        {
            switch (_type.Class)
            {
                case TypeClass.Bool:
                case TypeClass.Bit:
                case TypeClass.String:
                case TypeClass.Array:
                case TypeClass.UDT:
                    return 0;
                case TypeClass.WString:
                    return 2;
                default:
                    return DetermineSize();
            }
        }

        #endregion Private Methods

        #region Internal Methods

        internal void AddTypeNodes(LegacyLanguageModelGenerator generator, ICompileContext comcon, IScope scope, SymbolConfigSignatureTable signsTable,
            LDictionary<string, SymbolTypeNode> dictTypes, IList<SymbolTypeNode> types, LDictionary<string, SymbolPathEntry> toplevelVars2Entry, bool bVarStaticAllowed)
        {
            // Convenience overload with no list for duplicate property nodes, so reference-target
            // duplicates are simply dropped.
            AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, null, bVarStaticAllowed);
        }

        internal void AddTypeNodes(LegacyLanguageModelGenerator generator, ICompileContext comcon, IScope scope, SymbolConfigSignatureTable signsTable,
            LDictionary<string, SymbolTypeNode> dictTypes, IList<SymbolTypeNode> types, LDictionary<string, SymbolPathEntry> toplevelVars2Entry, IList<SymbolTypeNode> typesGlobalProperties, bool bVarStaticAllowed)
        {
            int maxGlobalElementSize = 0;
            // Starts a fresh accumulator for the largest element size. The value gathered through
            // the recursion is not passed back to the caller.
            AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, typesGlobalProperties, bVarStaticAllowed, ref maxGlobalElementSize);
        }

        /// <summary>
        /// Computes _size for this node and registers nodes for every type it depends on. dictTypes
        /// and types are filled together and must stay in step. The key is checked again after each
        /// recursive call because the recursion may already have registered it.
        /// maxGlobalElementSize collects the largest scalar size of at most 8 seen below this node
        /// and is passed by reference so callers see it.
        /// </summary>
        private void AddTypeNodes(LegacyLanguageModelGenerator generator, ICompileContext comcon, IScope scope, SymbolConfigSignatureTable signsTable,
            LDictionary<string, SymbolTypeNode> dictTypes, IList<SymbolTypeNode> types, LDictionary<string, SymbolPathEntry> toplevelVars2Entry,
            IList<SymbolTypeNode> typesGlobalProperties, bool bVarStaticAllowed, ref int maxGlobalElementSize)
        {
            // A typeless node gets its size in AddInitcode and has no children to walk.
            if (_type == null)
                return;
            switch (_type.Class)
            {
                case TypeClass.Reference:
                    // A reference takes the size of its target type, so a reference node is as
                    // large as what it points to.
                    ICompiledType bt = (ICompiledType)((IReferenceType)_type).Base;
                    _size = bt.Size(scope);
                    break;
                case TypeClass.Array:
                    ICompiledType arrayBaseType = ((IArrayType)_type).Base as ICompiledType;
                    // The element node is keyed with this node's variable. A bit-addressed or
                    // property variable therefore also shapes the element key.
                    string arrayKey = GetVariableName(arrayBaseType, _variable, scope);
                    if (!dictTypes.ContainsKey(arrayKey))
                    {
                        SymbolTypeNode typeNode = new SymbolTypeNode(_libVersion, scope, _bSupportOPCUA) { Type = arrayBaseType };
                        typeNode.AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, typesGlobalProperties, bVarStaticAllowed, ref maxGlobalElementSize);
                        // Checked again because the recursive call may have registered the same
                        // key, for example through a nested type that uses this element type.
                        if (!dictTypes.ContainsKey(arrayKey))
                        {
                            dictTypes.Add(arrayKey, typeNode);
                            types.Add(typeNode);
                        }
                    }
                    // The array size is the compiler's size. Enlarged element sizes are applied
                    // later, in CalculateBitFieldNodeSize and AddInitcode.
                    _size = _type.Size(scope);
                    break;
                case TypeClass.UDT:
                    int signIdOfUdtType = ((IUserdefType)_type).SignatureId;
                    ISignature2 sign = (ISignature2)scope[signIdOfUdtType];
                    var signVars = new LList<IVariable3>();
                    // The structure starts at its compiled size and may grow below, for reference
                    // members and for alignment.
                    _size = _type.Size(scope);
                    // An interface-typed member becomes a typeless node with overrides: class
                    // Reference, the interface name as IEC type, and a reference or pointer type
                    // id depending on the version. The interface's members are not walked.
                    if (sign.GetFlag(SignatureFlag.FB_Interface))
                    {
                        string variableName = GetVariableName(Type, _variable, _scope);
                        if (!dictTypes.ContainsKey(variableName))
                        {
                            SymbolTypeNode typeNode = new SymbolTypeNode(_libVersion, _scope, _bSupportOPCUA)
                            {
                                Type = null,
                                Variable = null,
                                VariableName = variableName,
                                TypeClassString = "Reference",
                                TypeIecString = Type.ToString(),
                                POUClass = sign.POUType
                            };

                            // The type id choice uses its own version threshold, separate from the
                            // one used for compiled reference types.
                            if (_libVersion >= Constants.s_version33120)
                                typeNode.TypeId = "TYPE_REFERENCE";
                            else
                                typeNode.TypeId = "TYPE_POINTER";
                            if (!dictTypes.ContainsKey(variableName))
                            {
                                dictTypes.Add(variableName, typeNode);
                                types.Add(typeNode);
                            }
                        }
                        break;
                    }

                    // Largest member size of at most 8 within this structure. It feeds both the
                    // outer maximum and the alignment fix-up after the loop.
                    int maxGlobalElementSizeUsed = 0;
                    SymbolConfigObject.GetAllVariablesLegacy(signVars, sign, scope);
                    foreach (IVariable3 variable in signVars)
                    {
                        SymbolAccess keyMode;
                        // Only members the generator accepts for symbolic access are walked.
                        // keyMode receives their access rights, which attribute members use below.
                        if (generator.IsDataTypeVariableWithSymbolicAccess(comcon, sign, variable, signsTable, out keyMode))
                        {
                            signsTable.CheckModifiedSignature(sign, variable);
                            string typeKey;
                            try
                            {
                                // A member whose property lacks the required attributes produces a
                                // warning naming the structure and the member, and is then
                                // skipped. One such property does not stop the other members.
                                typeKey = GetVariableName(variable.CompiledType, variable, scope);
                            }
                            catch (SymbolConfigNoPropertyAttributesException le)
                            {
                                string msgtext = string.Format("{0}.{1}: {2}", sign.NameExpression.ToString(), variable.OrgName, le.Message);
                                generator.AddMessage(msgtext, sign, le.Variable, Severity.Warning);
                                continue;
                            }
                            SymbolTypeNode lastCreatedTypeNode = null;
                            int elementSize;
                            // An empty key, or a type that is already registered, is not walked
                            // again; its element size comes straight from the compiler.
                            if (typeKey != string.Empty && !dictTypes.ContainsKey(typeKey))
                            {
                                // The member node keeps the variable, so its key and descriptor
                                // type can reflect bit addresses and properties. The recursion
                                // passes true for bVarStaticAllowed.
                                lastCreatedTypeNode = new SymbolTypeNode(_libVersion, scope, _bSupportOPCUA) { Type = variable.CompiledType, Variable = variable, POUClass = sign.POUType };
                                lastCreatedTypeNode.AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, typesGlobalProperties, true, ref maxGlobalElementSizeUsed);
                                // The node's size is read right after its own recursion, so nested
                                // padding counts toward the alignment unit.
                                elementSize = lastCreatedTypeNode._size;
                                if (!dictTypes.ContainsKey(typeKey))
                                {
                                    dictTypes.Add(typeKey, lastCreatedTypeNode);
                                    types.Add(lastCreatedTypeNode);
                                }
                                else
                                {
                                    // Clearing the local keeps the attribute rollback below from
                                    // removing a node that this call did not register.
                                    lastCreatedTypeNode = null;
                                }
                                // From the reference threshold on, a reference member also needs a
                                // node for its target type.
                                if (_libVersion >= Constants.s_version35350 && variable.Type.Class == TypeClass.Reference)
                                {//Add Class for Reference Base Type
                                    typeKey = GetVariableName(variable.CompiledType.BaseType, variable, scope);
                                    // A property member gets a fresh target node even when the key
                                    // already exists. That duplicate goes to typesGlobalProperties
                                    // instead of the shared dictionary, or is dropped when no list
                                    // was given.
                                    if (!dictTypes.ContainsKey(typeKey) || variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                                    {
                                        lastCreatedTypeNode = new SymbolTypeNode(_libVersion, scope, _bSupportOPCUA) { Type = variable.CompiledType.BaseType, Variable = variable, POUClass = sign.POUType };
                                        lastCreatedTypeNode.AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, typesGlobalProperties, true, ref maxGlobalElementSizeUsed);
                                        if (!dictTypes.ContainsKey(typeKey))
                                        {
                                            dictTypes.Add(typeKey, lastCreatedTypeNode);
                                            types.Add(lastCreatedTypeNode);
                                        }
                                        else if (typesGlobalProperties != null)
                                        {
                                            typesGlobalProperties.Add(lastCreatedTypeNode);
                                        }
                                        // When the target is larger than the reference slot, the
                                        // structure grows by the difference, plus a remainder when
                                        // the member offset is not aligned to the reference size.
                                        // With a target of 8 and a reference of 4: offset 8 gives
                                        // modulo 0 and adds 4; offset 6 gives modulo 2 and adds 4
                                        // + 0 = 4; offset 7 gives modulo 3 and adds 4 + 1 = 5.
                                        int referenceBaseTypeSize = variable.CompiledType.BaseType.Size(scope);
                                        int referenceTypeSize = variable.CompiledType.Size(scope);
                                        int referenceModulo = variable.DataLocation.Offset % referenceTypeSize;
                                        if (referenceBaseTypeSize > referenceTypeSize)
                                        {
                                            int multiplySize = referenceBaseTypeSize - referenceTypeSize;
                                            if (referenceModulo > 0)
                                            {
                                                _size += multiplySize + multiplySize % referenceModulo;
                                            }
                                            else
                                            {
                                                _size += multiplySize;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                elementSize = variable.CompiledType.Size(scope);
                            }
                            // Only sizes of at most 8 count, so nested structures and long strings
                            // do not raise the alignment unit. Members of 2, 4 and 80 bytes give a
                            // unit of 4.
                            if (elementSize <= 8 && elementSize > maxGlobalElementSizeUsed)
                                maxGlobalElementSizeUsed = elementSize;
                            if (maxGlobalElementSizeUsed > maxGlobalElementSize)
                                maxGlobalElementSize = maxGlobalElementSizeUsed;

                            // Members flagged as attributes are published as top-level path
                            // entries under the structure's signature name.
                            if (variable.HasFlag(VarFlag.Attribute))
                            {
                                if (!bVarStaticAllowed)
                                {
                                    if (lastCreatedTypeNode != null)
                                    {
                                        // Where attribute members are not allowed, the node just
                                        // registered for this member is removed from both
                                        // collections, and a plain Exception is thrown to the
                                        // caller.
                                        dictTypes.Remove(typeKey);
                                        types.Remove(lastCreatedTypeNode);
                                    }
                                    throw new Exception();
                                }
                                SymbolPathEntry topLevelPathEntry;
                                // An existing top-level entry is reused only if it is a
                                // SignaturePathEntry. Any other entry under that name is replaced
                                // by a new signature entry with a case-insensitive content
                                // dictionary.
                                if (!toplevelVars2Entry.TryGetValue(sign.OrgName, out topLevelPathEntry) || !(topLevelPathEntry is SignaturePathEntry))
                                {
                                    var signaturePathEntry = new SignaturePathEntry(_libVersion, _bSupportOPCUA)
                                    {
                                        Name = sign.OrgName,
                                        Content = new LDictionary<string, SymbolPathEntry>(StringComparer.OrdinalIgnoreCase)
                                    };
                                    toplevelVars2Entry[signaturePathEntry.Name] = signaturePathEntry;
                                    // The variable is always added beneath the new signature
                                    // entry, never beneath an older entry of another kind.
                                    topLevelPathEntry = signaturePathEntry;
                                }
                                // The variable entry is stored in the signature entry's content by
                                // its original name, so a later member with the same name replaces
                                // it. The cast relies on the content being the string-keyed
                                // dictionary created above.
                                var variablePathEntry = new VariablePathEntry(_libVersion, _bSupportOPCUA)
                                {
                                    Name = variable.OrgName,
                                    Content = variable,
                                    ModifiedNamespace = string.Concat(FatherName, ".", _variable),
                                    Access = keyMode,
                                    Father = topLevelPathEntry
                                };
                                ((LDictionary<string, SymbolPathEntry>)topLevelPathEntry.Content)[variablePathEntry.Name] = variablePathEntry;
                            }
                        }
                    }
                    // If growth has left _size with a different remainder than the compiled size,
                    // modulo the largest member size, the difference of the remainders is added.
                    // Example: compiled size 12, _size 13, unit 4. The remainders are 1 and 0, so
                    // _size becomes 14.
                    if (maxGlobalElementSizeUsed > 0 && (_size % maxGlobalElementSizeUsed != _type.Size(scope) % maxGlobalElementSizeUsed))
                    {
                        _size += Math.Abs(_size % maxGlobalElementSizeUsed - _type.Size(scope) % maxGlobalElementSizeUsed);
                    }
                    break;
                default:
                    // Scalars and all other classes take the compiled size and raise the shared
                    // maximum when that size is 8 or less.
                    _size = _type.Size(scope);
                    if (_size <= 8 && _size > maxGlobalElementSize)
                        maxGlobalElementSize = _size;
                    break;
            }
        }

        /// <summary>
        /// Decides whether this node needs a size larger than Size and computes it. Packing, bit
        /// members, relative offsets, or such features in nested types trigger it. AddTypeNodes
        /// must already have filled Size and dictTypes. Nested nodes are computed on demand, and
        /// the flag set first prevents repeated work.
        /// </summary>
        internal void CalculateBitFieldNodeSize(LegacyLanguageModelGenerator generator, ICompileContext comcon, SymbolConfigSignatureTable signsTable, LDictionary<string, SymbolTypeNode> dictTypes)
        {
            _bitFieldSizeCalculated = true;
            // A typeless node is marked as calculated but never needs an enlarged size.
            if (_type == null)
                return;

            switch (_type.Class)
            {
                // An array needs the enlarged size only when its element node does. It then uses
                // the element's enlarged size times the element count, never less than _size.
                // Example: ARRAY[1..3, 0..1] has 3 * 2 = 6 elements, and an element size of 5
                // gives 30.
                case TypeClass.Array:
                    {
                        IArrayType arrayTypeSize = (IArrayType)_type;
                        ICompiledType arrayBaseType = (ICompiledType)arrayTypeSize.Base;
                        string arrayKey = GetVariableName(arrayBaseType, _variable, _scope);
                        int elementSize = arrayBaseType.Size(_scope);

                        bool bitFieldNeeded = false;

                        SymbolTypeNode typeNode;
                        if (dictTypes.TryGetValue(arrayKey, out typeNode) && typeNode != null)
                        {
                            if (!typeNode.BitFieldSizeCalculated)
                                typeNode.CalculateBitFieldNodeSize(generator, comcon, signsTable, dictTypes);
                            if (typeNode.BitFieldSizeNeeded)
                            {
                                bitFieldNeeded = true;
                                elementSize = typeNode.BitFieldSize;
                            }
                        }

                        if (bitFieldNeeded)
                        {
                            IArrayDimension[] dimensions = arrayTypeSize.Dimensions;
                            int arrayElements = 1;
                            foreach (IArrayDimension dim in dimensions)
                            {
                                bool noConst;
                                // The bounds are evaluated in the node's scope. noConst is filled
                                // by the lower-bound call and handed on to the upper-bound call.
                                int iLowerBound = dim.LowerBorderInt(out noConst, _scope);
                                int iUpperBound = dim.UpperBorderInt(ref noConst, _scope);

                                arrayElements *= (iUpperBound) - (iLowerBound) + 1;
                            }
                            _bitFieldSizeNeeded = true;
                            _bitFieldSize = Math.Max(_size, elementSize * arrayElements);
                        }
                        break;
                    }
                case TypeClass.UDT:
                    {
                        int signIdOfUdtType = ((IUserdefType)_type).SignatureId;
                        ISignature2 sign = (ISignature2)_scope[signIdOfUdtType];
                        var signVars = new LList<IVariable3>();
                        // Interface-typed structures are skipped and keep the plain size.
                        if (!sign.GetFlag(SignatureFlag.FB_Interface))
                        {
                            // A pack_mode attribute on the structure is enough to require the
                            // enlarged size, even when no member does.
                            if (sign.HasAttribute("pack_mode"))
                                _bitFieldSizeNeeded = true;
                            int elementSize = 0;
                            int varOffset = 0;
                            int varSizeGroup = 0;
                            SymbolConfigObject.GetAllVariablesLegacy(signVars, sign, _scope);
                            foreach (IVariable3 variable in signVars)
                            {
                                SymbolAccess keyMode;
                                if (generator.IsDataTypeVariableWithSymbolicAccess(comcon, sign, variable, signsTable, out keyMode))
                                {
                                    signsTable.CheckModifiedSignature(sign, variable);
                                    // A relative_offset attribute or a Bit-typed member also
                                    // forces the enlarged size, because either can place data
                                    // outside the compiled layout.
                                    if (variable.HasAttribute("relative_offset"))
                                        _bitFieldSizeNeeded = true;
                                    if (variable.CompiledType.Class == TypeClass.Bit)
                                        _bitFieldSizeNeeded = true;

                                    string typeKey;
                                    // Any failure while building a member key skips that member
                                    // entirely: neither its size nor its offset counts.
                                    try
                                    {
                                        typeKey = GetVariableName(variable.CompiledType, variable, _scope);
                                    }
                                    catch (Exception)
                                    {
                                        continue;
                                    }

                                    SymbolTypeNode typeNode;
                                    // Each member adds its nested enlarged size when its node
                                    // needs one, otherwise its node size, or the compiler's size
                                    // when no node is registered.
                                    if (dictTypes.TryGetValue(typeKey, out typeNode))
                                    {
                                        if (!typeNode.BitFieldSizeCalculated)
                                            typeNode.CalculateBitFieldNodeSize(generator, comcon, signsTable, dictTypes);
                                        if (typeNode.BitFieldSizeNeeded)
                                        {
                                            _bitFieldSizeNeeded = true;
                                            varSizeGroup += typeNode.BitFieldSize;
                                        }
                                        else
                                            varSizeGroup += typeNode.Size;
                                    }
                                    else
                                    {
                                        varSizeGroup += variable.CompiledType.Size(_scope);
                                    }
                                    if (variable.DataLocation != null)
                                    {
                                        // Offsets are kept increasing. A member that starts inside
                                        // the previous member's span, measured with the previous
                                        // elementSize, is moved to the end of that span. Example:
                                        // a 4-byte member at 0, then a 2-byte member at 2, gives a
                                        // traced offset of 4 and an end of 6.
                                        int nextOffset = variable.DataLocation.Offset < varOffset + elementSize ? varOffset + elementSize : variable.DataLocation.Offset;
                                        // References are measured by their target's size here,
                                        // matching the growth applied to _size in AddTypeNodes.
                                        if (typeNode != null && typeNode.BitFieldSizeNeeded)
                                            elementSize = typeNode.BitFieldSize;
                                        else if (variable.CompiledType.Class == TypeClass.Reference)
                                            elementSize = variable.CompiledType.BaseType.Size(_scope);
                                        else
                                            elementSize = variable.CompiledType.Size(_scope);
                                        varOffset = nextOffset;
                                    }
                                }
                            }
                            // The result is the larger of the summed member sizes and the traced
                            // end of the last member.
                            varSizeGroup = Math.Max(varSizeGroup, varOffset + elementSize);
                            // Size bounds the result from below, so the enlarged size never
                            // shrinks the descriptor.
                            if (_bitFieldSizeNeeded)
                                _bitFieldSize = Math.Max(varSizeGroup, Size);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Writes the IEC declarations for this node into sb. First comes the descriptor variable
        /// itself, when bAppendType is set and a name exists. Then come the helper arrays its init
        /// code fills: components and component pointers for structures, property info for property
        /// members, enum values, or a single property info variable for a property member. The
        /// attribute callback runs before each declaration.
        /// </summary>
        internal void AddDeclarations(LegacyLanguageModelGenerator generator, ICompileContext comcon, StringBuilder sb, IScope scope, SymbolConfigSignatureTable datatypeSignsTable, bool bAppendType, Action<StringBuilder> addLatencyOptimizationAttributes)
        {
            if (bAppendType && VariableName != "")
            {
                addLatencyOptimizationAttributes(sb);
                sb.AppendFormat("\t{0} : {1};\n", VariableName, VariableType);
            }

            // Only the first matching branch applies, so a structure never also gets a property
            // info variable of its own.
            if (_type != null && _type.Class == TypeClass.UDT)
            {
                int signIdOfUdtType = ((IUserdefType)_type).SignatureId;
                ISignature2 sign = (ISignature2)scope[signIdOfUdtType];
                var signVars = new LList<IVariable3>();
                SymbolConfigObject.GetAllVariablesLegacy(signVars, sign, scope);

                // Counts the members that get a component slot. With 3 such members, the arrays
                // are declared ARRAY[0..2].
                int accessCount = 0;
                int propertyCount = 0;
                foreach (IVariable3 variable in signVars)
                {
                    SymbolAccess keyMode;
                    if (generator.IsDataTypeVariableWithSymbolicAccess(comcon, sign, variable, datatypeSignsTable, out keyMode) && !SymbolConfigObject.HasInvalidMonitoringProperty(variable))
                    {
                        if (SymbolConfigObject.IsValidCallProperty(variable))
                            propertyCount++;
                        accessCount++;
                    }
                }
                if (accessCount > 0)
                {
                    addLatencyOptimizationAttributes(sb);
                    // The leaf node element type depends on the library version and OPC UA
                    // support: the unsorted form below the oldest threshold, the second sorted
                    // form with OPC UA from the later threshold, and the sorted form otherwise.
                    if (_libVersion < Constants.s_version3220)
                    {
                        sb.AppendFormat("\t{0}{1}Components : ARRAY[0..{2}] OF {3};\n", VariableName, NAME_SEPARATOR, accessCount - 1, "IecVarAccessLeafTreeNode");
                    }
                    else if (_bSupportOPCUA && _libVersion >= Constants.s_version3550)
                    {
                        sb.AppendFormat("\t{0}{1}Components : ARRAY[0..{2}] OF {3};\n", VariableName, NAME_SEPARATOR, accessCount - 1, "IecVarAccessSortedLeafTreeNode2");
                    }
                    else
                    {
                        sb.AppendFormat("\t{0}{1}Components : ARRAY[0..{2}] OF {3};\n", VariableName, NAME_SEPARATOR, accessCount - 1, "IecVarAccessSortedLeafTreeNode");
                    }
                    addLatencyOptimizationAttributes(sb);
                    // The pointer array has one entry per component. AddInitcode points each entry
                    // at the matching component.
                    sb.AppendFormat("\t{0}{1}ComponentsPtr : ARRAY[0..{2}] OF POINTER TO {3};\n", VariableName, NAME_SEPARATOR, accessCount - 1, "IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode");
                    // A property info array is declared only when at least one member is a
                    // callable property. AddInitcode indexes it by property order, from 0.
                    if (_libVersion >= Constants.s_version33010 && propertyCount > 0)
                    {
                        addLatencyOptimizationAttributes(sb);
                        sb.AppendFormat("\t{0}{1}PropertyInfo : ARRAY[0..{2}] OF {3};\n", VariableName, NAME_SEPARATOR, propertyCount - 1, "IecVarAccessLibrary.SymbolicVarsBase.PropertyInfo");
                    }
                }

            }
            else if (_type != null &&
                _type.Class == TypeClass.Enum &&
                SupportOPCUA && _libVersion >= Constants.s_version3550)
            {
                int signIdOfEnumType = ((IEnumType2)_type).SignatureId;
                ISignature2 sign = (ISignature2)scope[signIdOfEnumType];
                var signVars = new LList<IVariable3>();
                SymbolConfigObject.GetAllVariablesLegacy(signVars, sign, scope);
                // Enum values are declared only for enums that have members; AddInitcode fills the
                // same array by member position.
                if (signVars.Count > 0)
                {
                    addLatencyOptimizationAttributes(sb);
                    sb.AppendFormat("\t{0}{1}Values : ARRAY[0..{2}] OF {3};\n", VariableName, NAME_SEPARATOR, signVars.Count - 1, "IecVarAccessLibrary.SymbolicVarsBase.IecVarAccess_Interfaces.EnumValues");
                }

            }
            else if (_variable != null && _libVersion >= Constants.s_version33010 && SymbolConfigObject.IsValidCallProperty(_variable))
            {
                addLatencyOptimizationAttributes(sb);
                // The name joins this node's name, the owning structure's name and the member
                // name, and is then uppercased. An unset FatherName contributes empty text.
                string propertyDecl = string.Format("{0}{1}{2}{3}{4}{5}PROPERTYINFO : {6};\n", VariableName, NAME_SEPARATOR, FatherName, NAME_SEPARATOR, _variable.Name, NAME_SEPARATOR, "IecVarAccessLibrary.SymbolicVarsBase.PropertyInfo");
                sb.AppendFormat("\t{0}", propertyDecl.ToUpper(CultureInfo.InvariantCulture));
            }
        }

        


        #endregion Internal Methods

        /// <summary>
        /// Name of the structure that owns this node's variable. The caller sets it, and only this
        /// class reads it, for property info names and for the namespace of attribute path entries.
        /// </summary>
        internal string FatherName
        {
            private get;
            set;
        }
        #region Generate InitFuncCode

        /// <summary>
        /// Emits the statements that fill this node's descriptor under __Symbols and records _size,
        /// _nativesize and _swapsize as it goes. It reads the sizes left by AddTypeNodes and, for
        /// arrays on the newer compiler, the element's enlarged size left by
        /// CalculateBitFieldNodeSize, so both must run first.
        /// </summary>
        internal void AddInitcode(LegacyLanguageModelGenerator generator, ICompileContext comcon, StringBuilder sb, IScope scope, SymbolConfigSignatureTable datatypeSignsTable, LDictionary<string, SymbolTypeNode> dictTypes)
        {
            string qTypeName = QualifiedVariableName;
            if (_type == null)
            {
                // A typeless node with a direct address is a single bit of size 1. One without an
                // address is an interface reference slot of 4 bytes.
                sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                if (DirectVariable != null)
                {
                    sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, 1);
                    sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, 0);
                    // The bit offset field is written only in the version ranges that also use the
                    // bit descriptor type: from s_version33010 on, or from s_version32230 up to
                    // but not including s_version3300.
                    if (_libVersion >= Constants.s_version33010 ||
                        (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
                    {
                        sb.AppendFormat("\t{0}._byBitOffset := {1};\n", qTypeName, BitOffset);
                    }
                    _size = 1;
                    _nativesize = 1;
                    _swapsize = 0;
                }
                else
                {
                    if (_libVersion >= Constants.s_version33120)
                    {
                        // From this version on, the TYPE_NONE assignment follows and replaces the
                        // type class written first, the reference or pointer override.
                        sb.AppendFormat("\t{0}._typeClass := IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_NONE;\n", qTypeName); 
                    }
                    sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, 4);
                    sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, 4);
                    _size = 4;
                    _nativesize = 4;
                    _swapsize = 4;
                }
                return;
            }
            switch (_type.Class)
            {
                case TypeClass.Array:

                    // On the newer compiler, the array's size is computed here as the element
                    // count times the element node's BitFieldSize, so packed elements enlarge it;
                    // the native size stays the compiled size. ARRAY[0..9] of an element with
                    // BitFieldSize 6 gives _dwSize 60.
                    if (CompilerVersions.GE_V35_5_50)
                    {
                        IArrayType arrayType = (IArrayType)_type;
                        string arrayKey = GetVariableName(arrayType.Base as ICompiledType, _variable, scope);
                        // The indexer throws if AddTypeNodes did not register the element node
                        // under this key.
                        SymbolTypeNode typeNode = dictTypes[arrayKey];
                        _nativesize = _type.Size(scope);
                        var arrayDimensions = (arrayType).Dimensions;
                        // The element descriptor is referenced by its key, so the element node
                        // must also have been declared.
                        sb.AppendFormat("\t{0}._IBaseTypeDesc := {1}.{2};\n", qTypeName, "__Symbols", arrayKey);
                        sb.AppendFormat("\t{0}._dwNativeSize := {1};\n", qTypeName, _nativesize);
                        sb.AppendFormat("\t{0}._iDimensions := {1};\n", qTypeName, arrayDimensions.Length);
                        int arrayElements = 1;
                        for (int dimIndex = 0; dimIndex < arrayDimensions.Length; dimIndex++)
                        {
                            bool noConst;
                            int iLowerBound = arrayDimensions[dimIndex].LowerBorderInt(out noConst, scope);
                            int iUpperBound = arrayDimensions[dimIndex].UpperBorderInt(ref noConst, scope);
                            sb.AppendFormat("\t{0}._Dimension[{1}].MinRange := {2};\n", qTypeName, dimIndex, iLowerBound);
                            sb.AppendFormat("\t{0}._Dimension[{1}].MaxRange := {2};\n", qTypeName, dimIndex, iUpperBound);

                            arrayElements *= (iUpperBound - iLowerBound + 1);
                        }
                        int elementSize = typeNode.BitFieldSize;
                        _size = elementSize * arrayElements;
                        sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, _size);
                        _swapsize = DetermineSwapSize();
                    }
                    else
                    {
                        // Older compilers let the runtime compute the size as the element
                        // descriptor's GetSize times the element count. The stored and native
                        // sizes keep the value from AddTypeNodes.
                        IArrayType arrayType = (IArrayType)_type;
                        var arrayDimensions = (arrayType).Dimensions;
                        sb.AppendFormat("\t{0}._IBaseTypeDesc := {1}.{2};\n", qTypeName, "__Symbols", GetVariableName(arrayType.Base as ICompiledType, _variable, _scope));
                        sb.AppendFormat("\t{0}._dwNativeSize := {1};\n", qTypeName, DetermineSize());
                        sb.AppendFormat("\t{0}._iDimensions := {1};\n", qTypeName, arrayDimensions.Length);
                        int arrayElements = 1;
                        for (int dimIndex = 0; dimIndex < arrayDimensions.Length; dimIndex++)
                        {
                            bool noConst;
                            int iLowerBound = arrayDimensions[dimIndex].LowerBorderInt(out noConst, scope);
                            int iUpperBound = arrayDimensions[dimIndex].UpperBorderInt(ref noConst, scope);
                            sb.AppendFormat("\t{0}._Dimension[{1}].MinRange := {2};\n", qTypeName, dimIndex, iLowerBound);
                            sb.AppendFormat("\t{0}._Dimension[{1}].MaxRange := {2};\n", qTypeName, dimIndex, iUpperBound);

                            arrayElements *= (iUpperBound - iLowerBound + 1);
                        }
                        sb.AppendFormat("\t{0}._dwSize := {0}._IBaseTypeDesc.GetSize()*{1};\n", qTypeName, arrayElements);
                        _size = DetermineSize();
                        _nativesize = DetermineSize();
                        _swapsize = DetermineSwapSize();
                    }
                    break;
                case TypeClass.UDT:                    
                    // Each accepted member gets one slot in the component and pointer arrays at
                    // componentCountAccess. Hidden, shared and NoOut members, and members with
                    // invalid monitoring properties, get none.
                    int signIdOfUdtType = ((IUserdefType)_type).SignatureId;
                    ISignature2 sign = (ISignature2)scope[signIdOfUdtType];
                    var signVars = new LList<IVariable3>();
                    SymbolConfigObject.GetAllVariablesLegacy(signVars, sign, scope);
                    int componentCount = 0;
                    int componentCountAccess = 0;
                    int propertyInfoCount = 0;
                    string componentsName = qTypeName + NAME_SEPARATOR + "Components";
                    // Differs from the declared ComponentsPtr name only in letter case, which IEC
                    // identifiers ignore.
                    string componentsNamePtr = componentsName + "ptr";
                    // Filled lazily by the first property member and reused for every later one in
                    // this structure.
                    IVariable[] instanceVariables = null;
                    ISignature[] instanceSignatures = null;

                    foreach (IVariable3 variable in signVars)
                    {
                        SymbolAccess keyMode;
                        if (generator.IsDataTypeVariableWithSymbolicAccess(comcon, sign, variable, datatypeSignsTable, out keyMode) && !variable.GetFlag(VarFlag.Hidden) && !variable.GetFlag(VarFlag.Shared) && !variable.GetFlag(VarFlag.NoOut))
                        {
                            try
                            {
                                if (SymbolConfigObject.HasInvalidMonitoringProperty(variable))
                                {
                                    continue;
                                }
                                else if (variable.GetFlag(VarFlag.Attribute))
                                {
                                    if (_libVersion >= Constants.s_version3420)
                                    {
                                        sb.AppendFormat("\t{0}[{1}]._pAddress := ADR({2}ITF[{3}]);\n", componentsName, componentCountAccess, "__" + _type, componentCount);
                                        sb.AppendFormat("\t{0}[{1}]._accessRights := {2:d};\n", componentsName, componentCountAccess, keyMode);
                                        sb.AppendFormat("\t{0}[{1}] := ADR({2}[{1}]);\n", componentsNamePtr, componentCountAccess, componentsName);
                                        componentCountAccess++;
                                        componentCount++;
                                    }
                                    continue;
                                }
                                else
                                {
                                    // The father link is cleared, and the name points at a literal
                                    // holding the member's original name.
                                    sb.AppendFormat("\t{0}[{1}]._Father := 0;\n", componentsName, componentCountAccess);
                                    sb.AppendFormat("\t{0}[{1}]._pstName := ADR('{2}');\n", componentsName, componentCountAccess, variable.OrgName);
                                    // If building the key or emitting the rest fails after the
                                    // father and name lines were written, the slot index is not
                                    // advanced. The next member then writes over those two
                                    // entries.
                                    try
                                    {
                                        string variableKey = "__Symbols." + GetVariableName(variable.CompiledType, variable, scope);
                                        sb.AppendFormat("\t{0}[{1}]._ITypeDesc := {2};\n", componentsName, componentCountAccess, variableKey);
                                        if (SymbolConfigObject.IsValidCallProperty(variable))
                                        {
                                            if (_libVersion >= Constants.s_version33020)
                                            {
                                                sb.AppendFormat("\t{0}[{1}]._pAddress := ADR({2}[{3}]);\n", componentsName, componentCountAccess, QualifiedVariableName + "_PropertyInfo", propertyInfoCount);

                                                string[] paths = comcon.InstancePaths(sign, ref instanceVariables, ref instanceSignatures);

                                                sb.AppendFormat("\t{{IF defined(variable:{0})}}\n", paths[0] + ".__get" + variable.OrgName) ;
                                                sb.AppendFormat("\t\t{0}[{1}].ppfGet := ADR({2}.__get{3});\n", QualifiedVariableName + "_PropertyInfo", propertyInfoCount, paths[0], variable.OrgName);
                                                sb.AppendLine("\t{END_IF}");

                                                sb.AppendFormat("\t{{IF defined(variable:{0})}}\n", paths[0] + ".__set" + variable.OrgName);
                                                sb.AppendFormat("\t\t{0}[{1}].ppfSet := ADR({2}.__set{3});\n", QualifiedVariableName + "_PropertyInfo", propertyInfoCount, paths[0], variable.OrgName);
                                                sb.AppendLine("\t{END_IF}");
                                                propertyInfoCount++;
                                            }
                                            else
                                            {
                                                string stErrorText = string.Format(Strings.SymbolConfig_Error_PropertyNotSupported, _variable.OrgName + "." + variable.OrgName);
                                                AppendError(sb, stErrorText);
                                            }
                                        }
                                        else
                                        {
                                            // Plain members store their data location offset in
                                            // the address field.
                                            sb.AppendFormat("\t{0}[{1}]._pAddress := {2};\n", componentsName, componentCountAccess, variable.DataLocation.Offset);
                                        }
                                        // Access rights are written as the enum's numeric value,
                                        // through the d format.
                                        sb.AppendFormat("\t{0}[{1}]._accessRights := {2:d};\n", componentsName, componentCountAccess, keyMode);
                                        sb.AppendFormat("\t{0}[{1}] := ADR({2}[{1}]);\n", componentsNamePtr, componentCountAccess, componentsName);
                                        // With OPC UA support, each slot is tagged with the
                                        // member's declaration section, checked in the order
                                        // input, output, in-out, var.
                                        if (_bSupportOPCUA && _libVersion >= Constants.s_version3550)
                                        {
                                            if (variable.GetFlag(VarFlag.Input))
                                            {
                                                sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_INPUT;\n", componentsName, componentCountAccess);
                                            }
                                            else if (variable.GetFlag(VarFlag.Output))
                                            {
                                                sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_OUTPUT;\n", componentsName, componentCountAccess);
                                            }
                                            else if (variable.GetFlag(VarFlag.InOut))
                                            {
                                                sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_IN_OUT;\n", componentsName, componentCountAccess);
                                            }
                                            else if (variable.GetFlag(VarFlag.Var))
                                            {
                                                sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR;\n", componentsName, componentCountAccess);
                                            }
                                            else
                                            {
                                                sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_NONE;\n", componentsName, componentCountAccess);
                                            }
                                        }
                                        // Advanced only after the slot is complete, so the final
                                        // value equals the number of written slots.
                                        componentCountAccess++;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    if (componentCountAccess > 0)
                    {
                        // A structure with accessible members uses the enlarged size when the
                        // compiler supports it and one is needed.
                        int size = Size;
                        if (CompilerVersions.GE_V35_5_0 && BitFieldSizeNeeded)
                            size = BitFieldSize;
                        // The native size is the compiled size on the newest compiler, and Size
                        // otherwise.
                        _nativesize = CompilerVersions.GE_V35_5_50 ? _type.Size(scope) : Size;
                        sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, size);
                        sb.AppendFormat("\t{0}._dwNativeSize := {1};\n", qTypeName, _nativesize);
                        sb.AppendFormat("\t{0}._iComponents := {1};\n", qTypeName, componentCountAccess);
                        sb.AppendFormat("\t{0}._Components := ADR({0}{1}ComponentsPtr);\n", qTypeName, NAME_SEPARATOR);
                        if (_bSupportOPCUA && _libVersion >= Constants.s_version3550)
                        {
                            // A structure from a library gets that library's namespace in front of
                            // its name; a local one uses the plain type text.
                            if (sign.LibraryPath != string.Empty)
                            {
                                string lNamespace = ((ICompileContext8)comcon).GetLibraryNamespace(sign.LibraryPath);
                                sb.AppendFormat("\t{0}._pszName := ADR('{1}');\n", qTypeName, lNamespace + "." + Type);
                            }
                            else
                            {
                                sb.AppendFormat("\t{0}._pszName := ADR('{1}');\n", qTypeName, Type.ToString());
                            }

                            // The type class combines TYPE_USERDEF with a POU kind flag by OR on
                            // the unsigned values. Anything that is not a function, function block
                            // or program counts as a structure.
                            string typeFlags;
                            if (sign.POUType == Operator.Function)
                                typeFlags = "TYPE_POU_FUNCTION";
                            else if (sign.POUType == Operator.FunctionBlock)
                                typeFlags = "TYPE_POU_FUNCTION_BLOCK";
                            else if (sign.POUType == Operator.Program)
                                typeFlags = "TYPE_POU_PROGRAM";
                            else
                                typeFlags = "TYPE_POU_STRUCTURE";
                            if (typeFlags != string.Empty)
                            {
                                sb.AppendFormat("\t{0}._typeClass := UINT_TO_INT(INT_TO_UINT(IecVarAccessLibrary.IBaseLibrary.TYPE_USERDEF) OR INT_TO_UINT(IecVarAccessLibrary.SymbolicVarsBase.{1}));\n", qTypeName, typeFlags);
                            }
                            else
                            {
                                sb.AppendFormat("\t{0}._typeClass := IecVarAccessLibrary.IBaseLibrary.TYPE_USERDEF;\n", qTypeName);
                            }
                        }
                        _swapsize = DetermineSwapSize();
                    }
                    else
                    {
                        // A structure without accessible members is described like a scalar, with
                        // its stored size.
                        sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                        sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                        sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, DetermineSwapSize());
                        _size = DetermineSize();
                        _nativesize = DetermineSize();
                        _swapsize = DetermineSwapSize();
                    }
                    break;
                case TypeClass.String:
                    // Strings report a swap size of 0, and wide strings a swap size of 2, matching
                    // DetermineSwapSize for those classes.
                    sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                    sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                    sb.AppendFormat("\t{0}._dwSwapSize := 0;\n", qTypeName);
                    _size = DetermineSize();
                    _nativesize = DetermineSize();
                    _swapsize = DetermineSwapSize();
                    break;
                case TypeClass.WString:
                    sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                    sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                    sb.AppendFormat("\t{0}._dwSwapSize := 2;\n", qTypeName);
                    _size = DetermineSize();
                    _nativesize = DetermineSize();
                    _swapsize = DetermineSwapSize();
                    break;
                default:
                    sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                    sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                    sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, DetermineSwapSize());
                    _size = DetermineSize();
                    _nativesize = DetermineSize();
                    _swapsize = DetermineSwapSize();
                    break;
                case TypeClass.Bit:
                    // A Bit type always records size 1, whatever its compiled size was.
                    sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                    sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                    sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, DetermineSwapSize());
                    if (_libVersion >= Constants.s_version33010 ||
                        (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
                    {
                        sb.AppendFormat("\t{0}._byBitOffset := {1};\n", qTypeName, BitOffset);
                    }
                    _size = 1;
                    _nativesize = 1;
                    _swapsize = DetermineSwapSize();
                    break;
                case TypeClass.Bool:
                    // A BOOL mapped to a bit-sized direct address is described like a bit, with
                    // size 1 and a bit offset.
                    if (DirectVariable != null && DirectVariable.Size == DirectVariableSize.Bit)
                    {
                        sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                        sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                        sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, DetermineSwapSize());
                        if (_libVersion >= Constants.s_version33010 ||
                            (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
                        {
                            sb.AppendFormat("\t{0}._byBitOffset := {1};\n", qTypeName, BitOffset);
                        }
                        _size = 1;
                        _nativesize = 1;
                        _swapsize = DetermineSwapSize();
                        break;
                    }
                    sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                    sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                    sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, DetermineSwapSize());
                    _size = DetermineSize();
                    _nativesize = DetermineSize();
                    _swapsize = DetermineSwapSize();
                    break;
                case TypeClass.Reference:
                    // References carry a reference type flag from s_version33120 on. From
                    // s_version35350 they also carry the key of their target's descriptor, and
                    // that path leaves the stored sizes as AddTypeNodes set them.
                    sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                    if (_libVersion >= Constants.s_version33120)
                    {
                        sb.AppendFormat("\t{0}._typeFlags := IecVarAccessLibrary.SymbolicVarsBase.TypeFlags.TYPEFLAG_REFERENCE;\n", qTypeName);
                    }
                    if (_libVersion >= Constants.s_version35350)
                    {
                        sb.AppendFormat("\t{0}._IBaseTypeDesc := {1};\n", qTypeName, GetVariableName(_type.BaseType, _variable, scope));
                        sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                        sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, DetermineSwapSize());
                    }
                    else
                    {
                        sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                        sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, DetermineSwapSize());
                        _size = DetermineSize();
                        _nativesize = DetermineSize();
                        _swapsize = DetermineSwapSize();
                    }
                    break;
                case TypeClass.Enum:
                    {
                        // With OPC UA support, each enum member's initial value, where present,
                        // and its name literal go into the values array in declaration order.
                        if (SupportOPCUA && _libVersion >= Constants.s_version3550)
                        {
                            int signIdOfEnumType = ((IEnumType2)_type).SignatureId;
                            ISignature2 enumSign = (ISignature2)scope[signIdOfEnumType];
                            var enumVars = new LList<IVariable3>();
                            SymbolConfigObject.GetAllVariablesLegacy(enumVars, enumSign, scope);
                            string valuesName = qTypeName + NAME_SEPARATOR + "Values";
                            for (int valuesCount = 0; valuesCount < enumVars.Count; valuesCount++)
                            {
                                IVariable variable = enumVars[valuesCount];
                                if (variable.Initial != null)
                                {
                                    sb.AppendFormat("\t{0}[{1}].value := TO_LWORD({2});\n", valuesName, valuesCount, variable.Initial.ToString());
                                }
                                sb.AppendFormat("\t{0}[{1}].pValueName := ADR('{2}');\n", valuesName, valuesCount, variable.OrgName);

                            }
                            // An enum with no members skips the named form and falls through to
                            // the plain scalar description.
                            if (enumVars.Count > 0)
                            {
                                _size = DetermineSize();
                                _nativesize = _size;
                                _swapsize = DetermineSwapSize();
                                sb.AppendFormat("\t{0}._pszName := ADR('{1}');\n", qTypeName, enumSign.OrgName);
                                sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                                sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, _size);
                                sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, _swapsize);

                                // The value count written here matches the values array declared
                                // by AddDeclarations for the same enum.
                                sb.AppendFormat("\t{0}._numOfEnumValues := {1};\n", qTypeName, enumVars.Count);
                                sb.AppendFormat("\t{0}._enumValues := ADR({0}{1}Values);\n", qTypeName, NAME_SEPARATOR);

                                break;
                            }
                        }
                        sb.AppendFormat("\t{0}._typeClass := {1};\n", qTypeName, TypeId);
                        sb.AppendFormat("\t{0}._dwSize := {1};\n", qTypeName, DetermineSize());
                        sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", qTypeName, DetermineSwapSize());
                        _size = DetermineSize();
                        _nativesize = DetermineSize();
                        _swapsize = DetermineSwapSize();
                    }
                    break;
            }
        }
        private static void AppendError(StringBuilder sb, string stErrorText)
        {
            sb.AppendLine(string.Format("{{error '{0}' show_compile}}", stErrorText));
        }
        #endregion
        /// <summary>
        /// Returns the shared static version, which may have been set by a different node.
        /// </summary>
        internal Version LibVersion
        { get { return _libVersion; } }
        internal bool SupportOPCUA
        { get { return _bSupportOPCUA; } }

        /// <summary>
        /// Replaces the shared version for all nodes and for GetVariableName. Unlike the
        /// constructor, it applies no fallback for null.
        /// </summary>
        internal static void SetLibVersion(Version libVersion)
        {
            _libVersion = libVersion;
        }

        #region Display Order Generation


        /// <summary>
        /// Builds the type key and descriptor name: T_ followed by a name in which every character
        /// that is not a letter or digit becomes an underscore. Bit addresses and Bit-typed
        /// variables collapse to a name built from the bit number. Properties and references get
        /// suffixes, arrays use their array type text, and enums use their declared spelling.
        /// </summary>
        internal static string GetVariableName(ICompiledType type, IVariable variable, IScope scope)
        {
            IDirectVariable upVarAddress = null;
            if (variable != null)
                upVarAddress = variable.Address;
            StringBuilder sb = new StringBuilder();
            sb.Append("T_");

            string sName;
            // Trace for an address that prints as %IX1.3: it becomes BIT%IX1.3, the text between %
            // and the last dot is removed, and X is inserted, giving BIT%X.3, which ends as
            // T_BIT_X_3. The same bit number in another byte gives the same key.
            if (upVarAddress != null && upVarAddress.Size == DirectVariableSize.Bit &&
                (_libVersion >= Constants.s_version33010 ||
                 (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300)))
            {
                sName = "BIT" + upVarAddress;
                int iStartRemove = sName.IndexOf("%", StringComparison.Ordinal) + 1;
                int iEndRemove = sName.LastIndexOf(".", StringComparison.Ordinal);
                sName = sName.Remove(iStartRemove, iEndRemove - iStartRemove);
                sName = sName.Insert(iStartRemove, "X");
            }
            else if (type.Class == TypeClass.Bit && variable != null &&
                     (_libVersion >= Constants.s_version33010 ||
                      (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300)))
            {
                // Bit-typed variables take the same form from their data location's bit number, so
                // they share keys with bit addresses.
                sName = "BIT%X." + variable.DataLocation.BitNr;
            }
            else
            {
                // A valid call property gives the type text plus _PROPERTY. A property of type INT
                // is keyed T_INT_PROPERTY, separate from the plain INT node.
                if (_libVersion >= Constants.s_version33010 && variable != null && SymbolConfigObject.CheckForValidCallProperty(variable))
                {
                    sName = type + "_PROPERTY";
                }
                else if (_libVersion >= Constants.s_version35350 && type.Class == TypeClass.Reference)
                {
                    sName = type + "_REF";
                }
                else if (type.Class == TypeClass.Array)
                {
                    sName = SymbolConfigObject.GetArrayType(type, scope);
                }
                else if (_libVersion >= Constants.s_version3550 && type.Class == TypeClass.Enum)
                {
                    // Enums use the OrgName of the signature whose Name matches the type text. A
                    // failed lookup keeps the type text.
                    sName = type.ToString();
                    try
                    {
                        ISignature[] signs = scope.FindSignature(sName);
                        if (signs != null)
                        {
                            foreach (ISignature sign in signs)
                            {
                                if (sName == sign.Name)
                                {
                                    sName = sign.OrgName;
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    sName = type.ToString();
                }
            }
            // Every character that is not a letter or digit becomes one underscore, so POINTER TO
            // INT becomes T_POINTER_TO_INT.
            foreach (char c in sName)
            {
                if (char.IsLetterOrDigit(c))
                    sb.Append(c);
                else
                    sb.Append("_");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Chooses the descriptor type declared for this node. Bit forms depend on the same version
        /// ranges as the bit offset field, and structure, reference and enum forms depend on their
        /// own version thresholds.
        /// </summary>
        private string GetVariableType(ICompiledType type)
        {
            if (type == null)
            {
                // A typeless node is a bit descriptor only when it has a direct address in the bit
                // version ranges. Interface reference nodes use the simple descriptor.
                if (_libVersion >= Constants.s_version33010 ||
                    (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
                {
                    if (DirectVariable != null)
                        return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
                }
                return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple";
            }
            switch (type.Class)
            {
                case TypeClass.Array:
                    return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Array";
                case TypeClass.UDT:
                    if (SupportOPCUA && _libVersion >= Constants.s_version3550)
                    {
                        return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2";
                    }
                    return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct";
                case TypeClass.Bit:
                    if (_libVersion >= Constants.s_version33010 ||
                        (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
                    {
                        return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
                    }
                    goto default;
                case TypeClass.Bool:
                    // A BOOL on a bit-sized direct address uses the bit descriptor, matching its
                    // bit-style init code.
                    if (DirectVariable != null && DirectVariable.Size == DirectVariableSize.Bit &&
                        (_libVersion >= Constants.s_version33010 ||
                         (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300)))
                        return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
                    goto default;
                case TypeClass.Reference:
                    if (_libVersion >= Constants.s_version35350)
                        return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Reference";
                    goto default;
                case TypeClass.Enum:
                    if (SupportOPCUA && _libVersion >= Constants.s_version3550)
                        return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Enum";
                    goto default;
                default:
                    // Only classes without a specific descriptor reach this point. A valid call
                    // property member then uses the property descriptor.
                    if (_libVersion >= Constants.s_version33010 && _variable != null && SymbolConfigObject.CheckForValidCallProperty(_variable))
                        return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Property";
                    return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple";
            }
        }
        #endregion
        #region GVL Generation Menu
        /// <summary>
        /// Mirrors AddDeclarations for the GVL entry dictionary. It passes -1 for the descriptor
        /// itself and accessCount - 1 for the components, for example 2 for three accessible
        /// members. It adds no pointer, property info or enum entries.
        /// </summary>
        internal void AddGvlEntries(LegacyLanguageModelGenerator generator, ICompileContext comcon, IScope scope, SymbolConfigSignatureTable datatypeSignsTable, bool bAppendType, GVLEntryDict symbolConfigGvlEntries)
        {
            if (bAppendType && VariableName != "")
            {
                symbolConfigGvlEntries.Add(VariableName, VariableType, -1);
            }

            if (_type != null && _type.Class == TypeClass.UDT)
            {
                int signIdOfUdtType = ((IUserdefType)_type).SignatureId;
                ISignature2 sign = (ISignature2)scope[signIdOfUdtType];
                var signVars = new LList<IVariable3>();
                SymbolConfigObject.GetAllVariablesLegacy(signVars, sign, scope);

                int accessCount = 0;
                foreach (IVariable3 variable in signVars)
                {
                    SymbolAccess keyMode;
                    // Uses the same acceptance test as AddDeclarations, so both count the same
                    // members for the components array.
                    if (generator.IsDataTypeVariableWithSymbolicAccess(comcon, sign, variable, datatypeSignsTable, out keyMode) && !SymbolConfigObject.HasInvalidMonitoringProperty(variable))
                    {
                        accessCount++;
                    }
                }
                if (accessCount > 0)
                {
                    // The element type follows the same version and OPC UA choice as the declared
                    // components array.
                    string type;
                    if (_libVersion < Constants.s_version3220)
                    {
                        type = "IecVarAccessLeafTreeNode";
                    }
                    else if (_bSupportOPCUA && _libVersion >= Constants.s_version3550)
                    {
                        type = "IecVarAccessSortedLeafTreeNode2";
                    }
                    else
                    {
                        type = "IecVarAccessSortedLeafTreeNode";
                    }

                    symbolConfigGvlEntries.Add(string.Format("{0}{1}Components", VariableName, NAME_SEPARATOR), type, accessCount - 1);
                }

            }
        }
        #endregion
    }
}
