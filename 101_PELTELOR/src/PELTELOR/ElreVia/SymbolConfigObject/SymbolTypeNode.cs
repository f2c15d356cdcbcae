/*
 * Builds, for one data type reachable from the symbol configuration, a node that registers nested
 * type nodes, computes plain and pack_mode sizes, and writes IEC declaration and initialization
 * text that describes the type. Calls are expected in this order: AddTypeNodes recursively
 * registers element and member types in the shared dictTypes and types collections and sets _size.
 * CalculateBitFieldNodeSize then walks those registered nodes to derive a packed size.
 * AddDeclarations or AddGvlEntries, and then AddInitcode, write text that reads the stored sizes
 * back. GetVariableName builds the generated T_ identifiers that also serve as dictTypes keys, and
 * most output choices compare one static library version, shared by every node, against fixed
 * thresholds.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Messages;
	using static PELTELOR.ElreVia.Core.SystemInstances;
	
	
	/// <summary>
	/// Type node of the symbol configuration.
	/// </summary>
	public class SymbolTypeNode
	{
		/// <summary>
		/// Joins a variable name to suffixes such as Components, ComponentsPtr, PropertyInfo and
		/// Values, and replaces every character other than a letter or digit in GetVariableName.
		/// The emitted text and the dictionary keys both depend on it, so changing it renames every
		/// generated identifier.
		/// </summary>
		private static readonly string NAME_SEPARATOR = "_";
		
		private static System.Version s_version3220 = new System.Version("3.2.2.0");
		private static System.Version s_version32230 = new System.Version("3.2.2.30");
		private static System.Version s_version3300 = new System.Version("3.3.0.0");
		private static System.Version s_version33010 = new System.Version("3.3.0.10");
		private static System.Version s_version33020 = new System.Version("3.3.0.20");
		private static System.Version s_version33120 = new System.Version("3.3.1.20");
		private static System.Version s_version33140 = new System.Version("3.3.1.40");
		private static System.Version s_version3420 = new System.Version("3.4.2.0");
		private static System.Version s_version35350 = new System.Version("3.5.3.50");
		private static System.Version s_version3550 = new System.Version("3.5.5.0");
		/// <summary>
		/// Static, so the constructor and SetLibVersion overwrite it for all nodes at once, and the
		/// static GetVariableName reads it too; nodes created in one pass therefore all see the
		/// version of the last constructed node.
		/// </summary>
		private static System.Version _libVersion;
		
		/// <summary>
		/// Symboltype of Node
		/// </summary>
		private ICompiledType _type;
		
		/// <summary>
		/// currently used space
		/// </summary>
		private int _size;
		/// <summary>
		/// Set only by AddInitcode, as a by-product of writing the size lines; until AddInitcode
		/// has run on this node, NativeSize and SwapSize read zero.
		/// </summary>
		private int _nativesize;
		private int _swapsize;
		
		/// <summary>
		/// If this node is a member of a pack_mode bitfield, this number indicate 
		/// the offset of the bit in the byte
		/// </summary>
		private int _bitoffset;
		
		/// <summary>
		/// Is set if the variable or data type contains a bit or bit array in a 
		/// bitfield struct. Since 3.3.0.10 the size of the variable become pack_mode 
		/// dependently.
		/// </summary>
		private int _bitFieldSize;
		
		/// <summary>
		/// Indicates, if pack_mode attribute is set or bit-Variables are used, what means
		/// that _size does not correspond the real size of the struct or datatype. In this 
		/// case the BitFieldSize is calculated. Since V3.3.0.10.
		/// </summary>
		private bool _bitFieldSizeNeeded;
		
		/// <summary>
		/// Indicates if the pack_mode calculation on all tree entries
		/// has been done.
		/// </summary>
		private bool _bitFieldSizeCalculated = false;
		
		/// <summary>
		/// optional typeclass component of the IO descriptor of this symboltypenode
		/// This is used when creating references.
		/// </summary>
		private string _stTypeClass;
		
		/// <summary>
		/// optional type component of the structure definition
		/// This is used when creating references.
		/// </summary>
		private string _stIecTypeClass;
		
		/// <summary>
		/// optional Name component of the IO descriptor of this symboltypenode
		/// This is used when creating references.
		/// </summary>
		private string _stVariableName;
		
		/// <summary>
		/// optional Typeid component of the IO descriptor of this symboltypenode
		/// This is used when creating references.
		/// </summary>
		private string _stTypeId;
		
		/// <summary>
		/// Variable for obtaining additional information
		///  like direct variable, initial values ect.
		/// </summary>
		private IVariable2 _variable;
		
		/// <summary>
		/// Name of corresponding structure or array
		/// (necessary, if _variable is not set, e.g. because the type describes a subtype)
		/// </summary>
		private string _fatherName;
		
		/// <summary>
		/// The scope belonging to _type or _father.
		/// </summary>
		private IScope _scope;
		
		/// <summary>
		/// Was created with support of Extended Data Type OPC UA  Structure Sharing
		/// </summary>
		private bool _bSupportOPCUA = false;
		
		/// <summary>
		/// POUClass of variables POU is needed to check if variable is declared with CONSTANT
		/// </summary>
		private Operator _pouClass;
		#region ctor - Constructor
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="libVersion">Version of the ElreViaSys.lib used in SymbolConfig</param>
		/// <param name="bSupportOPCUA">Was created with support of Extended Data Type OPC UA  Structure Sharing</param>
		public SymbolTypeNode(System.Version libVersion, IScope scope, bool bSupportOPCUA)
		{
			// Writing the static field here also changes the version seen by every node that
			// already exists.
			_libVersion = libVersion;
			
			if (_libVersion == null)
			{
				_libVersion = new System.Version("3.2.2.0");
			}
			// Kept for members that receive no scope argument, such as VariableName, the signal
			// reference branch of AddTypeNodes and CalculateBitFieldNodeSize.
			_scope = scope;
			_bSupportOPCUA = bSupportOPCUA;
		}
		#endregion ctor - Constructor
		
		#region Properties
		
		/// <summary>
		/// Property POUClass, POU of instance variable
		/// </summary>
		public Operator POUClass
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
		
		/// <summary>
		/// Read/Write access to _type
		/// </summary>
		public ICompiledType Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}
		
		/// <summary>
		/// Read/write access to  variable of parameter _variable,
		/// which is needed to obtain additional information like
		/// direct variable, initial values, ect.
		/// </summary>
		public IVariable2 Variable
		{
			// Write-only; the variable is read internally by DirectVariable, BitOffset, name
			// building and property checks. Null is accepted, as for the reference nodes built for
			// signal keyword types.
			set
			{
				_variable = value;
			}
		}
		
		/// <summary>
		/// direct variable stored in _variable
		/// Is null if there is no direct variable defined
		/// </summary>
		public IDirectVariable DirectVariable
		{
			get
			{
				if (_variable == null)
				{
					return null;
				}
				// DirectVariable decides the bit descriptor forms in GetVariableType and
				// AddInitcode and the address-derived bit offset in BitOffset.
				return _variable.Address;
			}
		}
		
		/// <summary>
		/// variable name of the existing node
		/// </summary>
		public string VariableName
		{
			get
			{
				// An explicit name, set for synthesized nodes such as signal references, takes
				// priority. Otherwise the name is recomputed on each read from type, variable and
				// stored scope, so it follows later changes to Type.
				if (_stVariableName != null)
					return _stVariableName;
				return GetVariableName(_type, _variable, _scope);
			}
			set
			{
				_stVariableName = value;
			}
		}
		
		/// <summary>
		/// variablename with __Symbols-Prefix
		/// </summary>
		public string QualifiedVariableName
		{
			get
			{
				// Example: a node named T_INT yields __Symbols.T_INT, the prefix under which
				// AddInitcode writes all descriptor assignments.
				return "__Symbols." + VariableName;
			}
		}
		
		/// <summary>
		/// currently used data size
		/// </summary>
		public int Size
		{
			get
			{
				return _size;
			}
		}
		
		/// <summary>
		/// currently used data size for pack_mode bitfields
		/// </summary>
		public int BitFieldSize
		{
			get
			{
				// The bit-field size wins only when it is needed and strictly larger. For example,
				// _size 6 with _bitFieldSize 4 yields 6, while _size 6 with _bitFieldSize 8 yields
				// 8.
				if (_bitFieldSizeNeeded && _bitFieldSize > Size)
				{
					return _bitFieldSize;
				}
				else
				{
					return Size;
				}
				
			}
		}
		
		/// <summary>
		/// Indicate if the calculation of the pack_mode size is needed
		/// </summary>
		public bool BitFieldSizeNeeded
		{
			get
			{
				return _bitFieldSizeNeeded;
			}
		}
		
		/// <summary>
		/// Indicates if the pack_mode calculation on all tree entries
		/// has been done.
		/// </summary>
		public bool BitFieldSizeCalculated
		{
			get
			{
				return _bitFieldSizeCalculated;
			}
		}
		
		/// <summary>
		/// Native size
		/// </summary>
		public int NativeSize
		{
			get
			{
				return _nativesize;
			}
		}
		
		/// <summary>
		/// Swap size
		/// </summary>
		public int SwapSize
		{
			get
			{
				return _swapsize;
			}
		}
		
		/// <summary>
		/// Bitnumber of bitfield struct since _libVersion &lt; 3.3.0.10
		/// </summary>
		public int BitOffset
		{
			get
			{
				// The getter recomputes and stores _bitoffset on every read, so a value given
				// through the setter survives only when the node has neither a direct address nor
				// a Bit type.
				IDirectVariable directVar = DirectVariable;
				// The last address component modulo 8 gives the bit within a byte; a last
				// component of 11 gives 11 % 8 = 3.
				if (directVar != null)
				{
					//below 3.3.0.10 the offset of the address indirectly give the bitposition 
					//in pack mode bitfield.
					_bitoffset = directVar.Components[directVar.Components.Length - 1] % 8;
				}
				
				// A node without a type reads only the direct address.
				if (_type != null && _type.Class == TypeClass.Bit)
				{
					// For Bit-typed nodes the data location's bit number overrides the
					// address-derived value; this branch expects a variable to be set.
					_bitoffset = _variable.DataLocation.BitNr;
				}
				return _bitoffset;
			}
			set
			{
				_bitoffset = value;
			}
		}
		
		
		/// <summary>
		/// variable typeclass of the existing node
		/// </summary>
		public string TypeClassString
		{
			get
			{
				// An explicit string wins; a typeless node reports Bit, and any other node reports
				// its type class member name, for example Userdef.
				if (_stTypeClass != null)
					return _stTypeClass;
				if (_type == null)
					return "Bit";
				return _type.Class.ToString();
			}
			set
			{
				_stTypeClass = value;
			}
		}
		
		/// <summary>
		/// IEC type of the IO-Descriptor of this Symboltypenode if specified
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		public string GetTypeIecString(IScope scope)
		{
			// Resolution order: explicit override, then BIT for typeless nodes, then the array
			// text built by GetArrayType, then the version and OPC UA dependent forms, and finally
			// the type's own text.
			if (_stIecTypeClass != null)
				return _stIecTypeClass;
			if (_type == null)
				return "BIT";
			if (_type.Class == TypeClass.Array)
				return GetArrayType(_type, scope); //bei Array richtigen Typ entsprechend grenzen zurückgeben
			// Enumeration names are mapped back to the signature's OrgName by an exact match on
			// Name, using the scope argument. Any exception or a missing match falls through to
			// the type's own text.
			if (SupportOPCUA && _libVersion >= s_version3550 && _type.Class == TypeClass.Enumeration)
			{
				// get the original name of the enumeration signature
				try
				{
					string tname = _type.ToString();
					ISignature[] signs = scope.FindSignature(tname);
					if (signs != null)
					{
						foreach (ISignature sign in signs)
							if (tname == sign.Name) 
							{ 
								return sign.OrgName; 
							}
					}
				}
				catch
				{
				}
			}
			else if (_libVersion >= s_version35350 && _type.Class == TypeClass.Pointer)
			{
				return "REFERENCE TO " + _type.ToString();
			}
			return _type.ToString();
		}
		
		/// <summary>
		/// Write access to IEC type of the IO-Descriptor of this Symboltypenode if specified
		/// </summary>
		public string TypeIecString
		{
			set
			{
				_stIecTypeClass = value;
			}
		}
		
		/// <summary>
		/// return the variable type of current type for initialize the io-descriptor
		/// </summary>
		public string VariableType
		{
			get
			{
				return GetVariableType(_type);
			}
		}
		
		/// <summary>
		/// Maps a type class to a TypeClass member name of the IEC access library for TypeId.
		/// Numeric, string and time classes share one rule that uppercases the enum member name, so
		/// Udint becomes TYPE_UDINT and Lreal becomes TYPE_LREAL.
		/// </summary>
		private string GetIecTypeClass(TypeClass tc)
		{
			string type;
			switch (tc)
			{
					
				case TypeClass.Bit:
					type = "TYPE_BIT";
					break;
				case TypeClass.Bool:
					type = "TYPE_BOOL";
					break;
					
				case TypeClass.Subrange:
				case TypeClass.Usint:
				case TypeClass.Sint:
				case TypeClass.Uint:
				case TypeClass.Int:
				case TypeClass.Udint:
				case TypeClass.Dint:
				case TypeClass.Lint:
				case TypeClass.Ulint:
				case TypeClass.Real:
				case TypeClass.Time:
				case TypeClass.String:
				case TypeClass.Wstring:
				case TypeClass.Ldt:
				case TypeClass.Lreal:
				case TypeClass.Lwstring:
				case TypeClass.Ltime:
				case TypeClass.BitSequenceType:
					type = "TYPE_" + tc.ToString().ToUpperInvariant();
					break;
					
				// Synonyms and enumerations report the class of the node's own base type; an
				// enumeration over INT yields TYPE_INT.
				case TypeClass.Synonym:
				case TypeClass.Enumeration:
					type = GetIecTypeClass(_type.BaseType.Class);
					break;
					
				case TypeClass.Date:
					type = "TYPE_DATEANDTIME";
					break;
					
				case TypeClass.Tod:
					type = "TYPE_TIMEOFDAY";
					break;
					
				case TypeClass.Userdef:
					type = "TYPE_USERDEF";
					break;
					
				case TypeClass.Pointer:
					if ( _libVersion >= s_version35350 )
						type = "TYPE_REFERENCE";
					else
						type = "TYPE_POINTER";
					break;
					
				// Function block types map to TYPE_POINTER in every version.
				case TypeClass.FB:
					type = "TYPE_POINTER";
					break;
					
				case TypeClass.Array:
					type = "TYPE_ARRAY";
					break;
					
				// Any class not listed throws, so reading TypeId throws for such node types.
				default:
					throw new InvalidOperationException( "Invalid type class" );
			}
			
			return type;
		}
		
		
		/// <summary>
		/// Typeid is needed is there is no variable initialized. On initilized variables the type is determined of _type.
		/// </summary>
		public string TypeId
		{
			get
			{
				// An explicit id is a bare member name such as TYPE_REFERENCE and gets the same
				// qualifier prefix as a computed id.
				if (_stTypeId != null)
					return "IecVarAccessLibrary.IBaseLibrary.TypeClass." + _stTypeId;
				
				string typeId;
				
				if (_type == null)
				{
					// Typeless nodes without an explicit id read as TYPE_BIT, matching the Bit
					// text of TypeClassString.
					typeId = "TYPE_BIT";
				}
				else
				{
					typeId = GetIecTypeClass(_type.Class);
				}
				
				return "IecVarAccessLibrary.IBaseLibrary.TypeClass." + typeId;
			}
			set
			{
				_stTypeId = value;
			}
		}
		#endregion Properties
		
		/// <summary>
		/// Returns the size last stored by AddTypeNodes or AddInitcode; the scope argument is not
		/// used, so the result depends on which of those ran before.
		/// </summary>
		public int DetermineSize( IScope scope )
		{
			return Size;
		}
		
		/// <summary>
		/// Gives the byte-swap unit for the type class: 2 for WSTRING characters, 0 for classes
		/// that are not swapped as a whole, and otherwise the full stored size, so a DINT node with
		/// size 4 yields 4. It reads _type.Class directly, so it expects a typed node.
		/// </summary>
		public int DetermineSwapSize( IScope scope )
		{
			switch ( _type.Class )
			{
					
				case TypeClass.Wstring:
					return 2;
					
				case TypeClass.Bit:
				case TypeClass.Bool:
				case TypeClass.String:
				case TypeClass.Array:
				case TypeClass.Userdef:
					return 0;
					
				default :
					return DetermineSize( scope );
			}
		}
		
		/// <summary>
		/// Collects members base-first: the base signature's members are appended recursively
		/// before the signature's own, so inherited members take the lower indices, and the
		/// component indices written by AddInitcode follow this order. The recursion stops when the
		/// scope returns null for the base signature id.
		/// </summary>
		public void GetAllVariables( LList<IVariable> variables,ISignature sign, IScope scope )
		{
			ISignature baseSign = scope[ sign.BaseSignatureId ];
			if ( baseSign != null ) GetAllVariables( variables, baseSign, scope);
			
			IVariable[] v = sign.All;
			foreach ( IVariable child in v )
				variables.Add( child );
			
		}
		
		/// <summary>
		/// Appends all nodes to the information which is needed 
		/// for every central element that appears in a GVL
		/// </summary>
		public void AddTypeNodes( ICompileContext comcon, IScope scope,
                                 SymbolConfigSignatureTable signsTable,
                                 LList<ISymbolConfigSignature> selectionTypeSignatures,
						LDictionary<string, SymbolTypeNode> dictTypes,
                                 LList<SymbolTypeNode> types,
                                 LDictionary< string, SymbolPathEntry > toplevelVars2Entry,
                                 bool bVarStaticAllowed,
                                 ref bool bObjectModified )
		{
			// Overload without a list for global properties; it forwards null, so referenced-type
			// nodes whose name is already registered are not recorded anywhere.
			AddTypeNodes( comcon, scope,
                        signsTable,
                        selectionTypeSignatures,
                        dictTypes,
                        types,
                        toplevelVars2Entry,
                        null,
                        bVarStaticAllowed,
                        ref bObjectModified );
		}
		
		/// <summary>
		/// Appends all nodes to the information which is needed 
		/// for every central element that appears in a GVL
		/// </summary>
		public void AddTypeNodes( ICompileContext comcon, IScope scope,
                                 SymbolConfigSignatureTable signsTable,
                                 LList<ISymbolConfigSignature> selectionTypeSignatures,
						LDictionary<string, SymbolTypeNode> dictTypes,
                                 LList<SymbolTypeNode> types,
                                 LDictionary< string, SymbolPathEntry > toplevelVars2Entry,
                                 LList<SymbolTypeNode> typesGlobalProperties,
                                 bool bVarStaticAllowed,
                                 ref bool bObjectModified )
		{
			// The maximum element size found is discarded by this overload; callers that need it
			// use the overload with the ref parameter.
			int maxGlobalElementSize = 0;
			AddTypeNodes( comcon, scope, 
                        signsTable,
                        selectionTypeSignatures,
                        dictTypes, 
                        types,
                        toplevelVars2Entry,
                        typesGlobalProperties,
                        bVarStaticAllowed,
                        ref bObjectModified,
                        ref maxGlobalElementSize );
		}
		
		/// <summary>
		/// Appends all nodes to the information which is needed 
		/// for every central element that appears in a GVL.
		/// </summary>
		/// <param name="maxGlobalElementSize">If there are variables with an size &lt;= 32 Bit in a global variable list
		/// the compiler needs to build the size of the __VARINFO_* struct in a way 
		/// that no unneded byte offset could appar.
		/// </param>
		public void AddTypeNodes( ICompileContext comcon, IScope scope,
                                 SymbolConfigSignatureTable signsTable,
                                 LList<ISymbolConfigSignature> selectionTypeSignatures,
						LDictionary<string, SymbolTypeNode> dictTypes,
                                 LList<SymbolTypeNode> types,
                                 LDictionary< string, SymbolPathEntry > toplevelVars2Entry,
                                 LList<SymbolTypeNode> typesGlobalProperties,
                                 bool bVarStaticAllowed,
                                 ref bool bObjectModified,
                                 ref int maxGlobalElementSize )
		{
			// Typeless nodes have nothing to expand and keep their current size.
			if ( _type == null ) return;
			
			string variableName;
			switch ( _type.Class )
			{
				// A pointer node takes the size of the referenced type rather than of the pointer
				// itself and registers no child nodes.
				case TypeClass.Pointer:
					ICompiledType reftype = ((IReferenceType)_type).Base as ICompiledType;
					_size = reftype.Size(scope);
					return;
					
				// The element type is registered once under its generated name, and the element
				// node is expanded before it is added, so its own nested types precede it in
				// types.
				case TypeClass.Array:
					ICompiledType arrbasetype = ((IArrayType)_type).Base as ICompiledType;
					variableName = GetVariableName( arrbasetype, _variable, scope );
					
					if( ! dictTypes.ContainsKey( variableName ) )
					{
						SymbolTypeNode node = new SymbolTypeNode(_libVersion, scope, _bSupportOPCUA);
						node.Type = arrbasetype;
                                    node.AddTypeNodes( comcon, scope,
                                                      signsTable,
                                                      selectionTypeSignatures,
                                                      dictTypes,
                                                      types,
                                                      toplevelVars2Entry,
                                                      typesGlobalProperties,
                                                      bVarStaticAllowed,
                                                      ref bObjectModified,
                                                      ref maxGlobalElementSize );
						
						// Checked again because the recursive expansion writes to the same
						// dictionary and may already have added this name; the first registration
						// wins.
						if( !dictTypes.ContainsKey( variableName ) )
						{
							dictTypes.Add( variableName, node );
							types.Add( node );
						}
					}
					// The array's own size comes from its compiled type, not from the element
					// node.
					_size = _type.Size(scope);
					return;
					
				// Structures and function blocks either become a single reference node, when the
				// signature carries the signal keyword flag, or have each symbolically accessible
				// member expanded recursively while the size is adjusted for reference members and
				// the pack_mode tail gap.
				case TypeClass.Userdef:
					// The signature is looked up by id in the scope argument and cast to
					// ISignature2 for flag, attribute and POU kind queries.
					int signid = ((IUserdefType)_type).SignatureId;
					ISignature2 fbsig = (ISignature2)scope[ signid ];
					LList< IVariable > all = new LList< IVariable >();
					
					// The size is set from the compiled type before members are visited; the
					// reference and tail gap adjustments below only add to it.
					_size = _type.Size(scope);
					if (fbsig.GetFlag(SignatureFlag.FbSignalKeyword))
					{
						// Uses the stored scope and Type to compute the name under which the
						// reference node is stored.
						string refName = GetVariableName(Type, _variable, _scope);

						if ( !dictTypes.ContainsKey(refName))
						{
							// The synthesized node has no type or variable, so its name, type
							// class string, IEC type and type id are set explicitly and read back
							// through the overrides instead of computed values.
							SymbolTypeNode node = new SymbolTypeNode(_libVersion, _scope, _bSupportOPCUA);
							node.Type = null;
							node.Variable = null;
							node.VariableName = refName;
							node.TypeClassString = "Reference";
							node.TypeIecString = Type.ToString();
							node.POUClass = fbsig.POUType;
							if (_libVersion >= s_version33120)
								node.TypeId = "TYPE_REFERENCE";
							else
								node.TypeId = "TYPE_POINTER";

							if (!dictTypes.ContainsKey(refName))
							{
								dictTypes.Add(refName, node);
								types.Add(node);
							}
						}
					}
					else
					{
						// globalMaxTypeSize tracks the largest member size of at most 8 bytes
						// inside this structure; curMaxTypeSize holds the size of the member just
						// handled.
						int globalMaxTypeSize = 0;
						int curMaxTypeSize = 0;
						GetAllVariables( all, fbsig, scope );
						foreach( IVariable2 v in all )
						{
							SymbolAccess access;
							// Only members with symbolic access in the configuration are handled;
							// the check may also set bObjectModified, after which the changed
							// signature is recorded in selectionTypeSignatures.
							if( SymbolConfigObject.IsDataTypeVariableWithSymbolicAccess( comcon, 
                                                                        fbsig, 
                                                                        v, 
                                                                        signsTable, 
                                                                        out access,ref bObjectModified ) )
							{
                                            if (bObjectModified)
                                            {
                                                  SymbolConfigObject.GetChangedSignature(fbsig, v, signsTable, selectionTypeSignatures);
                                            }
								variableName=String.Empty;
								try{
									variableName = GetVariableName( v.CompiledType, v, scope );
								}catch(Exception e){
									
									// A member whose name cannot be built is reported as a message
									// prefixed with signature and member name, such as
									// MyStruct.value: text, and is then skipped so the remaining
									// members are still processed.
									string extendedErrString = string.Format("{0}.{1}: {2}",
                                                                              fbsig.NameExpression.ToString(),
                                                                              v.OrgName.ToString(),
                                                                              e.Message.ToString());
									// Falls back to the general message category when no compiler
									// category is available.
									IMessageCategory compilerCategory =  SymbolConfigObject.CompilerMessageCategory;
									if (compilerCategory  == null)
									{
										compilerCategory = SymbolConfigObject.MessageCategory;
									}
									// The severity rises to Critical only when the exception text
									// equals the localized missing-property-attributes text
									// exactly; any other failure is a Warning.
									Severity severity = Severity.Warning;
									string internalCompilerErrorText = string.Format( Strings.GetString( "SymbolConfig.Error.NoPopertyAttributes" ) );
									if (e.Message == internalCompilerErrorText)
										severity = Severity.Critical;
									
									IMessage message = new SymbolconfigurationMessage( extendedErrString, 
                                                                                           Guid.Empty,
                                                                                           severity );
									
									MessageStorage.AddMessage( compilerCategory, message );
									continue;
								}
								// node stays null when the member's type is already registered,
								// which the static-member removal below checks before removing
								// anything.
								SymbolTypeNode node = null;
								if( (variableName != String.Empty) && !dictTypes.ContainsKey( variableName ) )
								{
                                                // Member nodes are expanded with bVarStaticAllowed
                                                // set to true, and their small element sizes
                                                // accumulate into globalMaxTypeSize rather than into
                                                // the caller's maximum.
                                                node = new SymbolTypeNode(_libVersion, scope, _bSupportOPCUA);
									node.Type = v.CompiledType;
									node.Variable = v;
									node.POUClass = fbsig.POUType;
                                                node.AddTypeNodes( comcon, scope,
                                                                  signsTable,
                                                                  selectionTypeSignatures,
                                                                  dictTypes,
                                                                  types,
                                                                  toplevelVars2Entry,
                                                                  typesGlobalProperties,
                                                                  true,
                                                                  ref bObjectModified,
                                                                  ref globalMaxTypeSize );
                                                // The member node's size after expansion becomes the
                                                // current member size for the 8-byte maximum check.
                                                curMaxTypeSize = node._size;
									// If the recursion registered the name first, node is dropped,
									// so a later static-member failure does not remove the entry
									// the recursion registered.
									if(!dictTypes.ContainsKey( variableName ) )
									{
										dictTypes.Add( variableName, node );
										types.Add( node );
									}
									else
										node=null;
									
                                                if (_libVersion >= s_version35350 && v.Type.Class == TypeClass.Pointer)
									{
                                                    variableName = GetVariableName( v.CompiledType.BaseType, v, scope );
										if(!dictTypes.ContainsKey( variableName ) || v.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) )
										{
                                                        node = new SymbolTypeNode(_libVersion, scope, _bSupportOPCUA);
											node.Type = v.CompiledType.BaseType;
											node.Variable = v;
											node.POUClass = fbsig.POUType;
                                                        node.AddTypeNodes( comcon, scope,
                                                                        signsTable,
                                                                        selectionTypeSignatures,
                                                                        dictTypes,
                                                                        types,
                                                                        toplevelVars2Entry,
                                                                        typesGlobalProperties,
                                                                        true,
                                                                        ref bObjectModified,
                                                                        ref globalMaxTypeSize );
											// When the name is already present, the node is not
											// registered but is kept in typesGlobalProperties if
											// that list was given.
											if(!dictTypes.ContainsKey( variableName ) )
											{
												dictTypes.Add( variableName, node );
												types.Add( node );
											}
                                                        else if (typesGlobalProperties != null)
                                                            typesGlobalProperties.Add(node);

                                                        // The structure grows by the amount the referenced
                                                        // type exceeds the reference, plus a remainder term.
                                                        // Example: base size 11, reference size 4, member
                                                        // offset 6 gives remainder 2 and difference 7, so
                                                        // _size grows by 7 + 7 % 2 = 8; at offset 8 the
                                                        // remainder is 0 and _size grows by 7.
                                                        int varcompiledsize                = v.CompiledType.BaseType.Size( scope );
                                                        int cls                            = v.CompiledType.Size( scope );
                                                        int reminder                       = v.DataLocation.Offset % cls ;
                                                        if (varcompiledsize > cls)
                                                        {
                                                              int difference               = varcompiledsize - cls;
                                                              if (reminder > 0)
                                                                    _size               += difference + (difference % reminder);
                                                              else
                                                                    _size               += difference;
                                                        }
										}
									}
								}
								else
									curMaxTypeSize = v.CompiledType.Size( scope );
								
								// Members of at most 8 bytes raise the structure's maximum, while
								// larger ones, such as a 16-byte nested struct, leave it
								// unchanged. For member types that were already registered, the
								// compiled size is used instead of a node size.
								if( (curMaxTypeSize <= 8) && (curMaxTypeSize > globalMaxTypeSize) )
									globalMaxTypeSize = curMaxTypeSize;
								
								//if current maxtype size is greater and
								//global bitfields exists then max base size be the new global base size
								if( globalMaxTypeSize > maxGlobalElementSize)
									maxGlobalElementSize = globalMaxTypeSize;
								
								//First it must be testet, if VAR definition is allowed at all
								if( v.HasFlag( VarFlag.Static ) )
								{
									// A static member where static VAR is not allowed undoes this
									// member's registration and aborts the whole expansion with a
									// plain exception; member expansions always pass true, so only
									// the flag given by the caller applies here.
									if( !bVarStaticAllowed )
									{
										if( node != null )
										{
											dictTypes.Remove( variableName );
											types.Remove( node );
										}
										throw new Exception();
									}
									SymbolPathEntry entrySignature;
									// Static members are collected under an entry for the
									// signature's original name; an existing entry that is not a
									// SignaturePathEntry is replaced in the dictionary, and the
									// member is attached to the new entry.
									if( !toplevelVars2Entry.TryGetValue( fbsig.OrgName, out entrySignature ) || !( entrySignature is SignaturePathEntry ) )
									{
										SignaturePathEntry signaturePathEntry = new SignaturePathEntry(_libVersion, _bSupportOPCUA);
										signaturePathEntry.Name = fbsig.OrgName;
										signaturePathEntry.Content = new LDictionary< string,SymbolPathEntry >( StringComparer.OrdinalIgnoreCase );
										toplevelVars2Entry[ signaturePathEntry.Name ] = signaturePathEntry;
										
										entrySignature = signaturePathEntry;
									}
									
									// Each static member gets a path entry keyed by its original
									// name in the signature entry's case-insensitive content; a
									// repeated name replaces the earlier entry.
									VariablePathEntry entryVariable = new VariablePathEntry(_libVersion, _bSupportOPCUA);
									entryVariable.Name = v.OrgName;
									entryVariable.Content = v;
									// The namespace text is FatherName, a dot and the string form
									// of _variable; with FatherName null it starts with the dot.
									entryVariable.ModifiedNamespace = FatherName + "." + _variable;
									entryVariable.Access = access;
									entryVariable.Father = entrySignature;
									
									( (LDictionary< string,SymbolPathEntry >)entrySignature.Content )[ entryVariable.Name ] = entryVariable;
								}
							}
						}
						
						// if last element was governed by pack_mode then we must 
						// fill the gap between the last element and the struct border.
						if( globalMaxTypeSize > 0 )
						{
							// Aligns the structure end to the largest small member. Example: _size
							// 10, globalMaxTypeSize 4 and type size 12 give gap 10 % 4 = 2 and
							// typeSize 12 % 4 = 0, so _size grows by |2 - 0| = 2 to 12.
							int gap = _size % globalMaxTypeSize;
							int typeSize = _type.Size( scope ) % globalMaxTypeSize;
							
							if( gap != typeSize )
								_size += Math.Abs( gap - typeSize );
						}
					}
					
					break;
					
				// Simple types take their compiled size; sizes of at most 8 bytes raise the
				// caller's maximum, so a 4-byte DINT raises a maximum of 2 to 4 while a 16-byte
				// type is ignored.
				default:
					_size = _type.Size( scope );
					if( (_size <= 8) && (_size > maxGlobalElementSize) )
						maxGlobalElementSize = _size;
					break;
			}
		}
		
		/// <summary>
		/// AddTypeNodes must be called first the function have to be called next.
		/// </summary>
		public void CalculateBitFieldNodeSize( ICompileContext comcon,
                                                SymbolConfigSignatureTable signsTable,
                                                LList<ISymbolConfigSignature> selectionTypeSignatures,
						LDictionary<string, SymbolTypeNode> dictTypes,
                                                ref bool bObjectModified)
		{
			// Marked as calculated before any work, so a node reached again through dictTypes
			// during its own calculation is not entered a second time, and typeless nodes count as
			// done.
			_bitFieldSizeCalculated = true;
			if ( _type == null ) return;
			switch ( _type.Class )
			{
				// An array needs a bit-field size only if its element node needs one; the element
				// node is calculated first if it has not been.
				case TypeClass.Array:
					IArrayType array = _type as IArrayType;
					ICompiledType arrbasetype = array.Base as ICompiledType;
					// Uses the same key AddTypeNodes used to register the element node, so the
					// lookup finds it only when element type and variable give the same generated
					// name.
					string variableName = GetVariableName( arrbasetype, _variable, _scope );
					int varcompiledsize = arrbasetype.Size( _scope );
					bool success = false;
					
					SymbolTypeNode node;
					if( dictTypes.TryGetValue( variableName, out node ) && node != null )
					{
						if(!node.BitFieldSizeCalculated)
						{
							node.CalculateBitFieldNodeSize(comcon, signsTable, selectionTypeSignatures, dictTypes, ref bObjectModified);
						}
						if( node.BitFieldSizeNeeded )
						{
							success = true;
							varcompiledsize = node.BitFieldSize;
						}
					}
					
					if ( success )
					{
						// The element count is the product over all dimensions of upper minus
						// lower plus one. For ARRAY[1..3, 0..1] with an element bit-field size of
						// 2 this gives 3 * 2 = 6 elements and 12 bytes, and the larger of that and
						// _size is kept.
						IArrayDimension[] dims = array.Dimensions;
						bool err=false;
						int dim = 1;
						for ( int i = 0; i < dims.Length; i++ )
						{
							int lb = dims[ i ].LowerBorderInt( ref err, _scope );
							int ub = dims[ i ].UpperBorderInt( ref err, _scope );
							dim *= ( ub-lb ) + 1;
						}
						
						_bitFieldSizeNeeded = true;
						_bitFieldSize = Math.Max( _size, varcompiledsize * dim );
					}
					
					break;
					
				// A structure needs a bit-field size when it has the pack_mode attribute, a member
				// with relative_offset, a Bit member, or a member node that itself needs one.
				case TypeClass.Userdef:
					int signid = ( (IUserdefType)_type ).SignatureId;
					ISignature2 fbsig = (ISignature2)_scope[ signid ];
					LList< IVariable > all = new LList< IVariable >();
					
					if (fbsig.GetFlag(SignatureFlag.FbSignalKeyword))
					{
						// ignore signal variables and set the default package behavior
						return ;
					}
					//If struct must be wrapped in a bitfield
					if(fbsig.HasAttribute("pack_mode"))
						_bitFieldSizeNeeded=true;
					
					// Two totals are built: structBitFieldSize sums the member sizes, using each
					// member node's bit-field size where needed, while relativeOffsetBegin plus
					// relativeOffsetSize tracks where the last placed member ends by offset.
					int relativeOffsetBegin=0, relativeOffsetSize=0;
					int structBitFieldSize=0;
					GetAllVariables( all, fbsig, _scope );
					
					foreach ( IVariable2 v in all )
					{
						SymbolAccess access;
						if( SymbolConfigObject.IsDataTypeVariableWithSymbolicAccess( comcon, fbsig, v, signsTable, out access, ref bObjectModified ) )
						{
                                       if (bObjectModified)
                                       {
                                             SymbolConfigObject.GetChangedSignature(fbsig, v, signsTable, selectionTypeSignatures);
                                       }
							if(v.HasAttribute("relative_offset"))
								_bitFieldSizeNeeded=true;
							if(v.CompiledType.Class==TypeClass.Bit)
							{
								_bitFieldSizeNeeded=true;
							}
							
							variableName=String.Empty;
							try
							{
								variableName = GetVariableName( v.CompiledType, v, _scope );
							}
							catch(Exception)
							{
								// Members whose name cannot be built are skipped here without a
								// message.
								continue;
							}
							if( dictTypes.TryGetValue( variableName, out node ) )
							{
								if(!node.BitFieldSizeCalculated)
								{
									node.CalculateBitFieldNodeSize(comcon, signsTable, selectionTypeSignatures, dictTypes, ref bObjectModified);
								}
								if(node.BitFieldSizeNeeded)
								{
									_bitFieldSizeNeeded=true;
									structBitFieldSize+=node.BitFieldSize;
								}
								else
									structBitFieldSize+=node.Size;
							}
							else
							{
                                          // Member types without a registered node contribute
                                          // their compiled size.
                                          structBitFieldSize  +=        v.CompiledType.Size(_scope);
							}
							// Offsets are tracked only for members with a data location, and a
							// member that starts before the previous end is placed right after it.
							// Example: previous begin 4 and size 2 end at 6; a member at offset 5
							// begins at 6, while one at offset 8 begins at 8.
							if(v.DataLocation != null)
							{
                                             if (v.DataLocation.Offset < (relativeOffsetBegin+relativeOffsetSize))
                                                 relativeOffsetBegin = relativeOffsetBegin+relativeOffsetSize;
                                             else
                                                 relativeOffsetBegin = v.DataLocation.Offset;
                                             // node is the result of this member's lookup, and
                                             // TryGetValue sets it to null when the lookup fails;
                                             // reference members count with their referenced
                                             // type's size.
                                             if ((node != null) && node.BitFieldSizeNeeded)
                                                 relativeOffsetSize = node.BitFieldSize;
                                             else if (v.CompiledType.Class == TypeClass.Pointer)
                                                 relativeOffsetSize = v.CompiledType.BaseType.Size(_scope);
                                             else
                                                 relativeOffsetSize = v.CompiledType.Size(_scope);
                                       }
						}
					}
					// The bit-field size is the largest of the summed sizes, the end of the last
					// placed member and the plain size. Example: members of 1, 1 and 4 bytes sum
					// to 6, the last one ends at 8 and Size is 8, so 8 is kept.
					structBitFieldSize = Math.Max(structBitFieldSize,relativeOffsetBegin+relativeOffsetSize);
                              if (_bitFieldSizeNeeded)
                                       _bitFieldSize = Math.Max(structBitFieldSize, Size);
					
					break;
			}
		}
		
		/// <summary>
		/// Writes this node's declarations into sb: the descriptor variable when bAppendType is set
		/// and a name exists, then component arrays sized by the number of accessible members for
		/// structures, a value array for OPC UA enumerations, or otherwise a property info variable
		/// for property members. The callback writes attributes before each declaration line.
		/// </summary>
		public void AddDeclarations( ICompileContext comcon,
                                      LStringBuilder sb, 
                                      IScope scope,
						SymbolConfigSignatureTable datatypeSignsTable,
						bool bAppendType,
						System.Action< LStringBuilder > addLatencyOptimizationAttributes )
		{
			// An empty name suppresses the descriptor line; VariableType picks the descriptor
			// class, giving for example T_INT :
			// IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple.
			if ( bAppendType && VariableName != "" )
			{
				addLatencyOptimizationAttributes(sb);
				sb.AppendFormat( "\t{0} : {1};\n", VariableName, VariableType );
			}
			if ( _type!=null && _type.Class == TypeClass.Userdef )
			{
				int signid = ( (IUserdefType)_type ).SignatureId;
				ISignature2 fbsig = (ISignature2)scope[ signid ];
				LList< IVariable > all = new LList< IVariable >();
				
				GetAllVariables( all, fbsig, scope );
				// cnt counts every accessible member and cntProp the properties among them; a
				// member whose property check throws is counted in neither.
				int cnt = 0;
				int cntProp = 0;
				SymbolAccess access;
				foreach ( IVariable2 v in all )
				{
					if( SymbolConfigObject.IsDataTypeVariableWithSymbolicAccess( comcon, fbsig, v, datatypeSignsTable, out access ) )
					{
						try
						{
							if (SymbolConfigObject.IsPropertyVariable( v ) )
								++cntProp;
							++cnt;
						}catch(Exception)
						{
						}
					}
				}
				// Arrays run from 0 to cnt - 1, so three accessible members give
				// VariableName_Components : ARRAY[0..2] OF the leaf type chosen by version.
				if ( cnt > 0 )
				{
					addLatencyOptimizationAttributes(sb);
					if( _libVersion < s_version3220 )
						sb.AppendFormat( "\t{0}{1}Components : ARRAY[0..{2}] OF {3};\n",
                                          VariableName,
                                          NAME_SEPARATOR,
                                          cnt-1,
                                          SymbolPathEntry.LEAFTYPE );
					else if (_bSupportOPCUA && _libVersion >= s_version3550)
						sb.AppendFormat( "\t{0}{1}Components : ARRAY[0..{2}] OF {3};\n",
                                          VariableName,
                                          NAME_SEPARATOR,
                                          cnt-1,
                                          SymbolPathEntry.SORTEDLEAFTYPE2 );
					else
						sb.AppendFormat( "\t{0}{1}Components : ARRAY[0..{2}] OF {3};\n",
                                          VariableName,
                                          NAME_SEPARATOR,
                                          cnt-1,
                                          SymbolPathEntry.SORTEDLEAFTYPE );
					addLatencyOptimizationAttributes(sb);
					sb.AppendFormat( "\t{0}{1}ComponentsPtr : ARRAY[0..{2}] OF POINTER TO {3};\n",
                                       VariableName,
                                       NAME_SEPARATOR,
                                       cnt-1,
                                       SymbolPathEntry.LEAFTYPEBASE );
					// Property info is declared only when properties exist and the version is at
					// least 3.3.0.10.
					if( _libVersion >= s_version33010 && cntProp > 0) //>=3.3.0.10
					{
						addLatencyOptimizationAttributes(sb);
						sb.AppendFormat( "\t{0}{1}PropertyInfo : ARRAY[0..{2}] OF {3};\n",
                                          VariableName,
                                          NAME_SEPARATOR,
                                          cntProp-1,
                                          SymbolPathEntry.PROPERTYINFO );
					}
				}
			}
			else if (_type !=null && _type.Class == TypeClass.Enumeration && SupportOPCUA && _libVersion >= s_version3550)
			{
				// One value entry is declared per variable of the enumeration signature, matching
				// the Values indices that AddInitcode writes.
				int signid = ((IEnumType2)_type).SignatureId;
				ISignature2 etySig = (ISignature2)scope[signid];
				LList<IVariable> all = new LList<IVariable>();
				GetAllVariables(all, etySig, scope);
				if (all.Count > 0)
				{
					addLatencyOptimizationAttributes(sb);
					sb.AppendFormat("\t{0}{1}Values : ARRAY[0..{2}] OF {3};\n",
                                    VariableName,
                                    NAME_SEPARATOR,
                                    all.Count-1,
                                    SymbolPathEntry.ENUMVALUEINFO);
				}
			}
			else
			{
				try
				{
					// A property variable that is not a structure gets a standalone info
					// declaration named from VariableName, FatherName and the variable name; any
					// exception is swallowed and nothing is written.
					if ( _libVersion >= s_version33010 && SymbolConfigObject.IsPropertyVariable( _variable ) )
					{
						addLatencyOptimizationAttributes(sb);
						string nameProp = String.Format("{0}{1}{2}{3}{4}{5}PROPERTYINFO : {6};\n",
                                                             VariableName,
                                                             NAME_SEPARATOR,
                                                             FatherName,
                                                             NAME_SEPARATOR,
                                                             _variable.Name,
                                                             NAME_SEPARATOR,
                                                             SymbolPathEntry.PROPERTYINFO);
						// Uppercasing uses the invariant culture, so the generated name does not
						// depend on the current culture.
						sb.AppendFormat( "\t{0}", nameProp.ToUpper(System.Globalization.CultureInfo.InvariantCulture) );
					}
				}
				catch(Exception)
				{
				}
			}
		}
		#region FatherName
		/// <summary>
		/// Used for the namespace of static member entries and for property info declaration names;
		/// it stays null unless a caller sets it.
		/// </summary>
		public string FatherName
		{
			get
			{
				return _fatherName;
			}
			set
			{
				_fatherName = value;
			}
		}
		#endregion FatherName
		
		/// <summary>
		/// Writes assignment statements that fill this node's descriptor under __Symbols and stores
		/// the size, native size and swap size it chose, which later DetermineSize and
		/// DetermineSwapSize calls return. The branch follows the type class; structures also write
		/// one component entry per accessible member and, where supported, property getter and
		/// setter addresses.
		/// </summary>
		public void AddInitcode( ICompileContext comcon, 
                                  LStringBuilder sb, 
                                  IScope scope,
						SymbolConfigSignatureTable datatypeSignsTable )
		{
			string name = QualifiedVariableName;
			
			// Typeless nodes are either a bit at a direct address, sized 1 with no swap, or a
			// reference without its own type, sized 4 with a swap size of 4.
			if ( _type == null )
			{
				sb.AppendFormat( "\t{0}._typeClass := {1};\n", name, TypeId );
				
				if ( DirectVariable != null )
				{
					sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, (System.Int32)1 );
					sb.AppendFormat( "\t{0}._dwSwapSize := {1};\n", name, (System.Int32)0 );
					if ((_libVersion >= s_version33010) || 
                          (_libVersion >= s_version32230 && _libVersion < s_version3300))
						sb.AppendFormat( "\t{0}._byBitOffset := {1};\n", name, (System.Int32)BitOffset );
					_size=1;
					_nativesize=1;
					_swapsize=0;
				}
				else
				{
					//since V3.3.1.20 the typeclass element in instancedaf must be assigned too
					if( _libVersion >= s_version33120 )
						sb.AppendFormat( "\t{0}._typeClass := IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_NONE;\n", name );
					sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, 4 );
					sb.AppendFormat( "\t{0}._dwSwapSize := {1};\n", name, 4 );
					_size=4;
					_nativesize=4;
					_swapsize=4;
				}
			}
			else
			{
				switch ( _type.Class )
				{
					case TypeClass.Array:
						
						// The total size line multiplies the element descriptor's runtime size by
						// a constant element count; ARRAY[0..9] gives a count of 10.
						IArrayType array = _type as IArrayType;
						IArrayDimension[] dims =  array.Dimensions;
						
						sb.AppendFormat( "\t{0}._IBaseTypeDesc := {1};\n", name, GetVariableName( array.Base as ICompiledType, _variable, _scope ) );
						// The native size is the array size that AddTypeNodes stored.
						sb.AppendFormat( "\t{0}._dwNativeSize := {1};\n", name, DetermineSize( scope ) );
						
						sb.AppendFormat( "\t{0}._iDimensions := {1};\n", name, dims.Length );
						bool err = false;
						int dimSize = 1;
						for ( int i = 0; i < dims.Length; i++ )
						{
							int lowerBorder = dims[ i ].LowerBorderInt( ref err, scope );
							int upperBorder = dims[ i ].UpperBorderInt( ref err, scope );
							sb.AppendFormat( "\t{0}._Dimension[{1}].MinRange := {2};\n", name, i, lowerBorder );
							sb.AppendFormat( "\t{0}._Dimension[{1}].MaxRange := {2};\n", name, i, upperBorder );
							dimSize *= upperBorder - lowerBorder + 1;
						}
						sb.AppendFormat( "\t{0}._dwSize := {0}._IBaseTypeDesc.GetSize()*{1};\n", name, dimSize );
						
						// These values come from what AddTypeNodes stored, since DetermineSize
						// returns _size.
						_size=DetermineSize(scope);
						_nativesize=DetermineSize(scope);
						_swapsize=DetermineSwapSize(scope);
						break;
						
					case TypeClass.Userdef:
						
						int signid = ( (IUserdefType)_type ).SignatureId;
						ISignature2 fbsig = (ISignature2)scope[ signid ];
						LList< IVariable > all = new LList< IVariable >();
						GetAllVariables( all, fbsig, scope );
						
						// cnt indexes the Components and ComponentsPtr arrays, propertycnt the
						// PropertyInfo array and off the interface array used for static members.
						int cnt                            = 0;
						int propertycnt                    = 0;
						int off                            = 0;
						string nameComponents              = name + NAME_SEPARATOR + "Components";
						string nameComponentsPtr           = nameComponents + "ptr";
						foreach ( IVariable2 v in all )
						{
							SymbolAccess access;
							if( SymbolConfigObject.IsDataTypeVariableWithSymbolicAccess( comcon, fbsig, v, datatypeSignsTable, out access ) )
							{
								// Temporary, global and external members get no component entry.
								if( v.GetFlag( VarFlag.Temp ) || v.GetFlag( VarFlag.Global ) || v.GetFlag( VarFlag.External ) )
									continue;
								
								try
								{
									bool isproperty = SymbolConfigObject.IsPropertyVariable( v );
									
									if (v.GetFlag( VarFlag.Static ) )
									{
										if (_libVersion < s_version3420)
											continue;
										//since 3.4.2.0 we use this
										sb.AppendFormat( "\t{0}[{1}]._pAddress := ADR({2}ITF[{3}]);\n", nameComponents, cnt, SymbolConfigObject.NAME_PREFIX + Type.ToString(), off ); //V3.4.2.0
										sb.AppendFormat( "\t{0}[{1}]._accessRights := {2:d};\n", nameComponents, cnt, access );
										sb.AppendFormat( "\t{0}[{1}] := ADR({2}[{1}]);\n", nameComponentsPtr, cnt, nameComponents );
										cnt++;
										off++;
										continue;
									}
									
									// Each regular component gets no father, its declared name and
									// a type descriptor under __Symbols named by GetVariableName.
									sb.AppendFormat( "\t{0}[{1}]._Father := 0;\n", nameComponents, cnt );
									sb.AppendFormat( "\t{0}[{1}]._pstName := ADR('{2}');\n", nameComponents, cnt, v.OrgName );
									try
									{
										// A member whose descriptor name cannot be built throws
										// into the inner catch, gets no further lines and leaves
										// cnt unchanged.
										string t = "__Symbols." + GetVariableName( v.CompiledType, v, scope );
										
										sb.AppendFormat( "\t{0}[{1}]._ITypeDesc := {2};\n", nameComponents, cnt, t );
										// Non-property members store their byte offset within the
										// structure in _pAddress, while properties point at their
										// property info slot.
										if( isproperty )
										{
											if( _libVersion >= s_version33020 ) //3.3.0.20
											{
												sb.AppendFormat( "\t{0}[{1}]._pAddress := ADR({2}[{3}]);\n", nameComponents, cnt, QualifiedVariableName + NAME_SEPARATOR + "PropertyInfo",propertycnt );
												IVariable[] vars = null;
												ISignature[] sigs = null;
												string[] paths = comcon.InstancePaths( fbsig, ref vars, ref sigs );
												sb.AppendFormat("\t{{IF defined(variable:{0})}}\n", paths[ 0 ] + ".__get" + v.OrgName );
												sb.AppendFormat("\t\t{0}[{1}].ppfGet := ADR({2}.__get{3});\n", QualifiedVariableName + NAME_SEPARATOR + "PropertyInfo", propertycnt, paths[0], v.OrgName );
												sb.AppendLine("\t{END_IF}");
												sb.AppendFormat("\t{{IF defined(variable:{0})}}\n", paths[ 0 ] + ".__set" + v.OrgName );
												sb.AppendFormat("\t\t{0}[{1}].ppfSet := ADR({2}.__set{3});\n", QualifiedVariableName + NAME_SEPARATOR + "PropertyInfo", propertycnt, paths[0], v.OrgName );
												sb.AppendLine("\t{END_IF}");
												propertycnt++;
											}
											else
											{
												string stErrorText=string.Format( Strings.GetString("SymbolConfig.Error.PropertyNotSupported"),_variable.OrgName + "." + v.OrgName );
												AppendError(sb, stErrorText);
											}
										}
										else
											sb.AppendFormat( "\t{0}[{1}]._pAddress := {2};\n", nameComponents, cnt, v.DataLocation.Offset );
										sb.AppendFormat( "\t{0}[{1}]._accessRights := {2:d};\n", nameComponents, cnt, access );
										sb.AppendFormat( "\t{0}[{1}] := ADR({2}[{1}]);\n", nameComponentsPtr, cnt, nameComponents );
										
										if( _bSupportOPCUA && _libVersion >= s_version3550 ) //since V3.5.5.0
										{
											if( v.GetFlag( VarFlag.Input ) )
												sb.AppendFormat( "\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_INPUT;\n", nameComponents, cnt );
											else if( v.GetFlag( VarFlag.Output ) )
												sb.AppendFormat( "\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_OUTPUT;\n", nameComponents, cnt );
											else if( v.GetFlag( VarFlag.InOut ) )
												sb.AppendFormat( "\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_IN_OUT;\n", nameComponents, cnt );
											else if( v.GetFlag( VarFlag.FbVariable ) )
												sb.AppendFormat( "\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR;\n", nameComponents, cnt );
											else
												sb.AppendFormat( "\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_NONE;\n", nameComponents, cnt );
										}
										
										// cnt advances only after every line of the entry was
										// written; a failure partway skips the increment, so the
										// next member reuses that index.
										cnt++;
									}
									catch(Exception)
									{
									}
								}
								catch(Exception)
								{
								}
							}
						}
						
						if( cnt > 0 )
						{
                                    // When both the compiler version flag and the bit-field need
                                    // hold, the size from CalculateBitFieldNodeSize is written
                                    // instead of the plain size.
                                    int globalSize = Size;
                                    if (CompilerVersions.GE_V35_5_0 && BitFieldSizeNeeded)
                                    {
                                          globalSize = BitFieldSize;
                                    }
                                    
							sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, globalSize );
							sb.AppendFormat( "\t{0}._dwNativeSize := {1};\n", name, globalSize );
							
							// The descriptor is written only when at least one component exists,
							// so a structure without accessible members keeps its stored sizes
							// untouched.
							sb.AppendFormat( "\t{0}._iComponents := {1};\n", name, cnt );
							sb.AppendFormat( "\t{0}._Components := ADR({0}{1}ComponentsPtr);\n", name, NAME_SEPARATOR );
							if( _bSupportOPCUA && _libVersion >= s_version3550 ) //V3.5.5.0
							{
								// Library types are named with the namespace prefix of their
								// library, such as Lib.MyStruct, and local types with the bare
								// type text; the context must be an ICompileContext8 here.
								if( fbsig.LibraryPath != string.Empty )
								{
									string prefix = ( comcon as ICompileContext8 ).GetLibraryNamespace( fbsig.LibraryPath );
									sb.AppendFormat( "\t{0}._pszName := ADR('{1}');\n", name, prefix+"."+Type.ToString() );
								}
								else
									sb.AppendFormat( "\t{0}._pszName := ADR('{1}');\n", name, Type.ToString() );
								
								
								string type = string.Empty;
								// Function, function block and program signatures get their POU
								// flag OR-ed into the USERDEF type class; any other kind is
								// treated as a structure.
								if( fbsig.POUType == Operator.Function )
									type = "TYPE_POU_FUNCTION";
								else if( fbsig.POUType == Operator.FB )
									type = "TYPE_POU_FUNCTION_BLOCK";
								else if( fbsig.POUType == Operator.Program )
									type = "TYPE_POU_PROGRAM";
								else
									type = "TYPE_POU_STRUCTURE";
								
								if( type != string.Empty )
									sb.AppendFormat( "\t{0}._typeClass := UINT_TO_INT(INT_TO_UINT(IecVarAccessLibrary.IBaseLibrary.TYPE_USERDEF) OR INT_TO_UINT(IecVarAccessLibrary.SymbolicVarsBase.{1}));\n", name, type );
								else
									sb.AppendFormat( "\t{0}._typeClass := IecVarAccessLibrary.IBaseLibrary.TYPE_USERDEF;\n", name );
							}
							
							// _size was set by AddTypeNodes and is copied to the native size here.
							_nativesize=_size;
							_swapsize=DetermineSwapSize(scope);
						}
						break;
						
					case TypeClass.String:
						//no swapsize on single byte characters necessary
						sb.AppendFormat( "\t{0}._typeClass := {1};\n", name, TypeId );
						// The stored size is written and the swap size is fixed at 0, which
						// matches DetermineSwapSize for STRING.
						sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, DetermineSize( scope ) );
						sb.AppendFormat( "\t{0}._dwSwapSize := 0;\n", name );
						_size=DetermineSize(scope);
						_nativesize=DetermineSize(scope);
						_swapsize=DetermineSwapSize(scope);
						break;
						
					// WSTRING swaps in 2-byte units, matching DetermineSwapSize.
					case TypeClass.Wstring:
						sb.AppendFormat( "\t{0}._typeClass := {1};\n", name, TypeId );
						sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, DetermineSize( scope ) );
						sb.AppendFormat( "\t{0}._dwSwapSize := 2;\n", name );
						_size=DetermineSize(scope);
						_nativesize=DetermineSize(scope);
						_swapsize=DetermineSwapSize(scope);
						break;
						
					// A Bit node writes the stored size but then records 1 as its own size and
					// native size.
					case TypeClass.Bit:
						sb.AppendFormat( "\t{0}._typeClass := {1};\n", name, TypeId );
						sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, DetermineSize( scope ) );
						sb.AppendFormat( "\t{0}._dwSwapSize := {1};\n", name, DetermineSwapSize( scope ) );
						if ((_libVersion >= s_version33010) || 
                              (_libVersion >= s_version32230 && _libVersion < s_version3300))
							sb.AppendFormat( "\t{0}._byBitOffset := {1};\n", name, (System.Int32) BitOffset );
						_size=1;
						_nativesize=1;
						_swapsize=DetermineSwapSize(scope);
						break;
						
					case TypeClass.Bool:
						//set native size to 1
						if ( ( DirectVariable != null ) && ( DirectVariable.Size == DirectVariableSize.Bit ) )
						{
							// A BOOL at a bit-sized direct address is described like a Bit, with
							// its bit offset and a size of 1; other BOOLs use the generic form.
							sb.AppendFormat( "\t{0}._typeClass := {1};\n", name, TypeId );
							sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, DetermineSize( scope ) );
							sb.AppendFormat( "\t{0}._dwSwapSize := {1};\n", name, DetermineSwapSize( scope ) );
							if ((_libVersion >= s_version33010) || 
                                 (_libVersion >= s_version32230 && _libVersion < s_version3300))
								sb.AppendFormat( "\t{0}._byBitOffset := {1};\n", name, (System.Int32) BitOffset );
							_size=1;
							_nativesize=1;
							_swapsize=DetermineSwapSize(scope);
						}
						else
						{
							sb.AppendFormat( "\t{0}._typeClass := {1};\n", name, TypeId );
							sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, DetermineSize( scope ) );
							sb.AppendFormat( "\t{0}._dwSwapSize := {1};\n", name, DetermineSwapSize( scope ) );
							_size=DetermineSize(scope);
							_nativesize=DetermineSize(scope);
							_swapsize=DetermineSwapSize(scope);
						}
						break;
					
					case TypeClass.Pointer:
						sb.AppendFormat( "\t{0}._typeClass := {1};\n", name, TypeId );
						if( _libVersion >= s_version33120 )
							sb.AppendFormat( "\t{0}._typeFlags := IecVarAccessLibrary.SymbolicVarsBase.TypeFlags.TYPEFLAG_REFERENCE;\n", name );
						if (_libVersion >= s_version35350)
						{
							sb.AppendFormat( "\t{0}._IBaseTypeDesc := {1};\n", name, GetVariableName( _type.BaseType, _variable, scope ) );
							sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, DetermineSize( scope ) );
							sb.AppendFormat( "\t{0}._dwSwapSize := {1};\n", name, DetermineSwapSize( scope ) );
						}
						else
						{
							sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, DetermineSize( scope ) );
							sb.AppendFormat( "\t{0}._dwSwapSize := {1};\n", name, DetermineSwapSize( scope ) );
							_size=DetermineSize(scope);
							_nativesize=DetermineSize(scope);
							_swapsize=DetermineSwapSize(scope);
						}
						break;
						
					case TypeClass.Enumeration:
						if (SupportOPCUA &&
                                _libVersion >= s_version3550)
                          {
                              // Each variable of the enumeration signature produces a Values entry
                              // with its name and, when it has an initial value, that value
                              // converted to LWORD; entries are indexed in GetAllVariables order.
                              int internalsignid = ((IEnumType2)_type).SignatureId;
                              ISignature internalsig = scope[internalsignid];
                              LList<IVariable> allComponents = new LList<IVariable>();
                              GetAllVariables(allComponents, internalsig, scope);

                              string nameValues = name + NAME_SEPARATOR + "Values";
                              for (int init = 0; init < allComponents.Count; init++)
                              {
                                  var enumValueVariable = allComponents[init];
                                  if (enumValueVariable.Initial != null)
                                      sb.AppendFormat("\t{0}[{1}].value := TO_LWORD({2});\n", nameValues, init, enumValueVariable.Initial);
                                  sb.AppendFormat("\t{0}[{1}].pValueName := ADR('{2}');\n", nameValues, init, enumValueVariable.OrgName);
                              }

                              // The descriptor itself is written only for a non-empty enumeration;
                              // an empty one writes nothing for this node.
                              if (allComponents.Count > 0)
                              {
                                  _size = DetermineSize(scope);
                                  _nativesize = _size;
                                  _swapsize = DetermineSwapSize(scope);

                                  sb.AppendFormat("\t{0}._pszName := ADR('{1}');\n", name, internalsig.OrgName);
                                  sb.AppendFormat("\t{0}._typeClass := {1};\n", name, TypeId);
                                  sb.AppendFormat("\t{0}._dwSize := {1};\n", name, _size);
                                  sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", name, _swapsize);
                                  sb.AppendFormat("\t{0}._numOfEnumValues := {1};\n", name, allComponents.Count);
                                  sb.AppendFormat("\t{0}._enumValues := ADR({0}{1}Values);\n", name, NAME_SEPARATOR);
                              }
                          }
                          else
                          {
                              goto default;
                          }
                          break;

                      default:
					// Simple types write their type class, stored size and swap size, and store
					// the same values.
					sb.AppendFormat( "\t{0}._typeClass := {1};\n", name, TypeId );
					sb.AppendFormat( "\t{0}._dwSize := {1};\n", name, DetermineSize( scope ) );
					sb.AppendFormat( "\t{0}._dwSwapSize := {1};\n", name, DetermineSwapSize( scope ) );
					_size=DetermineSize(scope);
					_nativesize=DetermineSize(scope);
					_swapsize=DetermineSwapSize(scope);
					break;
				}
			}
		}
		
		/// <summary>
		/// Replaces the shared static version for every node, including names computed afterwards
		/// by the static GetVariableName.
		/// </summary>
		public static void SetLibVersion( System.Version libVersion )
		{
			_libVersion = libVersion;
		}
		
		public System.Version LibVersion
		{
			get
			{
				return _libVersion;
			}
		}
		
		public bool SupportOPCUA
		{
			get
			{
				return _bSupportOPCUA;
			}
		}
		
		private void AppendError( LStringBuilder sb ,string stErrorText)
		{
			sb.AppendLine( string.Format( "{{error '{0}' show_compile}}", stErrorText ) );
		}
		
		/// <summary>
		/// Builds declaration-like text such as ARRAY [1..10, 0..2] OF INT; a missing bound prints
		/// null, and the bound error flag is not read.
		/// </summary>
		private static string GetArrayType( ICompiledType type, IScope scope )
		{
			bool errUB = false;
			IArrayType array = type as IArrayType;
			string strArrayType = "ARRAY [";
			bool bFirstDimension = true;
			IArrayDimension[] dims = array.Dimensions;
			
			for ( int j = 0; j < dims.Length; j++ )
			{
				if ( !bFirstDimension )
					strArrayType += ", ";
				if ( null == dims[ j ].LowerBorder )
				{
					strArrayType += "null";
				}
				else
				{
					strArrayType += dims[ j ].LowerBorderInt( ref errUB, scope );
				}
				strArrayType += "..";
				if ( null == dims[ j ].UpperBorder )
				{
					strArrayType += "null";
				}
				else
				{
					strArrayType += dims[ j ].UpperBorderInt( ref errUB, scope );
				}
				bFirstDimension = false;
			}
			strArrayType += "] OF " + type.BaseType;
			
			return strArrayType;
		}
		
		/// <summary>
		/// Builds the generated identifier T_ plus a type key and turns every other character into
		/// the separator, so INT gives T_INT and ARRAY [1..10] OF INT gives T_ARRAY__1__10__OF_INT.
		/// </summary>
		public static string GetVariableName( ICompiledType type, IVariable variable, IScope scope )
		{
			IDirectVariable dv = null;
			if ( variable != null )
			{
				dv = variable.Address;
			}
			
			LStringBuilder name = new LStringBuilder();
			name.Append( "T" + NAME_SEPARATOR );
			string s;
			//since V3.3.0.10
			if ((dv != null) && (dv.Size == DirectVariableSize.Bit) &&
                    ((_libVersion >= s_version33010) || 
                     (_libVersion >= s_version32230 && _libVersion < s_version3300)))
			{
				// Bit-sized direct addresses in the bit-offset version window become BIT plus the
				// address text, with everything between % and the last dot replaced by X; an
				// address text %IX4.3 becomes BIT%X.3 and finally T_BIT_X_3.
				s = "BIT" + dv.ToString();
				int begin = s.IndexOf( "%" ) + 1;
				int end = s.LastIndexOf( "." );
				s = s.Remove(begin, end - begin);
				s = s.Insert(begin, "X");
			}
			else if (type.Class == TypeClass.Bit &&
                     ((_libVersion >= s_version33010) || 
                      (_libVersion >= s_version32230 && _libVersion < s_version3300)))
			{
				// Bit-typed members use their data location's bit number, so bit 5 gives
				// T_BIT_X_5; this branch expects a variable.
				s = "BIT%X." + variable.DataLocation.BitNr;
			}
			else if (_libVersion >= s_version33010 && variable != null && SymbolConfigObject.IsPropertyVariable( variable ))
			{
				// Property variables get a _PROPERTY suffix, such as T_INT_PROPERTY, so they are
				// registered apart from plain members of the same type.
				s = type.ToString() + SymbolTypeNode.NAME_SEPARATOR + "PROPERTY";
			}
			else if (_libVersion >= s_version35350 && type.Class == TypeClass.Pointer)
			{
				// References get _REF, such as T_INT_REF, which keeps them apart from the
				// referenced type's own node T_INT.
				s = type.ToString() + SymbolTypeNode.NAME_SEPARATOR + "REF";
			}
			else if (type.Class == TypeClass.Array)
			{
				s = GetArrayType(type, scope);						//bei Array richtigen Typ entsprechend grenzen zurückgeben
			}
			else if (_libVersion >= s_version3550 && type.Class == TypeClass.Enumeration)
			{
				//get the original name of the enumeration signature
				s = type.ToString();
				try
				{
					// Only an exact match on Name replaces the text; on a miss or any exception
					// the type's own text stays.
					ISignature[] signs = scope.FindSignature(s);
					if (signs != null)
					{
						foreach( ISignature sign in signs )
							if (s == sign.Name) 
							{ 
								s = sign.OrgName; 
								break; 
							}
					}
				}
				catch { }
			}
			else
			{
				s = type.ToString();
			}
			
			// Letters and digits are copied and every other character becomes the separator, so
			// names differing only in punctuation, such as A.B and A_B, map to the same key.
			for ( int i = 0; i < s.Length; i++ )
			{
				if ( Char.IsLetterOrDigit( s[ i ] ) )
					name.Append( s[ i ] );
				else if ( ( SymbolTypeNode.NAME_SEPARATOR == "__" ) || 
                          ( SymbolTypeNode.NAME_SEPARATOR == "_" ) )
					name.Append( SymbolTypeNode.NAME_SEPARATOR );
			}
			return name.ToString();
		}

		public string GetVariableType(ICompiledType type)
		{
			// The type parameter decides the class, but DirectVariable and _variable come from
			// this node, so the result also depends on this node's variable.
			if ((type == null))
			{
				//since V3.3.0.10
				if (((_libVersion >= s_version33010) || 
                     (_libVersion >= s_version32230 && _libVersion < s_version3300)) && 
                    (DirectVariable != null))
					return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
				else
					return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple";
			}
			
			switch (type.Class)
			{
				case TypeClass.Array:
					return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Array";

				case TypeClass.Userdef:
                          if (SupportOPCUA && _libVersion >= s_version3550)
					    return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2";
                          else
                              return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct";
				
				case TypeClass.Bit:				
					//since V3.3.0.10
					if ((_libVersion >= s_version33010) || 
                          (_libVersion >= s_version32230 && _libVersion < s_version3300))
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
					// Bits outside the version window fall through to the property and simple
					// checks.
					break;

				case TypeClass.Bool:
					//since V3.3.0.10
					if ((DirectVariable != null) && (DirectVariable.Size == DirectVariableSize.Bit) &&
                          ((_libVersion >= s_version33010) || 
                           (_libVersion >= s_version32230 && _libVersion < s_version3300)))
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
					break;
					
				case TypeClass.Pointer:
                          if (_libVersion >= s_version35350)
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Reference";
					break;
					
				case TypeClass.Enumeration:            //for the moment it is unclear if we must create a Enum-Access. On iec61131-3 level we have no OPCEnumInfo (but Browsepath!)
                          if (SupportOPCUA && _libVersion >= s_version3550)
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Enum";
					break;
					
				default:
					break;
			}
			
			//since V3.3.0.10
			if ((_libVersion >= s_version33010) && 
                  (_variable != null) && SymbolConfigObject.IsPropertyVariable( _variable ))
				return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Property";
			else                        
                      return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple";
		}
		
		/// <summary>
		/// Records in structured form what AddDeclarations writes as text: the descriptor with -1
		/// as its bound, and the Components array with upper bound cnt - 1; no ComponentsPtr,
		/// PropertyInfo or enumeration value entries are added.
		/// </summary>
		internal void AddGvlEntries( ICompileContext comcon, IScope scope,
                                      SymbolConfigSignatureTable datatypeSignsTable,
                                      bool bAppendType,
                                      GVLEntryDict gvlEntries )
		{
			if ( bAppendType && VariableName != "" )
			{
				gvlEntries.Add( VariableName, VariableType, -1 );
			}
			if (_type != null && _type.Class == TypeClass.Userdef )
			{
				int signid = ( (IUserdefType)_type ).SignatureId;
				ISignature2 fbsig = (ISignature2)scope[ signid ];
				LList< IVariable > all = new LList< IVariable >();
				
				GetAllVariables( all, fbsig, scope );
				int cnt = 0;
				int propertyCnt = 0;
				SymbolAccess access;
				foreach ( IVariable2 v in all )
				{
					if( SymbolConfigObject.IsDataTypeVariableWithSymbolicAccess( comcon, fbsig, v, datatypeSignsTable, out access ) )
					{
						try
						{
							if (SymbolConfigObject.IsPropertyVariable( v ) )
								++propertyCnt;
							++cnt;
						}catch(Exception)
						{
						}
					}
				}
				
				if ( cnt > 0 )
				{
					// Same version choice as AddDeclarations; the initial value is overwritten in
					// every branch.
					string className = SymbolPathEntry.LEAFTYPE;
					if( _libVersion < s_version3220 )
						className = SymbolPathEntry.LEAFTYPE;
                          else if (_bSupportOPCUA && _libVersion >= s_version3550)
						className = SymbolPathEntry.SORTEDLEAFTYPE2;
					else
						className = SymbolPathEntry.SORTEDLEAFTYPE;
					gvlEntries.Add( string.Format("{0}{1}Components", VariableName, NAME_SEPARATOR),
                                     className,
                                     cnt - 1 );
				}
			}
		}
	}
}
