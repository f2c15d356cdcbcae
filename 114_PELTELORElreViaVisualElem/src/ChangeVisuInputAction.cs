/*
 * Stores one "change main visualization" input action, whose _type picks one of four modes: a
 * fixed visualization name (_stAssign), an expression (_stAssignExpr), next or previous. The
 * editor control fills the object through Save and is filled back through Load. GenerateSTCode
 * turns the mode into ST text that calls the visu manager. For integrated execution, GetVariables
 * builds the one input variable that Execute later reads. Search/replace, rename, refactoring,
 * snippet and web XML members each act only on the field that the current _type uses.
 * AfterDeserialize fills _stAssign from the older stored "Assign" value when the newer one was not
 * loaded.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Class represents the input action 'change_visu':
	///		- assign2main_vis
	///		- nextmain_vis
	///		- previousmain_vis
	/// </summary>
	[TypeGuid("{B4C3A27B-74E5-4A67-BFA9-12F8C8CDA31F}")]
	[StorageVersion("3.3.0.0")]
	public class ChangeVisuInputAction : GenericObject2, IInputAction, IInputActionReferencesVisualizations, IFindReplace, IIntegratedVisuInputAction, IInputAction2,
		IInputAction3, IInputAction4, IInputActionSupportsRefactoring, IInputActionUsesCodeLiteral, IInputActionSupportsGenericRefactoring
	{
		#region Fields
		/// <summary>
		/// Expression text used only when _type is AssignExpression; it starts empty and its setter
		/// rejects null.
		/// </summary>
		[DefaultSerialization("AssignExpr")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageVersion("3.3.0.0")]
		private string _stAssignExpr = string.Empty;

		/// <summary>
		/// Older stored form of the fixed name, possibly dotted with an application prefix;
		/// CompilerVersionDependentAssign returns it for compilers below 3.3, and Save sets it to
		/// null.
		/// </summary>
		[DefaultSerialization("Assign")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageVersion("3.3.0.0")]
		private string _stAssignOld = string.Empty;

		/// <summary>
		/// Starts null so that, if loading leaves it null, AfterDeserialize can derive it from
		/// _stAssignOld.
		/// </summary>
		[DefaultSerialization("Assign33")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageVersion("3.3.0.0")]
		private string _stAssign = null;
		
		/// <summary>
		/// Selects which field every member works with; Next and Previous use neither string.
		/// </summary>
		[DefaultSerialization("Type")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageVersion("3.3.0.0")]
		private ChangeVisuType _type = ChangeVisuType.Assignment;
		#endregion

		#region Construction
		public ChangeVisuInputAction()
			: base()
		{
		}

		/// <summary>
		/// The enum cast keeps the underlying number, so ChangeType members map to ChangeVisuType
		/// by value, not by name.
		/// </summary>
		public ChangeVisuInputAction(ChangeType type, string stAssign, string stAssignExpression)
			: base()
		{
			_stAssign = stAssign;
			_stAssignExpr = stAssignExpression;
			_type = (ChangeVisuType)type;
		}
		#endregion

		public override void AfterDeserialize() 
		{
			base.AfterDeserialize();
			// Example: an old value "A.B.Visu" splits into three parts and becomes "Visu"; "Visu"
			// or "App.Visu" is copied whole.
			if (_stAssign == null && _stAssignOld != null)
			{
				string[] stParts = _stAssignOld.Split('.');
				if (stParts.Length == 3)
				{
					_stAssign = stParts[2];
				}
				else
					_stAssign = _stAssignOld;
			}
		}

		/// <summary>
		/// For Assignment this returns _stAssign as is, which can be null if it was never set.
		/// </summary>
		public override string ToString()
		{
			if (_type == ChangeVisuType.AssignExpression)
				return _stAssignExpr;
			else if (_type == ChangeVisuType.Assignment)
				return _stAssign;
			else
				return _type.ToString();
		}

		internal ChangeVisuType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		internal string AssignExpr
		{
			get { return _stAssignExpr; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("AssignExpr");
				_stAssignExpr = value;
			}
		}

		internal string Assign
		{
			get { return _stAssign; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("Assign");

				_stAssign = value;
			}
		}

		#region IInputAction - Member
		/// <summary>
		/// Loads the control.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="elem">The element.</param>
		public void Load(Control control, IVisualElem elem)
		{
			if (elem == null)
				throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
			// Delegates to the four-argument overload, taking the owning object GUID from the
			// element.
			this.Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
		}

		/// <summary>
		/// Save control's content to input action object
		/// </summary>
		/// <param name="control">Control to be saved</param>
		public void Save(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is ChangeVisuInputActionControl))
				throw new ArgumentException("control");

			// Clearing _stAssignOld makes CompilerVersionDependentAssign return _stAssign from now
			// on, whatever the compiler version.
			ChangeVisuInputActionControl crvControl = (ChangeVisuInputActionControl)control;
			_stAssign = crvControl.AssignValue;
			_stAssignOld = null;
			_stAssignExpr = crvControl.AssignExpressionValue;
			_type = crvControl.TypeOf;
		}

		/// <summary>
		/// Generates the ST code.
		/// </summary>
		/// <param name="data">The data.</param>
		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			// Default client data variable name, replaced when the generation data implements
			// IInputCodeGenerationData2.
			string stClientData = "pClientData";

			IInputCodeGenerationData2 data2 = data as IInputCodeGenerationData2;
			if (data2 != null)
				stClientData = data2.SpecialVariables.ClientDataVariable;

			ILibraryIdentifiers libIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
			System.Diagnostics.Debug.Assert(libIdentifiers != null);

			StringBuilder sb = new StringBuilder(200);
			sb.Append("{implicit on}\r\n");
			switch (_type)
			{
				case ChangeVisuType.AssignExpression:
					// Example: BasePosition 42 yields "{p 42}" placed directly before the
					// expression, giving "....SetMainVisu(pClientData, {p 42}expr);".
					string pos = string.Format("{{p {0}}}", data.BasePosition);
					sb.AppendFormat("{0}.SetMainVisu({1}, {2}{3});\r\n", libIdentifiers.VisuManagerItf, stClientData, pos, _stAssignExpr);
					break;

				case ChangeVisuType.Assignment:
					// The compile-time existence checks use the version-dependent name, while the
					// SetMainVisu call below always passes _stAssign.
					string stVisu = this.CompilerVersionDependentAssign;

					string stWarning = string.Format(Strings.VisuNotExistingPattern, stVisu);
					string stAdditionalErrorMessageForILLessThan34 = string.Empty;
					// For 3.4 and later compilers, an ELSIF branch adds a warning when the
					// visualization instance variable is not defined.
					if (CompilerVersions.GE_34)
					{
						stAdditionalErrorMessageForILLessThan34 = string.Format(
							"\r\n{{ELSIF NOT defined (variable:{0})}}\r\n{{warning '{1}' show_compile}}\r\n",
							VisuInstanceNameBuilder.BuildInstanceName(data, stVisu),
							string.Format(Strings.VisuNotInstantiatedOnPlcPattern, stVisu));
					}
					// Example: for "Visu1" this emits {IF NOT defined(pou:Visu1 plus the visu FB
					// extension)}, the warning, the optional ELSIF branch and {END_IF}.
					sb.AppendFormat("{{IF NOT defined(pou:{0})}}\r\n{{warning '{1}' show_compile}}{2}\r\n{{END_IF}}\r\n",
						this.GetNameWithoutAppSpec(stVisu) + Constants.VISU_FB_EXTENSION, stWarning, stAdditionalErrorMessageForILLessThan34);

					// The fixed name is passed as a single-quoted string literal.
					sb.AppendFormat("{0}.SetMainVisu({1}, '{2}');\r\n", libIdentifiers.VisuManagerItf, stClientData, _stAssign);
					break;

				case ChangeVisuType.Next:
					sb.AppendFormat("{0}.NextMainVisu({1});\r\n", libIdentifiers.VisuManagerItf, stClientData);
					break;

				case ChangeVisuType.Previous:
					sb.AppendFormat("{0}.LastMainVisu({1});\r\n", libIdentifiers.VisuManagerItf, stClientData);
					break;
			}
			sb.Append("{implicit off}\r\n");
			return sb.ToString();
		}
		#endregion

		#region ICodeContainer members
		/// <summary>
		/// Returns the searchable text blocks.
		/// </summary>
		/// <returns>Array of SearchableTextBlock structures.</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// One block for the two naming modes and an empty array for Next and Previous;
			// PositionOffsets stays zero-filled.
			SearchableTextBlock[] stArray = new SearchableTextBlock[1];
			if (_type == ChangeVisuType.AssignExpression)
			{
				stArray[0] = new SearchableTextBlock();
				stArray[0].Text = _stAssignExpr;
				stArray[0].PositionIds = new long[2];
				stArray[0].PositionIds[0] = -1;
				stArray[0].PositionIds[1] = 0;
				stArray[0].PositionOffsets = new int[2];
			}
			else if (_type == ChangeVisuType.Assignment)
			{
				stArray[0] = new SearchableTextBlock();
				stArray[0].Text = _stAssign;
				stArray[0].PositionIds = new long[2];
				stArray[0].PositionIds[0] = -1; // only the input action marker meta object is responsible
				stArray[0].PositionIds[1] = 0;
				stArray[0].PositionOffsets = new int[2];
			}
			else
				stArray = new SearchableTextBlock[0];

			return stArray;
		}

		/// <summary>
		/// Replaces text inside a SearchableTextBlock.
		/// <para>Cannot handle replacements across text block boundaries.</para>
		/// </summary>
		/// <param name="nPosition">Current position in Code Editor of the text to be replaced</param>
		/// <param name="nLength">length of text to replace</param>
		/// <param name="stReplacement">replacement text</param>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long nLine;
			short nColumn;
			// Only the column is used, because each block holds a single string. Example: "Visu1",
			// column 4, length 1, replacement "2" gives "Visu2". String.Remove throws when column
			// plus length runs past the end of the text.
			PositionHelper.SplitPosition(nPosition, out nLine, out nColumn);
			if (_type == ChangeVisuType.AssignExpression)
			{
				string stText = _stAssignExpr;
				stText = stText.Remove(nColumn, nLength);
				stText = stText.Insert(nColumn, stReplacement);
				_stAssignExpr = stText;
			}
			else if (_type == ChangeVisuType.Assignment)
			{
				string stText = _stAssign;
				stText = stText.Remove(nColumn, nLength);
				stText = stText.Insert(nColumn, stReplacement);
				_stAssign = stText;
			}
		}

		/// <summary>
		/// Gets the referenced visu names.
		/// </summary>
		/// <value>The referenced visu names.</value>
		public string[] ReferencedVisuNames
		{
			get
			{
				// This does not check _type, so any non-empty stored name is reported even in Next
				// or Previous mode; a null or empty name gives an empty array.
				string stWithoutAppSpec = this.CompilerVersionDependentAssign;
				if(stWithoutAppSpec != null && stWithoutAppSpec.Length > 0)
					return new string[]{stWithoutAppSpec};

				return new string[] { };
			}
		}

		/// <summary>
		/// For compiler versions less than 3.3 the AppSpec is always included in the assigns
		/// </summary>
		private string GetNameWithoutAppSpec(string st)
		{
			// For 3.3 and later the name is unchanged. Otherwise "App.Visu" (two parts) is kept
			// whole, while "Visu" gives "Visu" and "A.B.Visu" gives "Visu", the last part.
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
				return st;

			// AppSpec.SPName? -> the AppSpec needs to be taken away
			string[] stParts = st.Split('.');
			if (stParts.Length == 0)
				return string.Empty;
			else if (stParts.Length == 2)
				return st;
			else
				return stParts[stParts.Length - 1];
		}

		private string CompilerVersionDependentAssign
		{
			get
			{
				// Members of AppSpec are referenced as AppSpec name + "." + member name
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0) || // 3.3 and above
					_stAssignOld == null)	// only for applications upgraded from ElreVia 2.3
					return _stAssign;

#pragma warning disable 0618
				return _stAssignOld;
#pragma warning restore 0618
			}
		}
		#endregion

		#region IIntegratedVisuInputAction

		/// <summary>
		/// Nothing needs preparing; Available returns the default value and Message returns an
		/// empty string.
		/// </summary>
		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
		}

		public IIntegratedVisuInputActionAvailability Available
		{
			get { return default(IIntegratedVisuInputActionAvailability); }
		}

		public string Message
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// Returns null for Next and Previous or for an empty value. Otherwise it returns one
		/// string variable: "Visu1" becomes "'Visu1'", and an expression is passed through
		/// unchanged.
		/// </summary>
		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			IInputVariable[] interimResult = null;
			string stValue = null;
			switch (_type)
			{
				case ChangeVisuType.Assignment:
					stValue = string.Format("'{0}'", _stAssign); // and we don't check for the 255 characters limit
					break;
				case ChangeVisuType.AssignExpression:
					stValue = _stAssignExpr;
					break;
			}
			if (!String.IsNullOrEmpty(stValue))
			{
				interimResult = new IInputVariable[1];
				interimResult[0] = new InputVariable(stValue, InputVariableType.StdLengthStringType, variablePreprocessor);			
			}
			return interimResult;
		}

		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			return false;
		}

		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
			// For the two naming modes, Execute reads variables[0], so it depends on GetVariables
			// having returned a non-null, one-element array.
			IVisuManagerBase visuManger = arguments.GeneratedVisualizationInstance.VisuManager;
			IGlobalContext globalContext = arguments.GeneratedVisualizationInstance.GlobalContext;

			switch (_type)
			{
				case ChangeVisuType.Assignment:
				case ChangeVisuType.AssignExpression:
					// The online value of the variable is converted to text and used as the
					// visualization name.
					visuManger.SetMainVisu(arguments.ClientData, variables[0].OnlineVarRef.Value.ToString(), globalContext);
					break;
				case ChangeVisuType.Next:
					visuManger.NextMainVisu(arguments.ClientData, globalContext);
					break;
				case ChangeVisuType.Previous:
					visuManger.LastMainVisu(arguments.ClientData, globalContext);
					break;
				default:
					// do nothing
					break;
			}
		}
		#endregion
		#region IInputAction2

		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is ChangeVisuInputActionControl))
				throw new ArgumentException("control");

			ChangeVisuInputActionControl crvControl = (ChangeVisuInputActionControl)control;
			// The owning GUID and IntelliSense are set on the control before the stored values are
			// copied into it.
			crvControl.ObjectGuid = gdOwningObject;
			crvControl.InitializeIntellisense(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdOwningObject);

			crvControl.TypeOf = _type;
			crvControl.AssignExpressionValue = _stAssignExpr;
			crvControl.AssignValue = _stAssign;
		}

		public string LocalizedName
		{
			get { return Strings.ChangeVisu_Name; }
		}

		public bool RequiresElementInstance
		{
			get { return false; }
		}

		public System.Collections.Generic.ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
		{
			// The Assign element is written only when there is a value, the Type element is always
			// written, and the method returns null.
			string stRPN = null;
			switch (_type)
			{
				case ChangeVisuType.Assignment:
					stRPN = String.Format("'{0}'", _stAssign); // and we don't check for the 255 characters limit
					break;
				case ChangeVisuType.AssignExpression:
					stRPN = _stAssignExpr;
					IWebVisualizationXmlGenerator2 XMLGeneratorV2 = xmlGenerator as IWebVisualizationXmlGenerator2;
					if (XMLGeneratorV2 != null)
					{
						// With a version 2 generator, the expression is replaced by its normalized
						// complex-variable form before the RPN is built.
						stRPN = XMLGeneratorV2.AddNormalizedComplexVariable(stRPN);
					}
					break;
			}

			if (!String.IsNullOrEmpty(stRPN))
			{
				xmlwriter.WriteStartElement("Assign");
				ICollection<IXmlSnippet> collection = xmlGenerator.GetRPN(stRPN);
				foreach (IXmlSnippet snippet in collection)
				{
					snippet.AppendXmlSnippet(xmlwriter);
				}
				xmlwriter.WriteEndElement();
			}

			xmlwriter.WriteElementString("Type", _type.ToString());
			return null;
		}
		#endregion
		#region IInputAction4 Members

		/// <summary>
		/// Logik values are not supported
		/// </summary>
		public IEnumerable<IInputCodeSnippet> STSnippets
		{
			get
			{
				// Only expression mode exposes a snippet, with tag 0, which matches the single tag
				// that SetSnippetValue accepts.
				if (_type == ChangeVisuType.AssignExpression)
					return new IInputCodeSnippet[]{new InputCodeSnippet(_stAssignExpr,0, false)};
				else
					return new IInputCodeSnippet[0];
			}
		}

		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			if (stSnippet == null)
				throw new ArgumentNullException("stSnippet");

			// Any other tag, or any mode but AssignExpression, leaves the object unchanged and
			// returns false.
			if (btTag == 0 && _type == ChangeVisuType.AssignExpression)
			{
				_stAssignExpr = stSnippet;
				return true;
			}
			return false;
		}
		#endregion

		#region IInputActionSupportsRefactoring Members

		public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
		{
			// Expressions go through the general text replacement, while fixed names go through
			// visualization renaming; in Next or Previous mode nothing changes and the method
			// returns false.
			bool refactoringPerformed = false;
			if (ChangeVisuType.AssignExpression == _type)
			{
				_stAssignExpr = Utilities.Replace(_stAssignExpr, renameOperation, node, out refactoringPerformed);
			}
			else if (_type == ChangeVisuType.Assignment)
			{
				_stAssign = Utilities.RenameReferencedVisualization(_stAssign, renameOperation, node, out refactoringPerformed);

			}
			return refactoringPerformed;
		}

		public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
		{
			bool refactoringPerformed = false;
			if (ChangeVisuType.AssignExpression == _type)
			{
				// The field is passed by ref, so the helper rewrites the expression in place and
				// reports whether it changed anything.
				refactoringPerformed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stAssignExpr);
			}
			// Rest is handled automatically by generic recursive framework (IInputActionSupportsGenericRefactoring) as long as we give the proper STCodeObject and Visualization crossref types inside the marker actions
			return refactoringPerformed;
		}

		#endregion

		#region IInputActionUsesCodeLiteral Members

		public IEnumerable<IInputCodeSnippet> STCodeObjects
		{
			get
			{
				// Example: the name "Visu1" is exposed as the code object "Visu1__vis" with tag 0.
				if (_type == ChangeVisuType.Assignment)
				{
					string name = CompilerVersionDependentAssign + "__vis";
					return new IInputCodeSnippet[] { new InputCodeSnippet(name, 0, false) };
				}
				else
					return new IInputCodeSnippet[0];
			}
		}

		#endregion
	}
}
