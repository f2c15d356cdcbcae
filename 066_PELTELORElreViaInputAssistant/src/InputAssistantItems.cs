/*
 * Defines the nodes of an input-assistant tree that feed completion lists: variables, type
 * members, project-structure nodes, namespaces, keywords, labels, devices and applications. Each
 * node answers display queries such as name, type text, icon, comment and HTML tooltip, and
 * implements AddIntelliSenseItems, which consumes a dotted access path. An empty path or "." adds
 * the node to the shared result dictionary under its name. A path whose first segment matches the
 * node's name is stripped of that segment and handed to each child from GetItems. Grouping nodes
 * may instead forward the path unchanged. Every add first checks ContainsKey, so the first node
 * stored under a key is kept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Completion node backed by an IVariable. Its children are built by the selector's walker from
	/// the variable's type.
	/// </summary>
	internal class VariableInputAssistantItem : InputAssistantItemBase, IVariableInputAssistantItem
	{
		/// <summary>
		/// A null context or variable throws. The type text is computed once here and shared by
		/// Type and HtmlDocumentation; for example, a constant whose GetTypeString yields INT gets
		/// "CONSTANT INT".
		/// </summary>
		public VariableInputAssistantItem(IAPreCompileContext iapcc, IVariable variable, string stName, string stQualifiedName, bool bSelectable, ISignature signTopLevel, ISelector selector, bool bDynamic)
			: base(iapcc, stName, stQualifiedName, bDynamic)
		{
			if(iapcc == null)
			{
				throw new ArgumentNullException("pcc");
			}
			if(variable == null)
			{
				throw new ArgumentNullException("variable");
			}
			_selector = selector;
			_bSelectable = bSelectable;
			_signTopLevel = signTopLevel;
			_variable = variable;
			_stType = Common.GetTypeString(variable);
			if(_variable.GetFlag(VarFlag.CONSTANT))
			{
				_stType = _stType.Insert(0, "CONSTANT ");
			}
		}

		private ISelector Selector
		{
			get
			{
				return _selector;
			}
		}

		public override string Comment
		{
			get
			{
				return _variable.Comment;
			}
		}

		/// <summary>
		/// A non-empty value replaces the generated HTML in HtmlDocumentation; null or empty falls
		/// back to building it from the variable.
		/// </summary>
		internal void SetHtmlDocumentation(string stHtmlDocumentation)
		{
			_stHtmlDocumentation = stHtmlDocumentation;
		}

		public override string HtmlDocumentation
		{
			get
			{
				if(!string.IsNullOrEmpty(_stHtmlDocumentation))
				{
					return _stHtmlDocumentation;
				}
				// The section keyword comes from the first flag that matches, in the order GLOBAL,
				// INOUT, IN, OUT, STATIC, else plain VAR. Qualifiers are then appended in a fixed
				// order, so a global constant retain variable shows "VAR_GLOBAL CONSTANT RETAIN".
				string stVarType = string.Empty;
				if(_variable.GetFlag(VarFlag.GLOBAL))
				{
					stVarType = "VAR_GLOBAL";
				}
				else if(_variable.GetFlag(VarFlag.INOUT))
				{
					stVarType = "VAR_IN_OUT";
				}
				else if(_variable.GetFlag(VarFlag.IN))
				{
					stVarType = "VAR_INPUT";
				}
				else if(_variable.GetFlag(VarFlag.OUT))
				{
					stVarType = "VAR_OUTPUT";
				}
				else if(_variable.GetFlag(VarFlag.STATIC))
				{
					stVarType = "VAR_STAT";
				}
				else
				{
					stVarType = "VAR";
				}
				if(_variable.GetFlag(VarFlag.CONSTANT))
				{
					stVarType += " CONSTANT";
				}
				if(_variable.GetFlag(VarFlag.RETAIN))
				{
					stVarType += " RETAIN";
				}
				if(_variable.GetFlag(VarFlag.PERSISTENT))
				{
					stVarType += " PERSISTENT";
				}

				// Builds the declaration line "Name AT address: type := initial;". The AT and :=
				// parts appear only when Address or Initial is non-null. The section keyword
				// follows in parentheses, then the variable's comment as a paragraph.
				LStringBuilder sb = new LStringBuilder();
				sb.AppendLine("<html>");
				sb.AppendLine("<body>");
				sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");
				sb.Append(_variable.OrgName);
				if(_variable.Address != null)
				{
					sb.Append(" AT " + _variable.Address.ToString());
				}
				sb.Append(": " + _stType);
				if(_variable.Initial != null)
				{
					sb.Append(" := " + _variable.Initial.ToString());
				}
				sb.Append(";");
				sb.AppendLine("<br>");
				sb.AppendLine("(" + stVarType + ")");
				sb.AppendLine("<p>");
				sb.AppendLine(_variable.Comment);
				sb.AppendLine("</font>");
				sb.AppendLine("</body>");
				sb.AppendLine("</html>");
				return sb.ToString();
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				// An icon set through SetIcon wins over any flag-based choice.
				if(_icon != null)
				{
					return _icon;
				}
				if(_variable == null)
				{
					return null;
				}
				// The flag order here differs from HtmlDocumentation: IN is tested before INOUT,
				// so a variable carrying both flags gets the input icon.
				if(_variable.GetFlag(VarFlag.IN))
				{
					return s_iconVarInput;
				}
				else if(_variable.GetFlag(VarFlag.OUT))
				{
					return s_iconVarOutput;
				}
				else if(_variable.GetFlag(VarFlag.INOUT))
				{
					return s_iconInOut;
				}
				else if(_variable.GetFlag(VarFlag.STATIC))
				{
					return s_iconStatic;
				}
				else if(_variable.GetFlag(VarFlag.TEMP))
				{
					return s_iconTemp;
				}
				else if(_variable.GetFlag(VarFlag.ENUM))
				{
					return s_iconEnum;
				}
				else if(_variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) == true)
				{
					// the variable is a property
					if(_variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION) == true)
					{
						// it is a transition
						return s_iconTransition;
					}
					else
					{
						// it is a normal property
						return s_iconProperty;
					}
				}
				return s_iconVar;
			}
		}

		internal void SetIcon(System.Drawing.Icon icon)
		{
			_icon = icon;
		}

		public override bool Selectable
		{
			get
			{
				return _bSelectable;
			}
			set
			{
				_bSelectable = value;
			}
		}

		public override string Type
		{
			get
			{
				return _stType;
			}
		}

		public override IDirectVariable Address
		{
			get
			{
				return _variable.Address;
			}
		}

		public IVariable Variable
		{
			get
			{
				return _variable;
			}
		}

		/// <summary>
		/// A null path adds nothing. Each child reached by the foreach must implement
		/// IInputAssistantItem2, since foreach casts every element to that type.
		/// </summary>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			// At top level the node registers under its plain name. If that name is taken and this
			// node has a namespace, it registers under "Namespace.Name" instead. Example: "x" from
			// namespace A is already stored; this "x" from B adds "B.x". If this "x" is also from
			// A, "A.x" equals the existing item's key and is skipped.
			if(stAccessPath == string.Empty || stAccessPath == ".")
			{
				if(!items.ContainsKey(Name))
				{
					items[Name] = this;
				}
				else if(!string.IsNullOrEmpty(Namespace))
				{
					string stName = Namespace + "." + Name;
					string stNamespaceExisting = string.Empty;
					IInputAssistantItem4 exitingItem = items[Name] as IInputAssistantItem4;
					if(exitingItem != null)
					{
						stNamespaceExisting = exitingItem.Namespace + "." + exitingItem.Name;
					}
					if(!items.ContainsKey(stName) && stName != stNamespaceExisting)
					{
						items[stName] = this;
					}
				}
			}
			else
			{
				// The first segment is compared with the name ignoring case. An exact match strips
				// it plus the dot ("a.b" becomes "b"), or leaves "." when nothing follows ("a"
				// alone). A match only after trimming trailing '[', ']' or '^' passes the whole
				// path unchanged, so "a^.b" reaches the children as "a^.b". Any other first
				// segment ends the search.
				string[] astAccessPath = stAccessPath.Split('.');
				// Special case if access path contains "^" or "[" or "]"
				string stAccessPathWithoutSuffix = astAccessPath[0].TrimEnd('[', ']', '^');
				string stInnerPath = ".";
				// Special case if access path contains "^" or "[" or "]"
				bool bFound = astAccessPath[0].ToUpper() == this.Name.ToUpper();
				bool bFoundWithoutSuffix = stAccessPathWithoutSuffix.ToUpper() == this.Name.ToUpper();
				if(bFound == true)
				{
					if(astAccessPath.Length > 1)
					{
						stInnerPath = stAccessPath.Remove(0, astAccessPath[0].Length + 1);
					}
				}
				// Special case if access path contains "^"
				else if(bFoundWithoutSuffix == true)
				{
					stInnerPath = stAccessPath;
				}
				else
				{
					return;
				}
				IInputAssistantItem[] childItems = this.GetItems();
				foreach(IInputAssistantItem2 childItem in childItems)
				{
					if(childItem != null)
					{
						childItem.AddIntelliSenseItems(stInnerPath, items);
					}
				}
			}
		}

		/// <summary>
		/// Falls back to the context's library path when no origin is stored.
		/// </summary>
		public override string Origin
		{
			get
			{
				if(string.IsNullOrEmpty(_stOrigin))
					return _iapcc.LibraryPath;
				else
					return _stOrigin;
			}
		}

		/// <summary>
		/// A variable without a type has no children to fill; otherwise the walker adds components
		/// for the type using the same context, dynamic setting, top-level signature and selector.
		/// </summary>
		public override void FillChildren()
		{
			if(this.Variable.Type == null)
			{
				return;
			}
			Selector.Walker.FillVariableComponents(this, this.Variable.Type, _iapcc, _bDynamic, _signTopLevel, Selector);
		}

		/// <summary>
		/// gvl is true only when the top-level signature's POU type equals
		/// Operator.stconfigurationqueue. qualifiedonly additionally needs the qualified-only
		/// attribute. Every other flag returns false. Because &amp;&amp; short-circuits,
		/// _signTopLevel is only dereferenced when one of these two flags is asked.
		/// </summary>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			if(itemFlag == ItemFlags.gvl && _signTopLevel.POUType == Operator.stconfigurationqueue)
			{
				return true;
			}
			else if(itemFlag == ItemFlags.qualifiedonly && _signTopLevel.POUType == Operator.stconfigurationqueue && _signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The prefix is the top-level signature's original name, and only when the gvl flag holds;
		/// otherwise null.
		/// </summary>
		public override string GVLPrefix
		{
			get
			{
				if(GetFlag(ItemFlags.gvl))
				{
					return _signTopLevel.OrgName;
				}
				return null;
			}
		}

		private ISignature _signTopLevel;
		private IVariable _variable;
		private string _stType;
		private ISelector _selector;
		private string _stHtmlDocumentation;

		/// <summary>
		/// Icons are loaded once when the type is initialized. s_iconVar is public because
		/// AccessInputAssistantItem uses it as its fallback icon.
		/// </summary>
		public static System.Drawing.Icon s_iconVar = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");
		private static System.Drawing.Icon s_iconVarInput = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarInputSmall.ico");
		private static System.Drawing.Icon s_iconVarOutput = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarOutputSmall.ico");
		private static System.Drawing.Icon s_iconInOut = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarInOutSmall.ico");
		private static System.Drawing.Icon s_iconStatic = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarStatSmall.ico");
		private static System.Drawing.Icon s_iconTemp = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarTempSmall.ico");
		private static System.Drawing.Icon s_iconEnum = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.EnumSmall.ico");
		private static System.Drawing.Icon s_iconTransition = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.TransitionSmall.ico");
		private static System.Drawing.Icon s_iconProperty = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.PropertySmall.ico");

		private System.Drawing.Icon _icon;
		/// <summary>
		/// Defaults to true, but the constructor always overwrites it with its argument.
		/// </summary>
		private bool _bSelectable = true;
	}

	/// <summary>
	/// Completion node for a member reached through a type rather than a declared variable. Its
	/// type text is the type's ToString(), and comment and HTML are empty.
	/// </summary>
	internal class AccessInputAssistantItem : InputAssistantItemBase
	{
		public AccessInputAssistantItem(IAPreCompileContext iapcc, IType baseType, string stName, string stQualifiedName, bool bSelectable, bool bDynamic, 
			ISignature signTopLevel, System.Drawing.Icon icon, ISelector selector, InputAssistantScope assistantScope)
			: base(iapcc, stName, stQualifiedName, bDynamic)
		{
			_baseType = baseType;
			_bSelectable = bSelectable;
			_signTopLevel = signTopLevel;
			_selector = selector;
			// baseType is dereferenced here, so it must not be null. Arrays and structured types
			// use the passed icon or the plain variable icon. Function blocks look up their
			// signature through the scope and use the scope's icon for it. Any other class, or a
			// failed lookup, ends with s_iconVar.
			if(_baseType.Class == TypeClass.Array || _baseType.Class == TypeClass.StructuredType)
			{
				if(icon != null)
				{
					_icon = icon;
				}
				else
				{
					_icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");
				}
			}
			else if(_baseType.Class == TypeClass.FunctionBlock)
			{
				IPreCompileContext usedContext;
				ISignature signBasetype = assistantScope.FindSignature(iapcc.PCC, _baseType, out usedContext);
				if(signBasetype != null)
				{
					_icon = assistantScope.GetIcon(signBasetype);
				}
			}
			if(_icon == null)
			{
				_icon = VariableInputAssistantItem.s_iconVar;
			}
		}

		private ISelector Selector
		{
			get
			{
				return _selector;
			}
		}

		public IType BaseType
		{
			get
			{
				return _baseType;
			}
		}

		public override string Type
		{
			get
			{
				return _baseType.ToString();
			}
		}

		public override bool Selectable
		{
			get
			{
				return _bSelectable;
			}
			set
			{
				_bSelectable = value;
			}
		}

		public override string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		public override string HtmlDocumentation
		{
			get
			{
				return string.Empty;
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			// There is no top-level case: the first segment must equal the name. The trimmed
			// comparison only serves as an early exit, since the exact comparison that follows
			// must also pass. Example with name "p^": "p^.x" gives children "x", while "p.x"
			// passes the trimmed test but then returns.
			string[] astAccessPath = stAccessPath.Split('.');
			// Special case if access path contains "^" or "[" or "]"
			string stAccessPathWithoutSuffix = astAccessPath[0].TrimEnd('[', ']', '^');
			string stNameWithoutSuffix = this.Name.TrimEnd('[', ']', '^');
			if(stAccessPathWithoutSuffix.ToUpper() != stNameWithoutSuffix.ToUpper())
			{
				return;
			}
			string stInnerPath = stAccessPath;
			bool bStop = false;
			// Special case if access path contains "^"
			bool bFound = astAccessPath[0].ToUpper() == this.Name.ToUpper();
			if(true == bFound)
			{
				if(astAccessPath.Length > 1)
				{
					stInnerPath = stAccessPath.Remove(0, astAccessPath[0].Length + 1);
				}
				else
				{
					// When the path ends at this node, such as "p^" with nothing after it, the
					// children are stored directly under their own names instead of being asked to
					// recurse. The first child per name is kept.
					stInnerPath = ".";
					bStop = true;
				}
			}
			else
			{
				return;
			}
			IInputAssistantItem[] childItems = this.GetItems();
			foreach(IInputAssistantItem2 childItem in childItems)
			{
				if(childItem != null)
				{
					if(true == bStop)
					{
						if(false == items.ContainsKey(childItem.Name))
						{
							items[childItem.Name] = childItem;
						}
					}
					else
					{
						childItem.AddIntelliSenseItems(stInnerPath, items);
					}
				}
			}
		}

		public override void FillChildren()
		{
			if(this._baseType == null)
			{
				return;
			}
			Selector.Walker.FillVariableComponents(this, this._baseType, _iapcc, _bDynamic, _signTopLevel, Selector);
		}

		/// <summary>
		/// Only gvl can be true, under the same POU-type test as for variables; qualified-only is
		/// never reported here.
		/// </summary>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			if(itemFlag == ItemFlags.gvl && _signTopLevel.POUType == Operator.stconfigurationqueue)
			{
				return true;
			}
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				if(GetFlag(ItemFlags.gvl))
				{
					return _signTopLevel.OrgName;
				}
				return null;
			}
		}

		private ISignature _signTopLevel;
		private bool _bSelectable;
		private IType _baseType;
		private System.Drawing.Icon _icon;
		private ISelector _selector;
	}

	/// <summary>
	/// Never-selectable grouping node for a project-structure node. The second constructor creates
	/// one with no structure node and no context.
	/// </summary>
	internal class StructuringInputAssistantItem : InputAssistantItemBase
	{
		/// <summary>
		/// The icon is taken from the scope for the given structure node.
		/// </summary>
		public StructuringInputAssistantItem(IAPreCompileContext iapcc, InputAssistantScope assistantScope, ISVNode svNode, bool bLibrary)
			: base(iapcc, svNode.Name, string.Empty, false)
		{
			if(svNode == null)
			{
				throw new ArgumentNullException("svNode");
			}
			_bLibrary = bLibrary;
			_icon = assistantScope.GetIcon(svNode);
			_svNode = svNode;
		}

		public StructuringInputAssistantItem(string stFullName, System.Drawing.Icon icon, bool bLibrary)
			: base(null, stFullName, string.Empty, false)
		{
			_bLibrary = bLibrary;
			_icon = icon;
		}

		public override bool Selectable
		{
			get
			{
				return false;
			}
			set
			{						
			}
		}

		public override string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		public override string Type
		{
			get
			{
				// The type text is the "Application" resource string only when the node's meta
				// object type is assignable to IApplicationObject; every other case, including the
				// second constructor, returns null.
				if(_svNode != null)
				{
					// if passed _svnode is applicationObject, we define the appropriate
					// data type for it
					IMetaObjectStub stub = _svNode.GetMetaObjectStub();
					if(stub != null
						&& typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType)
						)
					{
						return s_stApplicationType;
					}
				}
				return null;
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		public bool Library
		{
			get
			{
				return _bLibrary;
			}
		}

		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			string stInnerPath = stAccessPath;
			// Folder nodes are transparent: the path goes to the children unchanged. Non-folder
			// nodes add themselves at top level. Without a context they stop there; with one they
			// still pass the empty or "." path on, so their children also appear at top level.
			if(_svNode == null || !_svNode.IsFolder)
			{
				if(stAccessPath == string.Empty || stAccessPath == ".")
				{
					if(!items.ContainsKey(Name))
					{
						items[Name] = this;
					}
					if(this._iapcc == null)
					{
						return;
					}
				}
				else
				{
					// A matching first segment is stripped: "App.x" becomes "x" and "App" becomes
					// "". A non-matching segment leaves the path as it was, and it is still
					// forwarded to the children.
					string[] astAccessPath = stAccessPath.Split('.');
					if(astAccessPath[0].ToUpper() == this._stName.ToUpper())
					{
						if(astAccessPath.Length > 1)
						{
							stInnerPath = stAccessPath.Remove(0, astAccessPath[0].Length + 1);
						}
						else
						{
							stInnerPath = stAccessPath.Remove(0, astAccessPath[0].Length);
						}
					}
				}
			}
			IInputAssistantItem[] childItems = this.GetItems();
			foreach(IInputAssistantItem2 childItem in childItems)
			{
				if(childItem != null)
				{
					childItem.AddIntelliSenseItems(stInnerPath, items);
				}
			}
		}

		public override void FillChildren()
		{
		}

		public override bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}

		private System.Drawing.Icon _icon;
		private bool _bLibrary;
		private ISVNode _svNode;

		private static string s_stApplicationType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Application");
	}

	internal class NamespaceInputAssistantItem : InputAssistantItemBase
	{
		/// <summary>
		/// A null context throws and the library path is taken from it. A null or empty namespace
		/// argument takes the context's namespace, but Name keeps the argument as passed. A
		/// non-empty argument becomes both Name and QualifiedName.
		/// </summary>
		public NamespaceInputAssistantItem(IAPreCompileContext iapcc, string stNamespace)
			: base(iapcc, stNamespace, stNamespace,false)
		{
			if(iapcc == null)
			{
				throw new ArgumentNullException("pcc");
			}
			_stPath = iapcc.LibraryPath;
			_stNamespace = stNamespace;
			if (_stNamespace == null || _stNamespace == string.Empty)
			{
				_stNamespace = iapcc.Namespace;
			}
			else
			{
				_stName = _stNamespace;
				_stQualifiedName = _stNamespace;
			}
		}

		public override bool Selectable
		{
			get
			{
				return false;
			}
			set
			{						
			}
		}

		public override string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Shows the "Library" resource string when a library path is known, else an empty string.
		/// </summary>
		public override string Type
		{
			get
			{
				if(!string.IsNullOrEmpty(_stPath))
				{
					return s_stLibraryType;
				}
				return "";
			}
		}

		/// <summary>
		/// A namespace node reports no enclosing namespace of its own.
		/// </summary>
		public override string Namespace
		{
			get
			{
				return string.Empty;
			}
		}

		public override string Origin
		{
			get
			{
				return _stPath;
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			string stInnerPath = stAccessPath;
			// The gate compares with string.Empty only, so a null library path passes it. With an
			// empty path the node stays out of the list and forwards the access path unchanged to
			// its children.
			if(_stPath != string.Empty)
			{		
				if(stAccessPath == string.Empty || stAccessPath == ".")
				{
					if(!items.ContainsKey(Name))
					{
						items[Name] = this;
					}
					if(this._iapcc == null)
					{
						return;
					}
				}
				else
				{
					// Same stripping as the structuring node: "Lib.x" gives "x", "Lib" gives "". A
					// non-matching first segment is forwarded unchanged.
					string[] astAccessPath = stAccessPath.Split('.');
					if(astAccessPath[0].ToUpper() == this._stName.ToUpper())
					{
						if(astAccessPath.Length > 1)
						{
							stInnerPath = stAccessPath.Remove(0, astAccessPath[0].Length + 1);
						}
						else
						{
							stInnerPath = stAccessPath.Remove(0, astAccessPath[0].Length);
						}
					}
				}
			}
			IInputAssistantItem[] childItems = this.GetItems();
			foreach(IInputAssistantItem2 childItem in childItems)
			{
				if(childItem != null)
				{
					childItem.AddIntelliSenseItems(stInnerPath, items);
				}
			}
		}

		public override void FillChildren()
		{
		}

		public override bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}

		private string _stPath;
		private string _stNamespace;

		private static System.Drawing.Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(NamespaceInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.NamespaceSmall.ico");
		private static string s_stLibraryType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Library");
	}

	/// <summary>
	/// Keyword leaf that implements the item interface directly, with fixed answers and no
	/// children, so it can only appear at top level.
	/// </summary>
	internal class ReservedSymbolInputAssistantItem : IInputAssistantItem5
	{
		public ReservedSymbolInputAssistantItem(string stSymbol, string stType)
		{
			if(stSymbol == null)
			{
				throw new ArgumentNullException("stSymbol");
			}
			_stSymbol = stSymbol;
			_stType = stType;
		}

		public bool Selectable
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		public IInputAssistantItem[] GetItems()
		{
			return new IInputAssistantItem[0];
		}

		public string Name
		{
			get
			{
				return _stSymbol;
			}
		}

		public string QualifiedName
		{
			get
			{
				return _stSymbol;
			}
		}

		public string Type
		{
			get
			{
				// A null type given at construction reads as an empty string.
				if(_stType != null)
				{
					return _stType;
				}
				return string.Empty;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			// Any non-empty path other than "." adds nothing, since a keyword has no members.
			if(stAccessPath == string.Empty || stAccessPath == ".")
			{
				if(!items.ContainsKey(Name))
				{
					items[Name] = this;
				}
			}
		}

		public string Namespace
		{
			get
			{
				return string.Empty;
			}
		}

		public string Origin
		{
			get
			{
				return string.Empty;
			}
		}

		public bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		public string GVLPrefix
		{
			get
			{
				return null;
			}
		}

		public IDirectVariable Address
		{
			get
			{
				return null;
			}
		}

		public IPreCompileContext PreCompileContext
		{
			get
			{
				return null;
			}
		}

		public string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		public override string ToString()
		{
			return Name;
		}

		private string _stType;
		private string _stSymbol;
		private static System.Drawing.Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(ReservedSymbolInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.KeywordSmall.ico");
	}

	/// <summary>
	/// Label leaf with the fixed "Label" type text and jump icon; like keywords, it appears only
	/// for an empty or "." path.
	/// </summary>
	internal class LabelInputAssistantItem : IInputAssistantItem2
	{
		public LabelInputAssistantItem(string stLabel)
		{
			if(stLabel == null)
			{
				throw new ArgumentNullException("stSymbol");
			}
			_stLabel = stLabel;
		}

		public bool Selectable
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		public IInputAssistantItem[] GetItems()
		{
			return new IInputAssistantItem[0];
		}

		public string Name
		{
			get
			{
				return _stLabel;
			}
		}

		public string QualifiedName
		{
			get
			{
				return _stLabel;
			}
		}

		public string Type
		{
			get
			{
				return s_stType;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			if(stAccessPath == string.Empty || stAccessPath == ".")
			{
				if(!items.ContainsKey(Name))
				{
					items[Name] = this;
				}
			}
		}

		public string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		private string _stLabel;
		private static System.Drawing.Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LabelInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.JumpSmall.ico");
		private static string s_stType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Label");
	}

	/// <summary>
	/// Grouping node for a device that never adds itself; every path, including an empty one, goes
	/// unchanged to its children.
	/// </summary>
	internal class DeviceInputAssistantItem : InputAssistantItemBase
	{
		public DeviceInputAssistantItem(string stName, string stQualifiedName)
			: base(null, stName, stQualifiedName, false)
		{
		}

		public override string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		public override bool Selectable
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public override string Type
		{
			get
			{
				return null;
			}
		}

		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			IInputAssistantItem[] childItems = this.GetItems();
			foreach(IInputAssistantItem2 childItem in childItems)
			{
				if(childItem != null)
				{
					childItem.AddIntelliSenseItems(stAccessPath, items);
				}
			}
		}

		public override void FillChildren()
		{
		}

		public override bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}

		private static System.Drawing.Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DeviceInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.DeviceSmall.ico");
	}

	/// <summary>
	/// Device node whose children are collected through AddItem rather than a fill step. A null
	/// name, qualified name or added item throws.
	/// </summary>
	public class DeviceInputAssistantItemNonUnique : IInputAssistantItem3
	{
		public DeviceInputAssistantItemNonUnique(string stName, string stQualifiedName)
		{
			if(stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			if(stQualifiedName == null)
			{
				throw new ArgumentNullException("stQualifiedName");
			}
			_stName = stName;
			_stQualifiedName = stQualifiedName;
		}
		
		public void AddItem(IInputAssistantItem item)
		{
			if(item == null)
			{
				throw new ArgumentNullException("item");
			}
			if(_items == null)
			{
				// The list is created on the first AddItem, so ItemCount is 0 and GetItems returns
				// an empty array until then.
				_items = new LList<IInputAssistantItem>();
			}
			_items.Add(item);
		}

		public int ItemCount
		{
			get
			{
				if(_items != null)
				{
					return _items.Count;
				}
				return 0;
			}
		}

		public IInputAssistantItem[] GetItems()
		{
			if(_items != null)
			{
				// Returns a fresh array each call, so changes to it do not reach the stored list.
				IInputAssistantItem[] children = new IInputAssistantItem[_items.Count];
				_items.CopyTo(children, 0);
				return children;
			}
			else
			{
				return new IInputAssistantItem[0];
			}
		}

		public string Name
		{
			get
			{
				return _stName;
			}
		}

		public string QualifiedName
		{
			get
			{
				return _stQualifiedName;
			}
		}

		public string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		public string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		public bool Selectable
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public string Type
		{
			get
			{
				return null;
			}
		}

		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			// At top level the node adds itself if the key is free. If the name is already taken,
			// nothing is added and the children are not visited.
			if(stAccessPath == string.Empty || stAccessPath == ".")
			{
				if(!items.ContainsKey(Name))
				{
					items[Name] = this;
					return;
				}
			}
			else
			{
				string[] astAccessPath = stAccessPath.Split('.');
				// The comparison ignores case, so upper-casing Name does not change the result. A
				// match strips the segment ("Dev.x" becomes "x", "Dev" becomes "") and recurses
				// into the children. A mismatch adds nothing.
				if(string.Equals(astAccessPath[0], Name.ToUpper(), StringComparison.InvariantCultureIgnoreCase))
				{
					string stInnerPath;
					if(astAccessPath.Length > 1)
					{
						stInnerPath = stAccessPath.Remove(0, astAccessPath[0].Length + 1);
					}
					else
					{
						stInnerPath = stAccessPath.Remove(0, astAccessPath[0].Length);
					}
					IInputAssistantItem[] childItems = this.GetItems();
					foreach(IInputAssistantItem2 childItem in childItems)
					{
						if(childItem != null)
						{
							childItem.AddIntelliSenseItems(stInnerPath, items);
						}
					}
				}
			}
		}

		public string Origin
		{
			get
			{
				return null;
			}
		}

		private string _stName;
		private string _stQualifiedName;
		private LList<IInputAssistantItem> _items;

		private static System.Drawing.Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(DeviceInputAssistantItemNonUnique), "PELTELOR.ElreVia.InputAssistant.Resources.DeviceSmall.ico");
	}

	/// <summary>
	/// Grouping node for an application that never adds itself; the path goes unchanged to its
	/// children, as with DeviceInputAssistantItem.
	/// </summary>
	internal class ApplicationInputAssistantItem : InputAssistantItemBase
	{
		public ApplicationInputAssistantItem(string stName, string stQualifiedName)
			: base(null, stName, stQualifiedName, false)
		{
		}

		public override string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		public override bool Selectable
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public override string Type
		{
			get
			{
				return null;
			}
		}

		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if(stAccessPath == null)
			{
				return;
			}
			IInputAssistantItem[] childItems = this.GetItems();
			foreach(IInputAssistantItem2 childItem in childItems)
			{
				if(childItem != null)
				{
					childItem.AddIntelliSenseItems(stAccessPath, items);
				}
			}
		}

		public override void FillChildren()
		{
		}

		public override bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}

		private static System.Drawing.Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(ApplicationInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.ApplicationSmall.ico");
	}
}
