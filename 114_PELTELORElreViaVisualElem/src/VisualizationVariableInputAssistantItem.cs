/*
 * One input assistant entry for a visualization variable. It is built either from a visual
 * interface variable or from an identifier found while expanding a parent entry. Name, type, icon
 * and the HTML tooltip come from whichever source is set, and the variable wins if both are
 * present. GetItems expands the entry by looking up its dotted path and wrapping each result as a
 * child that records this path as its parent, so expansion can continue level by level.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

using Operator = PELTELOR.ElreVia.Core.LanguageModel.Operator;

namespace PELTELOR.ElreVia.VisualElem {
	/// <summary>
	/// Summary description for VisualizationVariableInputAssistantItem.
	/// </summary>
	public class VisualizationVariableInputAssistantItem : IInputAssistantItem5 {
		private IVisualInterfaceVariable				_variable		= null;
		private IIdentifierInfo							_ident			= null;
		private bool									_bSelectable	= true;
		private int										_projectHandle;
		private Guid									_objectGuid;
		private string									_stParent		= string.Empty;

		/// <summary>
		/// Example: a bit variable yields "BIT", and a reference type yields "REFERENCE TO "
		/// followed by the type's text. A null variable or type yields an empty string.
		/// </summary>
		public static string GetTypeString(IVariable variable) {
			if(variable == null || variable.Type == null) return string.Empty;
			else if(variable.Type.Class == TypeClass.Bit) return "BIT";
			else if (variable.Type.Class == TypeClass.ReferenceTo)
				return "REFERENCE TO " + variable.Type;
			return variable.Type.ToString();
		}

		/// <summary>
		/// Top-level entry with no parent, so Path equals Name.
		/// </summary>
		public VisualizationVariableInputAssistantItem(IVisualInterfaceVariable variable, int projectHandle, Guid objectGuid) {
			_bSelectable = true;
			_variable = variable;
			_ident = null;
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
		}
		public VisualizationVariableInputAssistantItem(IIdentifierInfo ident, int projectHandle, Guid objectGuid, string stParent) {
			_bSelectable = true;
			_variable = null;
			_ident = ident;
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
			_stParent = stParent;
		}

		#region IInputAssistantItem Members

		public string QualifiedName {
			get {
				// Prefers the original name when the variable exposes one, then the plain variable
				// name, then the identifier name, then an empty string.
				if(_variable is IVisualInterfaceVariable1) return ((IVisualInterfaceVariable1)_variable).OrgName;
				else if(_variable != null) return _variable.Name;
				else if(_ident != null) return _ident.Name;
				else return string.Empty;
			}
		}

		public string Name {
			get {
				return QualifiedName;
			}
		}

		public string Comment {
			get {
				return string.Empty;
			}
		}			
			
		public string HtmlDocumentation {
			get {
				string stIO = string.Empty;

				// The section keyword follows the same precedence as Icon. An identifier without a
				// variable leaves it empty, which gives "()" in the tooltip.
				if(_variable != null) {
					if(Operator.VarInOut == _variable.VariableType) stIO = "VAR_IN_OUT";
					else if(Operator.VarInput == _variable.VariableType) stIO = "VAR_INPUT";
					else if(Operator.VarOutput == _variable.VariableType) stIO = "VAR_OUTPUT";
					else stIO = "VAR";
				}
				else if(_ident != null) {
					if(_ident.Variable != null) {
						if(_ident.Variable.GetFlag(VarFlag.VarIn)) stIO = "VAR_INPUT";
						else if(_ident.Variable.GetFlag(VarFlag.VarOut)) stIO = "VAR_OUTPUT";
						else if(_ident.Variable.GetFlag(VarFlag.VarInOut))stIO = "VAR_IN_OUT";
						else stIO = "VAR";
					}
				}

				LStringBuilder sb = new LStringBuilder();
				sb.AppendLine("<html>");
				sb.AppendLine("<body>");
				sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");

				// For example, this produces "x: INT;", a line break and then "(VAR_INPUT)".
				sb.Append(Name);
				sb.Append(": " + Type);

				sb.Append(";");
				sb.AppendLine("<br>");
				sb.AppendLine("(" + stIO + ")");
				sb.AppendLine("<p>");

				sb.AppendLine(string.Empty);
				sb.AppendLine("</font>");
				sb.AppendLine("</body>");
				sb.AppendLine("</html>");
				return sb.ToString();
			}
		}

		private string Path {
			get {
				// Example: Name "y" under parent "a.b" gives "a.b.y", while a top-level entry uses
				// its name alone.
				if(_stParent == string.Empty) return Name;
				else return _stParent + "." + Name;
			}
		}

		/// <summary>
		/// The foreach casts each result to the identifier-info item type, so a result of any other
		/// kind throws InvalidCastException. Each child keeps this Path, which allows deeper
		/// expansion.
		/// </summary>
		public IInputAssistantItem[] GetItems() {
			List<InputAssistantUtilities.IIntellisenseItem> lstIntellisense = 
				InputAssistantUtilities.GetIntellisenseItems(Path, _projectHandle, _objectGuid, false);

			List<IInputAssistantItem>res = new List<IInputAssistantItem>();
			foreach(InputAssistantUtilities.IdentifierInfoIntellisenseItem item in lstIntellisense)
				res.Add(new VisualizationVariableInputAssistantItem(item.IdentifierInfo, _projectHandle, _objectGuid, Path));
			return res.ToArray();
		}

		public static System.Drawing.Icon s_iconVarInput = InputIcons.InputBoxSmallIcon;
		public static System.Drawing.Icon s_iconVarOutput = InputIcons.VarOutputSmallIcon;
		public static System.Drawing.Icon s_iconInOut = InputIcons.VarInOutSmallIcon;
		public static System.Drawing.Icon s_iconVar = InputIcons.VarSmallIcon;

		public System.Drawing.Icon Icon {
			get {
				// There is no icon when neither source is set or when an identifier has no
				// variable.
				if(_variable == null && _ident == null) return null;
				else if(_variable != null) {
					if(Operator.VarInOut == _variable.VariableType) return s_iconInOut;
					else if(Operator.VarInput == _variable.VariableType) return s_iconVarInput;
					else if(Operator.VarOutput == _variable.VariableType) return s_iconVarOutput;
					else return s_iconVar;
				}
				else if(_ident != null) {
					if(_ident.Variable == null) return null;
					else if(_ident.Variable.GetFlag(VarFlag.VarIn)) return s_iconVarInput;
					else if(_ident.Variable.GetFlag(VarFlag.VarOut)) return s_iconVarOutput;
					else if(_ident.Variable.GetFlag(VarFlag.VarInOut)) return s_iconInOut;
					else return s_iconVar;
				}
				else return null;
			}
		}

		public bool Selectable {
			get {
				return _bSelectable;
			}
			set {
				_bSelectable = value;
			}
		}

		public string Type {
			get {
				if(_variable != null) return _variable.Type;
				else if(_ident != null) return GetTypeString(_ident.Variable);
				else return string.Empty;
			}
		}

		/// <summary>
		/// Adds this entry only if its name is still free, so the first entry with a given name
		/// wins. stAccessPath is not read.
		/// </summary>
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items) {
			if(!items.ContainsKey(Name)) {
				items[Name] = this;
			}
		}

		public bool GetFlag(ItemFlags itemFlag) {
			return false;
		}

		public String GVLPrefix {
			get {return string.Empty;}
		}

		public IDirectVariable Address {
			get {return null;}
		}

		public IPreCompileContext PreCompileContext {
			get {return null;}
		}

		#endregion
		#region IInputAssistantItem2 Members

		public string Namespace {
			get {return null;}
		}

		#endregion

		public string Origin {
			get {return string.Empty;}
		}
	}
}
