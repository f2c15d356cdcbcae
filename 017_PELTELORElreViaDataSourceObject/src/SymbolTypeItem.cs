/*
 * Builds and code-generates the data-server description of one PLC type: a simple type, an array,
 * an enumeration or a user-defined struct or function block. SetTypeData or SetUserdefTypeData
 * must run first, because they set the runtime-only _typeInfo that every later step reads.
 * AddTypeNodes then walks the type depth first, adds child items (members, enum values) and
 * registers nested types in a GeneratedTypeList keyed by descriptor variable name.
 * FillDeclarations and FillInitCode, or their textual predecessors, then turn the collected size,
 * dimensions and children into declarations and assignment statements for the descriptor
 * variables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Persisted fields carry a DefaultSerialization key and a StorageVersion. The last three
	/// private fields carry neither and live only while the type tree is being built.
	/// </summary>
	[DebuggerDisplay("{DebugInfo}")]
	[TypeGuid("{62EEA34C-B2A5-4a6b-94E4-AA3A379BAD21}")]
	[StorageVersion("3.3.0.0")]
	public class SymbolTypeItem : DataSourceItemBase, IDataSourceItemLibraryInfo, ICompilerelevantUpdateable, IArrayDataSourceItem
	{
		// % with wildcard always: this separator might change in future 
		// implementations (belongs to unique name)
		private static readonly string NAME_SEPARATOR = "_";

		/// <summary>
		/// Fallback for the Icon getter when no project icon is found. It is loaded once, when the
		/// class is initialized, from the resources of the assembly that holds
		/// SignatureDataSourceItem.
		/// </summary>
		private static readonly Icon DEFAULT_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(SignatureDataSourceItem), "PELTELOR.ElreVia.DataSourceObject.Resources.VarSmall.ico");

		/// <summary>
		/// Type text, first copied from the type info. For arrays, AddTypeNodesArray replaces it
		/// with an ARRAY [lo..hi] OF form that has numeric bounds.
		/// </summary>
		[DefaultSerialization("Type")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected string _stType;

		/// <summary>
		/// Type-class constant that the init code writes into _typeClass, e.g.
		/// Data_Server.SymbolicVarsBase.TypeClass.TYPE_DINT for a DINT.
		/// </summary>
		[DefaultSerialization("TypeId")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected string _stTypeId;

		/// <summary>
		/// Holds the descriptor variable name (T_ followed by letters and digits), which
		/// VariableName returns. It stays empty until SetTypeData or SetUserdefTypeData runs.
		/// </summary>
		[DefaultSerialization("BaseType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected string _stBaseType = string.Empty;

		/// <summary>
		/// One entry per array dimension, filled by AddTypeNodesArray. For every other type class
		/// it stays an empty array, so the loops over its Length emit no dimension statements.
		/// </summary>
		[DefaultSerialization("Dimensions")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected ArrayDataSourceDimension[] _dimensions = new ArrayDataSourceDimension[0];

		/// <summary>
		/// Serialized as ArrayBaseType but used in three ways: the element descriptor name for
		/// arrays, the base type text for enumerations and the derived parent type for user-defined
		/// types. For Userdef under GE_V34_1, a non-empty value selects the derived struct
		/// descriptor in GetVariableType and emits _IBaseTypeDesc in the init code.
		/// </summary>
		[DefaultSerialization("ArrayBaseType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected string _stAdditionalBaseType = string.Empty;

		/// <summary>
		/// Native size from the type info, set at the start of AddTypeNodes. Update copies it from
		/// another item.
		/// </summary>
		[DefaultSerialization("Size")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected int _size;

		/// <summary>
		/// Starts as Userdef until FillGeneralTypeInfoData copies the real class from _typeInfo.
		/// </summary>
		[DefaultSerialization("TypeClass")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected TypeClass _tc = TypeClass.Userdef;

		/// <summary>
		/// Library path of the signature for user-defined types. The storage default of "" lets
		/// data stored before this field appeared load with an empty id.
		/// </summary>
		[DefaultSerialization("LibId")]
		[StorageVersion("3.4.1.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected string _stLibraryId = string.Empty;

		/// <summary>
		/// Textual declaration. AddTypeNodesUserdef fills it only when CompilerVersions.GE_V34_1 is
		/// false, and the Declaration setter can overwrite it.
		/// </summary>
		[DefaultSerialization("Declaration")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected string _stDecl;

		/// <summary>
		/// Name of the source signature, set by SetUserdefTypeData, so it stays null for types
		/// built through the compiled-type path.
		/// </summary>
		[DefaultSerialization("OrgSignName")]
		[StorageVersion("3.4.1.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected string _stOriginalSignatureName;

		/// <summary>
		/// Starts true. SetUserdefTypeData clears it under GE_V35_3 for standard-library types and
		/// for signatures marked dataserver_donotoverload. StorageIgnorable lets stored data omit
		/// the field.
		/// </summary>
		[DefaultSerialization("OverloadSignature")]	// #3324
		[StorageVersion("3.5.3.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		protected bool _signatureOverloadPossible = true;

		/// <summary>
		/// Adapter over either a compiled type or a signature. AddTypeNodes and
		/// FillGeneralTypeInfoData assert that it is set, and Duplicate does not copy it.
		/// </summary>
		private LMMTypeInfo _typeInfo;
		/// <summary>
		/// In selection mode, AddTypeNodesUserdef updates existing child items whose names match
		/// the signature's variables, and skips variables that have no such child.
		/// </summary>
		private bool _bSelection;
		/// <summary>
		/// Set once this item has been moved to the end of the generated type list, so the reorder
		/// step in AddTypeNodesUserdef moves each entry at most once.
		/// </summary>
		private bool _bMovedInArrayList;

		public SymbolTypeItem()
		{
		}

		/// <summary>
		/// Text for the DebuggerDisplay attribute, e.g. "Type: INT, LibId: " followed by the
		/// library id, or "Type: (null)" when no type is set.
		/// </summary>
		private string DebugInfo
		{
			get {
				StringBuilder sb = new StringBuilder();
				sb.Append("Type: ");
				if (string.IsNullOrEmpty(_stType))
				{
					sb.Append("(null)");
				}
				else
				{
					sb.Append(_stType);
				}
				sb.Append(", LibId: ").Append(this._stLibraryId);
				return sb.ToString();
			}
		}

		/// <summary>
		/// Copies the persisted fields one by one. Each dimension goes through Clone instead of
		/// sharing the array, and the base class then copies its own state. Runtime-only fields
		/// (_typeInfo, selection, move flag) are not copied, so a duplicate needs SetTypeData again
		/// before AddTypeNodes.
		/// </summary>
		public override IDataSourceItem Duplicate()
		{
			SymbolTypeItem item = new SymbolTypeItem();

			item._stType = _stType;
			item._stTypeId = _stTypeId;
			item._stBaseType = _stBaseType;
			item._size = _size;
			item._stDecl = _stDecl;
			item._dimensions = new ArrayDataSourceDimension[_dimensions.Length];
			for (int i = 0; i < _dimensions.Length; i++) {
				item._dimensions[i] = (ArrayDataSourceDimension)((GenericObject)_dimensions[i]).Clone();
			}
			item._stAdditionalBaseType = _stAdditionalBaseType;
			item._tc = _tc;
			item._stLibraryId = _stLibraryId;
			item._stOriginalSignatureName = _stOriginalSignatureName;
			item._signatureOverloadPossible = _signatureOverloadPossible;

			this.DuplicateBase(item);

			return item;
		}

		/// <summary>
		/// Wraps only QualifiedName in a minimal HTML 4.0 page, with no further detail about the
		/// type.
		/// </summary>
		public override String HtmlDocumentation
		{
			get {
				StringBuilder docu = new StringBuilder();
				docu.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
				docu.Append("<HTML>");
				docu.Append("<BODY FONT=\"Tahoma\">");

				docu.Append(QualifiedName);

				docu.Append("</BODY>");
				docu.Append("</HTML>");
				return docu.ToString();
			}
		}

		/// <summary>
		/// Looks up a project icon only when a GUID is set and a primary project exists. The
		/// result, or DEFAULT_ICON if the lookup gave null, is cached in _icon, so later calls skip
		/// the lookup.
		/// </summary>
		public override System.Drawing.Icon Icon
		{
			get {
				if (_icon == null && _guid != Guid.Empty
					&& APEnvironment.Engine.Projects.PrimaryProject != null) {
					_icon = Common.GetIcon(APEnvironment.Engine.Projects.PrimaryProject.Handle, _guid);
				}
				if (_icon == null) {
					_icon = DEFAULT_ICON;
				}
				return _icon;
			}
		}

		public override string Type
		{
			get { return _stType; }
		}

		public string BaseType
		{
			get { return _stBaseType; }
		}

		public TypeClass TypeClass
		{
			get { return _tc; }
		}

		public string Declaration
		{
			get { return _stDecl; }
			set { _stDecl = value; }
		}

		public bool Selection
		{
			get { return _bSelection; }
			set { _bSelection = value; }
		}

		internal bool MovedInArrayList
		{
			get { return _bMovedInArrayList; }
			set { _bMovedInArrayList = value; }
		}

		public string LibraryId
		{
			get { return _stLibraryId; }
		}

		internal string OriginalSignatureName
		{
			get { return _stOriginalSignatureName; }
		}

		internal bool SignatureOverloadPossible
		{
			get { return _signatureOverloadPossible; }
		}

		internal string AdditionalBaseType
		{
			get { return _stAdditionalBaseType; }
		}

		/// <summary>
		/// Entry point for typing an item from a compiled type; both type and walkInfo are
		/// required. optDeclaringSignature and optVar matter only when the type belongs to a
		/// property variable, where they change the descriptor name.
		/// </summary>
		public void SetTypeData(ICompiledType type, ISignature optDeclaringSignature, IVariable optVar, WalkCompileContextInfo walkInfo)
		{
			if (type == null) {
				throw new ArgumentNullException("type");
			}
			if (walkInfo == null) {
				throw new ArgumentNullException("walkInfo");
			}
			// Under GE_V34_1, user-defined types go through their signature so that the library
			// id, overload flag and signature attributes are captured. Everything else wraps the
			// compiled type directly.
			if (type.Class == TypeClass.Userdef && CompilerVersions.GE_V34_1) {
				SetUserdefTypeData(((IUserdefType)type).SignatureId, walkInfo);
			} else {
				_typeInfo = new LMMCompiledTypeInfo(type);
				_stBaseType = GetTypeVariableName(type, optDeclaringSignature, optVar, walkInfo);
				FillGeneralTypeInfoData();
			}
		}

		/// <summary>
		/// Looks up the signature by id in the walk scope and builds the item from it. Order
		/// matters: _typeInfo must exist before the descriptor name and FillGeneralTypeInfoData
		/// read it, and the attributes are copied last.
		/// </summary>
		public void SetUserdefTypeData(int iSignatureId, WalkCompileContextInfo walkInfo)
		{
			Debug.Assert(CompilerVersions.GE_V34_1);
			ISignature signature = walkInfo.Scope[iSignatureId];
			Debug.Assert(signature != null, "signature != null");
			_typeInfo = new LMMSignatureBasedTypeInfo(signature, walkInfo);

			// Library name must be (part of) the type name!
			//  SUDT          : LibName.XXX
			//  SUDT derived  : FB_LibName_LibName_XXX_PROPERTY
			//
			_stLibraryId = signature.LibraryPath;
			// Applies to library paths starting with "standard," (any case) and to signatures
			// marked dataserver_donotoverload. Under GE_V35_3 the library id is kept and
			// overloading is disabled; under GE_V35_2 without GE_V35_3 the library id is set to
			// null instead.
			if (CompilerVersions.GE_V35_2) {
				if ((!string.IsNullOrEmpty(_stLibraryId) && _stLibraryId.StartsWith("standard,", StringComparison.OrdinalIgnoreCase)) || signature.HasAttribute("dataserver_donotoverload")) {
					if (CompilerVersions.GE_V35_3) {
						_signatureOverloadPossible = false;
					} else {
						// Reset; for old implementation that will remove path at all since it's not stored
						_stLibraryId = null;
					}
				}
			}
			_stOriginalSignatureName = signature.Name;
			
			// The descriptor name comes from the derived qualified name, e.g. "Lib.MyStruct" gives
			// "T_LibMyStruct".
			_stBaseType = GetTypeVariableName(_typeInfo.AsString);

			FillGeneralTypeInfoData();

			// DevDir bzw. GL2Inf dokumentation aus dem Typ holen
			AttributesTransferrer.CopyAttributes(this, signature);
		}

		/// <summary>
		/// Copies name, type text, class and id from _typeInfo. Name and Type start out equal, but
		/// for arrays AddTypeNodesArray later overwrites _stType with the numeric-bound form.
		/// </summary>
		private void FillGeneralTypeInfoData()
		{
			Debug.Assert(_typeInfo != null, "_typeInfo != null");
			_stName = _stType = _typeInfo.AsString;
			_tc = _typeInfo.TypeClass;
			_stTypeId = _typeInfo.TypeId;
		}

		/// <summary>
		/// Also the key used to find this item's entry in the generated type list
		/// (gtl[VariableName]).
		/// </summary>
		public string VariableName
		{
			get { return _stBaseType; }
		}

		public string VariableType
		{
			get { return GetVariableType(); }
		}

		public string TypeId
		{
			get { return _stTypeId; }
		}

		public IArrayDataSourceDimension[] Dimensions
		{
			get { return _dimensions; }
		}

		/// <summary>
		/// Creates the child list on first insert. nIndex follows ArrayList.Insert, so it must lie
		/// between 0 and the current count, or ArgumentOutOfRangeException is thrown before Parent
		/// is set.
		/// </summary>
		public void InsertItem(int nIndex, IDataSourceItem item)
		{
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			if (_items == null) {
				_items = new ArrayList();
			}
			_items.Insert(nIndex, item);
			item.Parent = this;
		}

		// Baustein zur Typ-ID ermittlung nach Elrevia 3
		private static string GetTypeId(ICompiledType type)
		{
			// Most simple classes use their enum name in upper case, e.g. TypeClass.LReal gives
			// Data_Server.SymbolicVarsBase.TypeClass.TYPE_LREAL.
			Debug.Assert(type != null);

			string stValue;
			switch (type.Class) {
				case TypeClass.Bit:
				case TypeClass.Bool:
					stValue = "TYPE_BOOL";
					break;
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.DWord:
				case TypeClass.LWord:
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.LInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.ULInt:
				case TypeClass.Real:
				case TypeClass.LReal:
				case TypeClass.String:
				case TypeClass.WString:
				case TypeClass.Time:
				case TypeClass.Date:
				case TypeClass.LTime:
					stValue = "TYPE_" + type.Class.ToString().ToUpperInvariant();
					break;
				// Enumerations and subranges take the id of their underlying type, so a subrange
				// of INT yields TYPE_INT.
				case TypeClass.Enumeration:
				case TypeClass.Subrange:
					stValue = "TYPE_" + type.BaseType.Class.ToString().ToUpperInvariant();
					break;
				case TypeClass.DateAndTime:
					stValue = "TYPE_DATEANDTIME";
					break;
				case TypeClass.TimeOfDay:
					stValue = "TYPE_TIMEOFDAY";
					break;
				case TypeClass.Userdef:
					stValue = "TYPE_STRUCT";
					break;
				case TypeClass.Pointer:
					stValue = "TYPE_POINTER";
					break;
				case TypeClass.Array:
					stValue = "TYPE_ARRAY";
					break;
				case TypeClass.Reference:
					stValue = "TYPE_REFERENCE";
					break;
				// Any class not listed, including the one-time fallthrough for unknown classes,
				// throws InvalidOperationException, which reaches callers through the TypeId
				// property.
				default:
					throw new InvalidOperationException("Invalid type class");
			}

			return "Data_Server.SymbolicVarsBase.TypeClass." + stValue;
		}

		/// <summary>
		/// Only array type info is reformatted; every other type keeps its plain text.
		/// </summary>
		private string CheckArrayConstants(IScope scope, LMMTypeInfo typeInfo)
		{
			Debug.Assert(typeInfo != null, "typeInfo != null");
			if (typeInfo.TypeClass == TypeClass.Array) {
				return CheckArrayConstants(scope, typeInfo.GetAsArrayType());
			} else {
				return typeInfo.AsString;
			}
		}

		/// <summary>
		/// Works recursively over nested arrays. Each dimension's bounds are turned into integers
		/// through the scope, and the element type is formatted the same way. E.g. an array 0..N of
		/// ARRAY [1..2] OF INT, with N resolving to 9, becomes "ARRAY [0..9] OF ARRAY [1..2] OF
		/// INT".
		/// </summary>
		private string CheckArrayConstants(IScope scope, IType type)
		{
			if (type.Class == TypeClass.Array) {
				IArrayType arType = (IArrayType)type;
				IType baseType = arType.Base;
				IArrayDimension[] dims = arType.Dimensions;

				bool bOk = false;
				StringBuilder stbBound = new StringBuilder();
				stbBound.Append("ARRAY [");
				for (int i = 0; i < dims.Length; ++i) {
					int ulower = dims[i].LowerBorderInt(ref bOk, scope);
					int uupper = dims[i].UpperBorderInt(out bOk, scope);
					stbBound.AppendFormat("{0}..{1}", ulower, uupper);
					if (i < dims.Length - 1) {
						stbBound.Append(", ");
					}
				}
				stbBound.AppendFormat("] OF {0}", CheckArrayConstants(scope, baseType));

				return stbBound.ToString();
			}
			return type.ToString();
		}

		/// <summary>
		/// Records the integer bounds, rewrites _stType and stores the element descriptor name in
		/// _stAdditionalBaseType. An item for the element type is then built recursively and
		/// registered under that name. User-defined elements also get the attributes of their
		/// signature.
		/// </summary>
		private void AddTypeNodesArray(WalkCompileContextInfo walkInfo, GeneratedTypeList gtl, bool bLookInside)
		{
			Debug.Assert(_typeInfo.TypeClass == TypeClass.Array);
			IArrayType type = _typeInfo.GetAsArrayType();
			ICompiledType baseType = type.Base as ICompiledType;
			IArrayDimension[] dims = type.Dimensions;

			ArrayList dimensions = new ArrayList(dims.Length);
			bool bOk = false;
			for (int i = 0; i < dims.Length; ++i) {
				int ulower = dims[i].LowerBorderInt(ref bOk, walkInfo.Scope);
				int uupper = dims[i].UpperBorderInt(out bOk, walkInfo.Scope);
				dimensions.Add(new ArrayDataSourceDimension(ulower, uupper));
			}

			_stType = CheckArrayConstants(walkInfo.Scope, _typeInfo);
			string stAdditionalBaseType = _stAdditionalBaseType =
				GetTypeVariableName(baseType, null, null, walkInfo);
			_dimensions = new ArrayDataSourceDimension[dimensions.Count];
			dimensions.CopyTo(_dimensions);

			// An element type already in the list is skipped, unless bLookInside forces it to be
			// built and walked again.
			if (bLookInside || !gtl.Contains(stAdditionalBaseType)) {
				SymbolTypeItem subitem = new SymbolTypeItem();
				subitem.SetTypeData(baseType, null, null, walkInfo);
				subitem.AddTypeNodes(walkInfo, gtl, bLookInside);
				if (baseType is IUserdefType) {
					int iSignatureId = ((IUserdefType)baseType).SignatureId;
					ISignature signBase = walkInfo.Scope[iSignatureId];
					AttributesTransferrer.CopyAttributes(subitem, signBase);
				}
				gtl.AddTypeIfNew(stAdditionalBaseType, subitem);
			}
		}

		private void AddTypeNodesEnum(WalkCompileContextInfo walkInfo, GeneratedTypeList gtl, bool bLookInside)
		{
			Debug.Assert(_typeInfo.TypeClass == TypeClass.Enumeration);
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4)) {
				// old projects was not conform with IEC-Std.
				// relevant enums are created by library Client_NG.lib.
				// It's not allowed to overide such enums.
				return;
			}

			ISignature[] signatures = walkInfo.Scope.FindSignature(_typeInfo.AsString);
			if (signatures != null && signatures.Length == 1) {
				ISignature signature = signatures[0];
				if (_typeInfo.BaseType != null) {
					_stAdditionalBaseType = _typeInfo.BaseType.ToString();
				}
				// Only the qualified-only attribute is carried over from the signature here; other
				// signature attributes are not transferred by this method.
				if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY)) {
					AddAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY);
				}
				
				foreach (IVariable variable in signature.All) {
					string expression = (variable.Initial != null ? variable.Initial.ToString() : null);
					EnumDeclarationItem enumItem = new EnumDeclarationItem(variable.OrgName, expression);
					AddItem(enumItem);
				}
			}
		}

		/// <summary>
		/// Creates one child path item per member variable, registers each member's type in the
		/// list, then reorders the list for selections. Base classes are handled by version: under
		/// GE_V34_1 the parent is registered as a separate type item, while older versions flatten
		/// the inherited variables into vars.
		/// </summary>
		private void AddTypeNodesUserdef(WalkCompileContextInfo walkInfo, GeneratedTypeList gtl, bool bLookInside)
		{
			Debug.Assert(_typeInfo.TypeClass == TypeClass.Userdef);
			int iSignatureId = _typeInfo.SignatureId;
			ISignature signature = walkInfo.Scope[iSignatureId];
			// Only the older versions keep the textual declaration; with GE_V34_1, _stDecl is left
			// untouched.
			if (!CompilerVersions.GE_V34_1) {
				_stDecl = Common.FindTextDeclOfSign(signature);
			}
			IVariable[] vars = signature.All;

			ISignature signBase = walkInfo.Scope[signature.BaseSignatureId];
			// Used as a set of inherited variables. Their items are tagged IgnoreDutGeneration,
			// and it is filled only in the older, flattening branch.
			Hashtable htDirect = new Hashtable(); // IVariable -> null

			if (signBase != null) {
				if (CompilerVersions.GE_V34_1) {
					// Signatures marked OriginalDataSourceType are skipped, so no parent item is
					// registered for them and _stAdditionalBaseType keeps its previous value.
					if (!signature.HasAttribute("OriginalDataSourceType")) {
						// Das ist eine von einer anderen abgeleitete Klasse
						// den Type strukturiert aufbauen

						// eintragen in die Zergliederungsliste		
						TypeDeriver deriver = new TypeDeriver(walkInfo);
						// Underscores are dropped from the descriptor name, e.g. a derived parent
						// name "FB_Base" gives the key "T_FBBase".
						_stAdditionalBaseType = deriver.DeriveType(signBase);
						string stTypeVariableName = GetTypeVariableName(_stAdditionalBaseType);
						if (bLookInside || !gtl.Contains(stTypeVariableName)) {
							// nimmt bereits von der Vater-Klasse hinzugekommene nicht mehr auf, 
							// es sind aber auch alle illegal weil gleichen Namens
							SymbolTypeItem item = new SymbolTypeItem();
							item.SetUserdefTypeData(signBase.Id, walkInfo);
							item.AddTypeNodes(walkInfo, gtl, bLookInside);
							AttributesTransferrer.CopyAttributes(item, signBase);
							gtl.AddTypeIfNew(stTypeVariableName, item);
						}
					}
				}
				else {	// bis einschlieﬂlich Version 3.4
					// alle Variablen des FBs kopieren, auch die, die nur geerbt wurden
					ArrayList vecVars = new ArrayList();
					// vars becomes the own variables followed by the inherited ones. In this
					// branch, properties whose name and type repeat are then filtered by
					// DuplicatePropertyVariableChecker.
					vecVars.AddRange(signature.All); // geht auch bei out-param
					vecVars.AddRange(signBase.All); // geht auch bei out-param
					vars = new IVariable[vecVars.Count];
					vecVars.CopyTo(vars);
					vecVars.Clear();

					foreach (IVariable varBase in signBase.All) {
						htDirect[varBase] = null;
					}
				}
			}

			// The last variable by memory offset is computed at most once per call. The duplicate
			// checker and the ignore path share it through the ref parameters.
			DuplicatePropertyVariableChecker duplicatePropertyVariableChecker = new DuplicatePropertyVariableChecker();
			bool bLastVarDetermined = false;
			IVariable lastVar = null;
			foreach (IVariable var in vars) {
				// don't add other selected vars
				if (_bSelection && FindVariablePathItem(var.OrgName) == null) {
					continue;
				}

				if (!CompilerVersions.GE_V34_1 &&
					duplicatePropertyVariableChecker.Ignore(this, walkInfo, var, vars, ref lastVar, ref bLastVarDetermined)) {
					continue;
				}

				// Ignored variables still pass through CheckedIgnoreOfLastVariable, so the one at
				// the highest offset can still give a placeholder item.
				if (Utilities.IsVariableToIgnore(var, walkInfo.CompileContext)) {
					// we have still to ensure to create at least one VariablePathItem if all
					// variables are declared with UntransferableVariable.
					// Otherwise we may have no FB for instancing, yielding an error in V2-downloads.
					// (S.#3429)
					if (!bLastVarDetermined) {
						lastVar = FindLastVariable(vars);
						bLastVarDetermined = true;
					}
					CheckedIgnoreOfLastVariable(walkInfo, var, lastVar);
					continue;
				}

				// Computed before any item exists, because the selection branch stores it as the
				// item's BaseType and it is the key for the type list below.
				string stTypeVariableName = GetTypeVariableName(var.CompiledType, signature, var, walkInfo);
				bool bIgnorePropertyVariable = false;

				PropertyInformation propertyInformation = GetOptionalPropertyInfo(var, signature);
				Debug.Assert(propertyInformation != null);
				// A monitored property is first reported to the collector and then checked against
				// base classes. If a base class already declares it, the item is kept but tagged
				// IgnorePropertyVariable.
				if (propertyInformation.IsMonitoredProperty) {
					walkInfo.TypesInformationCollector.PropertyFound(var, signature);
					if (walkInfo.TypesInformationCollector.IsPropertyDeclaredInBaseClass(var, signature)) {
						bIgnorePropertyVariable = true;
					}
				}

				VariablePathItemBase item = null;
				if (!_bSelection) {
					// A constant gets a ConstantVariablePathItem only when its type class is a
					// base type and its initial value evaluates to non-null. Otherwise item stays
					// null, but the member's type is still registered below.
					if (var.HasFlag(VarFlag.Constant)) {
						if (Common.IsBaseType(var.CompiledType.Class)) {
							string expression = Common.EvaluateConstantExpression(walkInfo, signature.Id, var.Initial);
							if (expression != null) {
								item = new ConstantVariablePathItem(walkInfo, signature, var, expression, var.OrgName, "");
							}
						}
					}
					else {
						item = new VolatileVariablePathItem(walkInfo, signature, var, var.OrgName, "", true);
					}

					if (item != null) {
						// A DataSource attribute on the variable sets the item's access right from
						// the attribute value.
						if (var.HasAttribute("DataSource")) {
							item.AccessRight = Common.GetAccessRight(var.GetAttributeValue("DataSource"));
						}
						if (htDirect.ContainsKey(var)) {
							item.AddAttribute("IgnoreDutGeneration", string.Empty);
						}
						if (bIgnorePropertyVariable) {
							item.AddAttribute("IgnorePropertyVariable");
						}
						AddItem(item);
					}
				}
				else {
					// Property: Selection del dutbeschreibung auf Ursprungsvariable.
					VolatileVariablePathItem vvpi = FindVariablePathItem(var.OrgName) as VolatileVariablePathItem;
					// Refreshes the existing item's offset, monitoring type and descriptor name.
					// It also adds or removes IgnorePropertyVariable to match the base-class
					// check, so repeated walks keep the tag current.
					if (vvpi != null) {
						item = vvpi;
						vvpi.Offset = var.DataLocation.Offset;
						vvpi.PropertyInfo = propertyInformation.MonitoringType;
						vvpi.BaseType = stTypeVariableName;
						if (bIgnorePropertyVariable) {
							if (!item.HasAttribute("IgnorePropertyVariable")) {
								item.AddAttribute("IgnorePropertyVariable", string.Empty);
							}
						}
						else {
							if (item.HasAttribute("IgnorePropertyVariable")) {
								item.RemoveAttribute("IgnorePropertyVariable");
							}
						}
					}
				}

				// The member's type item is built when it is not yet listed, or when bLookInside
				// is set. Call-monitored properties use PropertySymbolTypeItem; other variables
				// use a plain SymbolTypeItem.
				if (bLookInside || !gtl.Contains(stTypeVariableName)) {
					SymbolTypeItem pseudoItem;
					if (propertyInformation.MonitoringType == PropertyMonitoringState.PropertyMonitoredByCall) {
						pseudoItem = new PropertySymbolTypeItem(propertyInformation);
					}
					else {
						pseudoItem = new SymbolTypeItem();
					}
					pseudoItem.SetTypeData(var.CompiledType, signature, var, walkInfo);
					AttributesTransferrer.CopyAttributes(pseudoItem, var);
					pseudoItem.AddTypeNodes(walkInfo, gtl, bLookInside);

					// For arrays, the list key and the path item's BaseType are taken from the
					// array item's own descriptor name.
					if (pseudoItem.TypeClass == TypeClass.Array && item is VolatileVariablePathItem) {
						((VolatileVariablePathItem)item).BaseType = pseudoItem.BaseType;
						stTypeVariableName = pseudoItem.BaseType;
					}

					gtl.AddTypeIfNew(stTypeVariableName, pseudoItem);
				}
			}

			// The entry with this item's descriptor name is needed for the reorder condition
			// below, which may be true either for this item or for that entry.
			SymbolTypeItem symType = gtl[VariableName];

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0)) {
				// && binds tighter than ||: this applies when this item is selected and not yet
				// moved, or when the listed entry of the same name is. E.g. list [A, this, B]
				// becomes [A, B, this]. If this item is already last, an earlier entry with the
				// same VariableName is moved instead, and nothing moves when there is none.
				if (_bSelection && !_bMovedInArrayList ||
					symType != null && symType.Selection && !symType._bMovedInArrayList) {
					int iPseudoItem = gtl.IndexOf(this);
					int iPreviousItem = -1;
					if (iPseudoItem >= 0 && iPseudoItem < gtl.Count - 1) {
						iPreviousItem = iPseudoItem;
					}
					else {
						for (int i = 0; i < gtl.Count - 1; i++) {
							SymbolTypeItem item = gtl[i];
							if (item.VariableName == VariableName) {
								iPreviousItem = i;
								break;
							}
						}
					}

					if (iPreviousItem >= 0) {
						SymbolTypeItem previousItem = gtl[iPreviousItem];
						if (!previousItem._bMovedInArrayList) {
							gtl.MoveToEnd(iPreviousItem);
							previousItem._bMovedInArrayList = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Requires _typeInfo to be set. It always sets _size first; then only arrays, enumerations
		/// and user-defined types get children, and simple types stop here. The helpers call back
		/// into AddTypeNodes, so nested types are walked depth first.
		/// </summary>
		public void AddTypeNodes(WalkCompileContextInfo walkInfo, GeneratedTypeList gtl, bool bLookInside)
		{
			Debug.Assert(_typeInfo != null);

			_size = _typeInfo.Size(walkInfo.Scope);

			switch (_typeInfo.TypeClass) {
				case TypeClass.Array:
					AddTypeNodesArray(walkInfo, gtl, bLookInside);
					break;
				case TypeClass.Enumeration:
					AddTypeNodesEnum(walkInfo, gtl, bLookInside);
					break;
				case TypeClass.Userdef:
					AddTypeNodesUserdef(walkInfo, gtl, bLookInside);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Finds the property's __GET and __SET sub-signatures by name (e.g. property Speed gives
		/// "__GETSpeed") and stops once both are found. Only a getter with a data location makes
		/// the property call-monitored.
		/// </summary>
		private static PropertyInformation GetPropertyInformation(ISignature signFb, IVariable varProperty)
		{
			Debug.Assert(signFb != null);
			Debug.Assert(varProperty != null);

			ISignature getter = null;
			ISignature setter = null;

			string stGetter = string.Format("__GET" + varProperty.Name);
			string stSetter = string.Format("__SET" + varProperty.Name);

			int offsetGetter = -1;
			int offsetSetter = -1;
			int area = -1;

			foreach (ISignature methodSign in signFb.SubSignatures) {
				if (getter == null && methodSign.Name == stGetter) {
					getter = methodSign;
					if (setter != null) {
						break;
					}
				}
				else if (setter == null && methodSign.Name == stSetter) {
					setter = methodSign;
					if (getter != null) {
						break;
					}
				}
			}

			if (getter != null && getter.FPDataLocation != null) {
				area = getter.FPDataLocation.Area;
				offsetGetter = getter.FPDataLocation.Offset;
			}

			// The area comes from the setter when it has a location, and from the getter
			// otherwise. E.g. a getter at offset 16 and no setter give offsets 16 and -1.
			if (setter != null && setter.FPDataLocation != null) {
				area = setter.FPDataLocation.Area;
				offsetSetter = setter.FPDataLocation.Offset;
			}

			// Without a located getter, even a located setter gives NoProperty.
			if (area == -1 || offsetGetter == -1) {
				// Die Property hat ¸berhaupt keine Callbacks, ist also entweder
				// ungenutzt oder wird direkt in eine Variable gemappt
				return PropertyInformation.NoProperty;
			}

			return new PropertyInformation(PropertyMonitoringState.PropertyMonitoredByCall, area, offsetGetter, offsetSetter);
		}

		/// <summary>
		/// Picks the variable with the highest offset from 0 to int.MaxValue - 1, skipping those
		/// without a data location. The comparison is strict, so ties keep the first. E.g. offsets
		/// {8, -1, 24, 24} select index 2. A null array, or one with no qualifying offset, returns
		/// null.
		/// </summary>
		private static IVariable FindLastVariable(IVariable[] vars)
		{
			if (vars == null) {
				return null;
			}

			const int memOffsUndefined = int.MinValue;

			int iLast = -1;
			int iLastMemOffs = memOffsUndefined;

			for (int i = 0; i < vars.Length; ++i) {
				if (vars[i].DataLocation != null) {
					int memOffs = vars[i].DataLocation.Offset;
					if (memOffs >= 0 && memOffs < int.MaxValue && memOffs > iLastMemOffs) {
						iLastMemOffs = memOffs;
						iLast = i;
					}
				}
			}
			if (iLast < 0) {
				return null;
			}
			return vars[iLast];
		}

		/// <summary>
		/// <para>We once had the effect that types are downloaded without variables.</para>
		/// <para>This occured if all variables in a userdef type are declared with UntransferableVariable</para>
		/// <para>We should ensure that at least one dummy variable is created.</para>
		/// <para>Otherwise the client tries to download a type without variables that fails in strict mode. (S.#3429)</para>
		/// <para>This problem was solved for CV35 or G3527 in VariablePathItemBase.GenerateCode(LanguageModelFactoryBase, LanguageModelHelper, IList, string, string, TypeClass, int, int, ErrorReporter), see ExecuteFreshGeneration.GenerateNonPropertyCodeInVarPathItems and problem ticket 330 (Incomplete listing of Client_offsets_List).</para>
		/// </summary>
		private void CheckedIgnoreOfLastVariable(WalkCompileContextInfo walkInfo, IVariable varCurrent, IVariable varLast)
		{
			// Outside selection mode and with CompilerVersions.GE_V34 only, the ignored variable
			// at the last offset still gets a VolatileVariablePathItem, sized by its compiled type
			// in the current scope.
			if (!_bSelection && (varCurrent == varLast) && CompilerVersions.GE_V34) {
				AddItem(new VolatileVariablePathItem(walkInfo, varCurrent, varCurrent.OrgName, varCurrent.CompiledType.Size(walkInfo.Scope)));
			}
		}

		/// <summary>
		/// Textual form of FillDeclarations, writing one descriptor line. A user-defined type with
		/// children also gets two arrays sized by ChildCount, e.g. 3 children give T_X_Components :
		/// ARRAY[0..2] OF ... and T_X_ComponentsPtr.
		/// </summary>
		[Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
		public void AddDeclarations(StringBuilder sb, IScope scope)
		{
			sb.AppendFormat("\t{0} : {1};\n", VariableName, VariableType);
			if (_tc == TypeClass.Userdef && this.ChildCount > 0) {
				string datatype = CompilerVersions.GE_V34_1 ? "DataItemLeafTreeNodeComponent" : "DataItemLeafTreeNode";
				sb.AppendFormat("\t{0}{1}Components : ARRAY[0..{2}] OF {3};\n", VariableName, NAME_SEPARATOR, this.ChildCount - 1, datatype);
				sb.AppendFormat("\t{0}{1}ComponentsPtr : ARRAY[0..{2}] OF POINTER TO {3};\n", VariableName, NAME_SEPARATOR, this.ChildCount - 1, "Data_Server.SymbolicVarsBase.LeafTreeNode");
			}
		}


		/// <summary>
		/// Must run after AddTypeNodes, because ChildCount and _tc decide whether the two component
		/// arrays are declared. The arrays are sized by all children, while the init code fills
		/// only the entries it does not skip.
		/// </summary>
		internal void FillDeclarations(List<Variable> result)
		{
			Debug.Assert(result != null, "result != null");
			result.Add(new Variable(VariableName, VariableType, VarFlag.Local));
			if (_tc == TypeClass.Userdef && this.ChildCount > 0) {
				string datatype = "DataItemLeafTreeNodeComponent";
				string typestring = string.Format("ARRAY[0..{0}] OF {1}", this.ChildCount - 1, datatype);
				result.Add(new Variable(VariableName + NAME_SEPARATOR + "Components", typestring, VarFlag.Local));
				typestring = string.Format("ARRAY[0..{0}] OF POINTER TO {1}", this.ChildCount - 1, "Data_Server.SymbolicVarsBase.LeafTreeNode");
				result.Add(new Variable(VariableName + NAME_SEPARATOR + "ComponentsPtr", typestring, VarFlag.Local));
			}
		}

		private static bool IsPropertyVar(IVariable var)
		{
			Debug.Assert(var != null);
			if (var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Linear search comparing names without case. foreach casts every child to
		/// VariablePathItemBase, so all children must be of that type.
		/// </summary>
		private VariablePathItemBase FindVariablePathItem(string stName)
		{
			foreach (VariablePathItemBase item in this.GetItems()) {
				if (string.Compare(item.Name, stName, StringComparison.OrdinalIgnoreCase) == 0)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Textual init code for structs: _dwSize starts at 0 and grows by each emitted component's
		/// GetSize() at run time. Component j gets its name address, type descriptor, optional
		/// offset, local offset correction and access rights, and pointer entry j is set to its
		/// address.
		/// </summary>
		[Obsolete("Textual language model is no longer up to date. Use FillInitCodeUserdef instead")]
		private void AddInitcodeUserdef(StringBuilder sb, IScope scope, string stDataSourceName)
		{
			Debug.Assert(_tc == TypeClass.Userdef);

			string stVarComponents = VariableName + NAME_SEPARATOR + "Components";
			string stVarComponentsptr = stVarComponents + "ptr";
			string stTypename = Common.GetFunctionBlockName(stDataSourceName, this.Name, false, true);

			// This zero start is what the per-component _dwSize additions below build on.
			sb.AppendFormat("\t{0}._dwSize := 0;\n", this.VariableName);
			sb.AppendFormat("\t{0}._dwNativeSize := {1};\n", this.VariableName, _size);

			// Neuerung ab V3.4
			// auerhalb von Komponenten
			if (CompilerVersions.GE_V34_1) {
				// Without OriginalDataSourceType the local size is SIZEOF of the generated
				// function block; with it, the stored native size is used.
				if (!this.HasAttribute("OriginalDataSourceType")) {
					sb.AppendLine(string.Format("\t{0}._dwLocalNativeSize := SIZEOF({1});", this.VariableName, stTypename));
				}
				else {
					sb.AppendLine(string.Format("\t{0}._dwLocalNativeSize := {1};", this.VariableName, _size));
				}
				if (!string.IsNullOrEmpty(this._stAdditionalBaseType) && !HasAttribute("DataSourceIgnoreParent")) {
					sb.AppendLine(string.Format("\t{0}._IBaseTypeDesc := {1};", this.VariableName, GetTypeVariableName(this._stAdditionalBaseType)));
				}
			}


			int j = 0;
			foreach (IDataSourceItem item in this.GetItems()) {
				VolatileVariablePathItem vitem = item as VolatileVariablePathItem;
				// Pointer and reference members are skipped only under GE_V34, and unmonitored
				// properties only under GE_V34_1. Because j does not advance for a skipped member,
				// components stay packed.
				if (vitem != null) {
					// Bitmuster nicht auswerten
					if ((CompilerVersions.GE_V34 && (vitem.TypeClass == TypeClass.Pointer || vitem.TypeClass == TypeClass.Reference))) {
						continue;
					}
					// (Automatisches erstellen der Initialisierungsanweisungen fÅr die Komponenten-Arrays eines
					// Baumstrukturelements, nicht aber fÅr Eigenschaft(Property)-Variablen, #3056)
					if (CompilerVersions.GE_V34_1) {
						if (vitem.PropertyInfo == PropertyMonitoringState.PropertyNotMonitored) {
							continue;
						}
					}


					SymbolAccess access = vitem.MapToSymbolAccess(vitem.AccessRight);
					sb.AppendFormat("{0}[{1}]._Father := 0;\n", stVarComponents, j);
					sb.AppendFormat("{0}[{1}]._pstName := ADR('{2}');\n", stVarComponents, j, vitem.Name);
					sb.AppendFormat("{0}[{1}]._ITypeDesc := {2};\n", stVarComponents, j, vitem.BaseType);

					string stAddress;
					// An address is written only for non-property or variable-monitored members
					// with an offset of 0 or more. Call-monitored members never get one.
					if ((vitem.PropertyInfo == default(PropertyMonitoringState)) ||
						(vitem.PropertyInfo == PropertyMonitoringState.PropertyMonitoredByVar)) {
						if (vitem.Offset >= 0) {
							stAddress = vitem.Offset.ToString();
						}
						else {
							stAddress = null;
						}
					}
					else {
						// assumption: nobody uses "stAddress" if PropertyInfo-variable
						//             is PropertyMonitoringState.PropertyMonitoredByCall
						stAddress = null;
					}
					if (!string.IsNullOrEmpty(stAddress)) {
						sb.AppendFormat("{0}[{1}]._pAddress := {2};\n", stVarComponents, j, stAddress);
					}

					// Neue Variablen ab V3.4: Aufrufend
					if (CompilerVersions.GE_V34_1) {
						if (vitem.PropertyInfo == PropertyMonitoringState.PropertyMonitoredByCall ||
							vitem.PropertyInfo == PropertyMonitoringState.PropertyMonitoredByVar) {
							// E.g. member x of FB T with offset 12 gives "__LOCALOFFSET(T.x) / 8 -
							// 12"; without an address the subtraction is left out.
							string stValue = string.Format("__LOCALOFFSET({0}.{1}) / 8", stTypename, vitem.Name);
							string applyOffset = string.Empty;
							if (!string.IsNullOrEmpty(stAddress)) {
								applyOffset = string.Format("- {0}", stAddress);
							}

							sb.AppendFormat("{0}[{1}]._diLocalOffsetCorrection := {2} {3};\n", stVarComponents, j, stValue, applyOffset);
						}
					}

					sb.AppendFormat("{0}[{1}]._accessRights := {2:d};\n", stVarComponents, j, access);
					sb.AppendFormat("\t{0}._dwSize := {0}._dwSize + {1}[{2}]._ITypeDesc.GetSize();\n", VariableName, stVarComponents, j);
					sb.AppendFormat("{0}[{1}] := ADR({2}[{1}]);\n", stVarComponentsptr, j, stVarComponents);
					++j;
				}
			}

			// The count and the pointer-array address are set only when at least one component was
			// emitted.
			if (j > 0) {
				sb.AppendFormat("\t{0}._iComponents := {1};\n", VariableName, j);
				sb.AppendFormat("\t{0}._Components := ADR({0}{1}ComponentsPtr);\n", VariableName, NAME_SEPARATOR);
			}
		}

		/// <summary>
		/// Arrays get the element descriptor, native size, each dimension's range and a total size
		/// of element size times element count. E.g. bounds [1..3] and [0..4] give n = 3 * 5 = 15.
		/// Strings use swap size 0, wide strings 2, and other types their own size.
		/// </summary>
		[Obsolete("Textual language model is no longer up to date. Use FillInitCode instead")]
		public virtual void AddInitcode(StringBuilder sb, IScope scope, string stDataSourceName)
		{
			switch (_tc) {
				case TypeClass.Array:

					sb.AppendFormat("\t{0}._IBaseTypeDesc := {1};\n", VariableName, _stAdditionalBaseType);
					sb.AppendFormat("\t{0}._dwNativeSize := {1};\n", VariableName, _size);
					sb.AppendFormat("\t{0}._iDimensions := {1};\n", VariableName, _dimensions.Length);
					int n = 1;
					for (int i = 0; i < _dimensions.Length; ++i) {
						int ulower = _dimensions[i].LowerBound;
						int uupper = _dimensions[i].UpperBound;
						sb.AppendFormat("\t{0}._Dimension[{1}].MinRange := {2};\n", VariableName, i, ulower);
						sb.AppendFormat("\t{0}._Dimension[{1}].MaxRange := {2};\n", VariableName, i, uupper);
						n *= (uupper - ulower + 1);
					}
					sb.AppendFormat("\t{0}._dwSize := {0}._IBaseTypeDesc.GetSize()*{1};\n", VariableName, n);

					break;
				case TypeClass.Userdef:

					AddInitcodeUserdef(sb, scope, stDataSourceName);
					break;
				case TypeClass.String:
					sb.AppendFormat("\t{0}._typeClass := {1};\n", VariableName, TypeId);
					sb.AppendFormat("\t{0}._dwSize := {1};\n", VariableName, _size);
					sb.AppendFormat("\t{0}._dwSwapSize := 0;\n", VariableName);
					break;
				case TypeClass.WString:
					sb.AppendFormat("\t{0}._typeClass := {1};\n", VariableName, TypeId);
					sb.AppendFormat("\t{0}._dwSize := {1};\n", VariableName, _size);
					sb.AppendFormat("\t{0}._dwSwapSize := 2;\n", VariableName);
					break;
				default:
					sb.AppendFormat("\t{0}._typeClass := {1};\n", VariableName, TypeId);
					sb.AppendFormat("\t{0}._dwSize := {1};\n", VariableName, _size);
					sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", VariableName, _size);
					break;
			}
		}

		#region FillInitCode

		/// <summary>
		/// Statement-building counterpart of AddInitcode that gives the same assignments per type
		/// class. It must run after AddTypeNodes so that _size, _dimensions and the children are
		/// filled.
		/// </summary>
		internal virtual void FillInitCode(ISequenceStatement2 result, LanguageModelHelper lmHelp, string dataSourceName)
		{
			Debug.Assert(result != null, "result != null");
			Debug.Assert(lmHelp != null, "lmHelp != null");
			Debug.Assert(dataSourceName != null, "dataSourceName != null");

			// ACHTUNG der Name Components ist doppelt vorhanden. 1. Variable enth‰lt die Desriptoren.
			// 2. Variable sind die Pointer

			IExpression eType = lmHelp.CreateVarExpr(this.VariableName);

			switch (this._tc) {
				case TypeClass.Array:
					result.AddStatement(lmHelp.CreateAssignToCompo(eType, "_IBaseTypeDesc", lmHelp.CreateVarExpr(_stAdditionalBaseType)));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_dwNativeSize", lmHelp.LIT(_size)));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_iDimensions", lmHelp.LIT(_dimensions.Length)));
					int n = 1;
					for (int i = 0; i < _dimensions.Length; ++i) {
						int ulower = _dimensions[i].LowerBound;
						int uupper = _dimensions[i].UpperBound;

						var rangeExpr = lmHelp.CreateLiteralArrayAccess(lmHelp.CreateCompoAccess(lmHelp.DUP(eType), "_Dimension"), i);

						result.AddStatement(lmHelp.CreateAssignToCompo(rangeExpr, "MinRange", lmHelp.LIT(ulower)));
						result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(rangeExpr), "MaxRange", lmHelp.LIT(uupper)));

						// Element count as the product of (upper - lower + 1) over all dimensions,
						// multiplied at run time by the element descriptor's GetSize().
						n *= (uupper - ulower + 1);
					}

					var access = lmHelp.CreateCompoAccess(lmHelp.DUP(eType), "_IBaseTypeDesc");
					var expr = lmHelp.Builder.CreateOperatorExpression(null, Operator.Times, lmHelp.CreateMethodCallExpression(access, "GetSize"),
						(IExpression)lmHelp.LIT(n));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_dwSize", expr));
					break;
				case TypeClass.Userdef:
					FillInitCodeUserdef(result, lmHelp, dataSourceName);
					break;
				case TypeClass.String:
					// TypeId is parsed as an expression, so _typeClass receives the qualified
					// constant, not a string literal.
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_typeClass", lmHelp.Builder.ParseExpression(this.TypeId, true)));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_dwSize", lmHelp.LIT(_size)));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_dwSwapSize", lmHelp.LIT(0)));
					break;
				case TypeClass.WString:
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_typeClass", lmHelp.Builder.ParseExpression(this.TypeId, true)));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_dwSize", lmHelp.LIT(_size)));
					// WString uses swap size 2 here, as the textual AddInitcode writes.
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_dwSwapSize", lmHelp.LIT(2)));
					break;
				default:
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_typeClass", lmHelp.Builder.ParseExpression(this.TypeId, true)));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_dwSize", lmHelp.LIT(_size)));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eType), "_dwSwapSize", lmHelp.LIT(_size)));
					break;
			}
		}

		/// <summary>
		/// Same sequence as AddInitcodeUserdef, except that the pointer/reference and
		/// unmonitored-property skips and the _dwLocalNativeSize and _IBaseTypeDesc statements
		/// apply without any compiler-version check.
		/// </summary>
		private void FillInitCodeUserdef(ISequenceStatement2 result, LanguageModelHelper lmHelp, string dataSourceName)
		{
			Debug.Assert(result != null, "result != null");
			Debug.Assert(lmHelp != null, "lmHelp != null");
			Debug.Assert(dataSourceName != null, "dataSourceName != null");
			Debug.Assert(_tc == TypeClass.Userdef, "_tc == TypeClass.Userdef");

			IExpression eComponents = lmHelp.CreateVarExpr(this.VariableName + NAME_SEPARATOR + "Components");
			IExpression eComponentsPtr = lmHelp.CreateVarExpr(this.VariableName + NAME_SEPARATOR + "Componentsptr");
			IExpression eTypenameFB = lmHelp.CreateVarExpr(Common.GetFunctionBlockName(dataSourceName, Name, false, true));
			IExpression eNode = lmHelp.CreateVarExpr(this.VariableName);

			result.AddStatement(lmHelp.CreateAssignToCompo(eNode, "_dwSize", lmHelp.LIT(0)));
			result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eNode), "_dwNativeSize", lmHelp.LIT(_size)));

			// The local size is SIZEOF of the generated function-block type, unless
			// OriginalDataSourceType is set, in which case the stored native size is used.
			if (!this.HasAttribute("OriginalDataSourceType")) {
				result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eNode), "_dwLocalNativeSize", lmHelp.Builder.CreateOperatorExpression(null, Operator.SIZEOF, eTypenameFB)));
			}
			else {
				result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eNode), "_dwLocalNativeSize", lmHelp.LIT(_size)));
			}
			if (!string.IsNullOrEmpty(this._stAdditionalBaseType) && !HasAttribute("DataSourceIgnoreParent")) {
				result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eNode), "_IBaseTypeDesc", lmHelp.CreateVarExpr(GetTypeVariableName(this._stAdditionalBaseType))));
			}


			int j = 0;
			foreach (IDataSourceItem item in this.GetItems()) {
				VolatileVariablePathItem vitem = item as VolatileVariablePathItem;
				// Only VolatileVariablePathItem children become components; constants and other
				// children are passed over without using an index.
				if (vitem != null) {
					// Bitmuster nicht auswerten
					if (vitem.TypeClass == TypeClass.Pointer || vitem.TypeClass == TypeClass.Reference) {
						continue;
					}
					// (Automatisches erstellen der Initialisierungsanweisungen fÅr die Komponenten-Arrays eines
					// Baumstrukturelements, nicht aber fÅr Eigenschaft(Property)-Variablen, #3056)
					if (vitem.PropertyInfo == PropertyMonitoringState.PropertyNotMonitored) {
						continue;
					}


					SymbolAccess access = vitem.MapToSymbolAccess(vitem.AccessRight);

					// Index j counts only emitted components, so the descriptor and pointer arrays
					// are filled from 0 without gaps.
					IExpression eSSVComp = lmHelp.CreateLiteralArrayAccess(lmHelp.DUP(eComponents), j);
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eSSVComp), "_Father", lmHelp.LIT(0)));
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eSSVComp), "_pstName", lmHelp.CreateAdrExpression(lmHelp.LIT(vitem.Name)))); ;
					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eSSVComp), "_ITypeDesc", lmHelp.CreateVarExpr(vitem.BaseType)));

					IExpression eAddress = null;
					// A literal offset is used only for non-property or variable-monitored members
					// with an offset of 0 or more; it is null otherwise.
					if (vitem.PropertyInfo == default(PropertyMonitoringState) ||
						vitem.PropertyInfo == PropertyMonitoringState.PropertyMonitoredByVar) {
						if (vitem.Offset >= 0) {
							eAddress = lmHelp.LIT(vitem.Offset);
						}
					}
					else {
						// assumption: nobody uses eAddress if PropertyInfo-variable is PropertyMonitoringState.PropertyMonitoredByCall
						eAddress = null;
					}

					if (eAddress != null) {
						result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eSSVComp), "_pAddress", eAddress));
					}

					// Neue Variablen ab V3.4: Aufrufend
					if (vitem.PropertyInfo == PropertyMonitoringState.PropertyMonitoredByCall ||
						vitem.PropertyInfo == PropertyMonitoringState.PropertyMonitoredByVar) {
						// __LOCALOFFSET({0}.{1}) / 8
						var access1 = lmHelp.CreateCompoAccess(lmHelp.DUP(eTypenameFB), vitem.Name);
						// Builds __LOCALOFFSET(FB.member) / 8, minus the literal address when one
						// was set, matching the text form.
						IExpression eMemOffs = lmHelp.Builder.CreateOperatorExpression(null, Operator.LocalOffset, access1);
						var eDiv = lmHelp.Builder.CreateOperatorExpression(null, Operator.Divide, (IExpression)eMemOffs, (IExpression)lmHelp.LIT(8));
						IExpression eValue = null;
						if (eAddress != null) {
							eValue = lmHelp.Builder.CreateOperatorExpression(null, Operator.Minus, (IExpression)eDiv, lmHelp.DUP(eAddress));
						}
						else {
							eValue = eDiv;
						}

						result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eSSVComp), "_diLocalOffsetCorrection", eValue));
					}

					result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eSSVComp), "_accessRights", lmHelp.LIT((int)access)));

					var accessItypeDesc = lmHelp.CreateCompoAccess(lmHelp.DUP(eSSVComp), "_ITypeDesc");
					var eGetSize = lmHelp.CreateMethodCallExpression(accessItypeDesc, "GetSize");
					var eDestination = lmHelp.CreateCompoAccess(lmHelp.DUP(eNode), "_dwSize");
					// _dwSize := _dwSize + the component descriptor's GetSize(), so the struct
					// size is summed at run time.
					var eTimes = lmHelp.Builder.CreateOperatorExpression(null, Operator.Plus, eDestination, (IExpression)eGetSize);

					result.AddStatement((IStatement)lmHelp.Builder.CreateAssignmentStatement(null, lmHelp.DUP(eDestination), eTimes));

					IExpression eCompoPtr = lmHelp.CreateLiteralArrayAccess(lmHelp.DUP(eComponentsPtr), j);
					result.AddStatement((IStatement)lmHelp.Builder.CreateAssignmentStatement(null, eCompoPtr, lmHelp.CreateAdrExpression(lmHelp.DUP(eSSVComp))));

					j++;
				}
			}
			// With no emitted component, _iComponents and _Components are left unassigned.
			if (j > 0) {
				result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eNode), "_iComponents", lmHelp.LIT(j)));
				result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(eNode), "_Components", lmHelp.CreateAdrExpression(lmHelp.DUP(eComponentsPtr))));
			}
		}

		#endregion

		/// <summary>
		/// Keeps only letters and digits after "T_", dropping dots, underscores, brackets and
		/// spaces. E.g. "ARRAY [0..9] OF INT" becomes "T_ARRAY09OFINT".
		/// </summary>
		public static string GetTypeVariableName(string stTypeName)
		{
			Debug.Assert(stTypeName != null, "stTypeName != null");
			StringBuilder sb = new StringBuilder();
			sb.Append("T" + NAME_SEPARATOR);

			for (int i = 0; i < stTypeName.Length; ++i) {
				if (char.IsLetterOrDigit(stTypeName[i])) {
					sb.Append(stTypeName[i]);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Same naming as the string overload, applied to the qualified name that TypeDeriver
		/// derives from the signature.
		/// </summary>
		public static string GetTypeVariableName(ISignature signature, WalkCompileContextInfo walkInfo)
		{
			TypeDeriver deriver = new TypeDeriver(walkInfo);
			return GetTypeVariableName(deriver.DeriveType(signature));
		}

		/// <summary>
		/// Under GE_V34_1 the qualified name comes from TypeDeriver, otherwise from ToString. A
		/// call-monitored property gets its own name instead: library "Lib", owner "FB_Motor" and
		/// property "Speed" give "_Lib_FB_Motor_Speed_PROPERTY", then "T_LibFBMotorSpeedPROPERTY".
		/// </summary>
		public static string GetTypeVariableName(ICompiledType type, ISignature optDeclaringSignature, IVariable optVar, WalkCompileContextInfo walkInfo)
		{
			Debug.Assert(type != null);

			string stTypeNameQualified;
			if (CompilerVersions.GE_V34_1) {
				TypeDeriver deriver = new TypeDeriver(walkInfo);
				stTypeNameQualified = deriver.DeriveType(type);
			}
			else {
				stTypeNameQualified = type.ToString();
			}

			if (optDeclaringSignature != null && GetOptionalPropertyInfo(optVar, optDeclaringSignature).MonitoringType == PropertyMonitoringState.PropertyMonitoredByCall) {
				string stFullPathOfDeclaringSignature = optDeclaringSignature.LibraryPath + NAME_SEPARATOR + optDeclaringSignature.Name;
				stTypeNameQualified = NAME_SEPARATOR + stFullPathOfDeclaringSignature + NAME_SEPARATOR + optVar.Name + NAME_SEPARATOR + "PROPERTY";
			}

			return GetTypeVariableName(stTypeNameQualified);
		}

		/// <summary>
		/// A null variable, a non-property, or any variable below GE_V34_1 gives NoProperty. A
		/// "variable" monitoring value gives MonitoredByVar, and call monitoring gives call
		/// information only if a signature is given and its getter has a location. All other
		/// properties give NotMonitoredProperty.
		/// </summary>
		public static PropertyInformation GetOptionalPropertyInfo(IVariable optVar, ISignature optSignature)
		{
			if (optVar == null) {
				return PropertyInformation.NoProperty;
			}

			if (CompilerVersions.GE_V34_1 && optVar.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)) {
				if (optVar.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING)) {
					string stType = optVar.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING);

					if (stType == CompileAttributes.ATTRIBUTEVALUE_CALL) {
						if (optSignature != null) {
							PropertyInformation piCur = GetPropertyInformation(optSignature, optVar);
							if (piCur.MonitoringType == PropertyMonitoringState.PropertyMonitoredByCall) {
								return piCur;
							}
						}
					}
					else if (stType == CompileAttributes.ATTRIBUTEVALUE_VARIABLE) {
						return PropertyInformation.MonitoredByVar;
					}
				}
				return PropertyInformation.NotMonitoredProperty;
			}
			return PropertyInformation.NoProperty;
		}

		/// <summary>
		/// Picks the descriptor type used in the declarations. Under GE_V34_1, a struct with a
		/// recorded parent (_stAdditionalBaseType) uses the derived struct descriptor.
		/// </summary>
		protected virtual string GetVariableType()
		{
			if (CompilerVersions.GE_V34_1) {
				switch (_tc) {
					case TypeClass.Array:
						return "Data_Server.SymbolicVarsBase.TypeDesc_Array_Remote";
					case TypeClass.Userdef:
						if (string.IsNullOrEmpty(_stAdditionalBaseType)) {
							return "Data_Server.SymbolicVarsBase.TypeDesc_Struct_Remote";
						}
						else {
							return "Data_Server.SymbolicVarsBase.TypeDesc_Struct_Derived_Remote";
						}
					default:
						return "Data_Server.SymbolicVarsBase.TypeDesc_Simple";
				}

			}
			else {
				return GetVariableTypeOld();
			}
		}

		/// <summary>
		/// Type names used when CompilerVersions.GE_V34_1 is false; these have no parent-aware
		/// struct variant.
		/// </summary>
		private string GetVariableTypeOld()
		{
			switch (_tc) {
				case TypeClass.Array:
					return "Data_Server.SymbolicVarsBase.TypeDesc_Array";
				case TypeClass.Userdef:
					return "Data_Server.SymbolicVarsBase.TypeDesc_Struct";
				default:
					return "Data_Server.SymbolicVarsBase.TypeDesc_Simple";
			}
		}

		/// <summary>
		/// Only the size is taken over from the other item. Debug.Assert is removed from release
		/// builds, so there an item of another type causes NullReferenceException on the field
		/// access.
		/// </summary>
		public void Update(IDataSourceItem itemWithNewData)
		{
			SymbolTypeItem type = itemWithNewData as SymbolTypeItem;
			Debug.Assert(type != null, "other != null");
			_size = type._size;
		}

		#region Nested type: LMMTypeInfo

		/// <summary>
		/// Common view over the two sources of type data, so the walking and naming code need not
		/// know whether it started from a compiled type or a signature.
		/// </summary>
		protected abstract class LMMTypeInfo
		{
			public abstract TypeClass TypeClass { get; }
			public abstract int Size(IScope scope);
			public abstract IArrayType GetAsArrayType();
			public abstract string AsString { get; }
			public abstract ICompiledType BaseType { get; }
			public abstract int SignatureId { get; }
			public abstract string TypeId { get; }
		}

		#endregion

		#region Nested type: LMMCompiledTypeInfo

		/// <summary>
		/// Forwards every query to the compiled type. GetAsArrayType and SignatureId are casts, so
		/// they throw InvalidCastException when the type is not an array or not user-defined.
		/// </summary>
		protected class LMMCompiledTypeInfo : LMMTypeInfo
		{
			private ICompiledType _type;

			public LMMCompiledTypeInfo(ICompiledType type)
			{
				Debug.Assert(type != null, "type != null");
				_type = type;
			}

			public override TypeClass TypeClass
			{
				get { return _type.Class; }
			}

			public override int Size(IScope scope)
			{
				return _type.Size(scope);
			}

			public override IArrayType GetAsArrayType()
			{
				return (IArrayType)_type;
			}

			public override string AsString
			{
				get { return _type.ToString(); }
			}

			public override ICompiledType BaseType
			{
				get { return _type.BaseType; }
			}

			public override int SignatureId
			{
				get { return ((IUserdefType)_type).SignatureId; }
			}

			public override string TypeId
			{
				get { return GetTypeId(_type); }
			}
		}
		#endregion

		#region Nested type: LMMSignatureBasedTypeInfo

		/// <summary>
		/// Always reports Userdef and derives the qualified name once, in the constructor. The
		/// array and base-type queries throw InvalidOperationException, so it must not reach array
		/// or enumeration handling.
		/// </summary>
		protected class LMMSignatureBasedTypeInfo : LMMTypeInfo
		{
			private ISignature _sign;
			private string _stTypeNameQualified;

			public LMMSignatureBasedTypeInfo(ISignature sign, WalkCompileContextInfo walkInfo)
			{
				Debug.Assert(sign != null);
				_sign = sign;
				TypeDeriver deriver = new TypeDeriver(walkInfo);
				_stTypeNameQualified = deriver.DeriveType(sign);
			}

			public override TypeClass TypeClass
			{
				get { return TypeClass.Userdef; }
			}

			/// <summary>
			/// The scope is not used; the size comes straight from the signature.
			/// </summary>
			public override int Size(IScope scope)
			{
				return _sign.Size;
			}

			public override IArrayType GetAsArrayType()
			{
				throw new InvalidOperationException("LMMSignatureBasedTypeInfo does not yield an Array Type");
			}

			public override string AsString
			{
				get { return _stTypeNameQualified; }
			}

			public override ICompiledType BaseType
			{
				get { throw new InvalidOperationException("LMMSignatureBasedTypeInfo does not yield a BaseType"); }
			}

			public override int SignatureId
			{
				get { return _sign.Id; }
			}

			public override string TypeId
			{
				get { return "TYPE_STRUCT"; }
			}
		}

		#endregion

		#region Nested type: DuplicatePropertyVariableChecker

		/// <summary>
		/// Created per AddTypeNodesUserdef call and used only when CompilerVersions.GE_V34_1 is
		/// false. It remembers each property variable by name plus type text, compared without
		/// case, so a later property with the same key is skipped.
		/// </summary>
		class DuplicatePropertyVariableChecker
		{
			Dictionary<string, object> _dictIgnoreDupilcatePropertyVars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

			internal bool Ignore(SymbolTypeItem stiCaller, WalkCompileContextInfo walkInfo, IVariable variable, IVariable[] variables, ref IVariable lastVar, ref bool bLastVarDetermined)
			{
				if (IsPropertyVar(variable)) {
					// E.g. property Speed of type INT gives the key "SpeedINT". If it occurs in
					// both the own and the inherited variables, the first is kept and the second
					// is ignored, though it may still yield the last-variable placeholder.
					string stVarName = variable.Name + variable.CompiledType;
					if (_dictIgnoreDupilcatePropertyVars.ContainsKey(stVarName)) {
						if (!bLastVarDetermined) {
							lastVar = FindLastVariable(variables);
							bLastVarDetermined = true;
						}
						stiCaller.CheckedIgnoreOfLastVariable(walkInfo, variable, lastVar);
						return true;
					}
					else {
						_dictIgnoreDupilcatePropertyVars.Add(stVarName, null);
					}
				}
				return false;
			}
		}

		#endregion

	}
}
