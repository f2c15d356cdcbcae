/*
 * Implements an input action that inverts a boolean variable, together with its editor control and
 * its factory. The factory creates both the control and the action. Load fills the control from
 * the action, and Save reads the text back and computes an error message against the owning
 * object's interface variables. The action emits Structured Text that either negates the variable
 * directly or, on newer compiler and element versions, hands the variable's address to a declared
 * toggle input instance. It can also toggle the value online, write web visualization XML, and
 * take part in search, snippet editing and refactoring.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Editor for the toggle variable: a plain text box with an input assistant button until
	/// InitializeIntellisense swaps them for an IEC editor.
	/// </summary>
	public class ToggleVarInputActionControl : UserControl, IInputActionControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbVar;
		/// <summary>
		/// Null until InitializeIntellisense runs. Every text and selection accessor checks it
		/// first and falls back to _tbVar.
		/// </summary>
		private ISingleLineIECTextEditor _iecTextEd;
		private Guid _gdObject;
		private System.Windows.Forms.Button _btnInputAssistant;
		/// <summary>
		/// Saved together with _gdObject so that the IntelliSense callback can query the same
		/// project and object later.
		/// </summary>
		private int _nProjectHandle;

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToggleVarInputActionControl));
			this.label1 = new System.Windows.Forms.Label();
			this._tbVar = new System.Windows.Forms.TextBox();
			this._btnInputAssistant = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tbVar
			// 
			resources.ApplyResources(this._tbVar, "_tbVar");
			this._tbVar.Name = "_tbVar";
			// 
			// _btnInputAssistant
			// 
			resources.ApplyResources(this._btnInputAssistant, "_btnInputAssistant");
			this._btnInputAssistant.Name = "_btnInputAssistant";
			// 
			// ToggleVarInputActionControl
			// 
			this.Controls.Add(this._btnInputAssistant);
			this.Controls.Add(this._tbVar);
			this.Controls.Add(this.label1);
			this.Name = "ToggleVarInputActionControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public ToggleVarInputActionControl()
		{
			InitializeComponent();
		}
		/// <summary>
		///  Initialisiert die Intellisense des Eingabefeldes zu dem im mergegebenen Projekt zum angegebenen Objekt
		/// </summary>
		/// <param name="nProjectHandle">Handle des Projektes, in dem das Objekt verwendet wird</param>
		/// <param name="gdObject">Objekt, in dem der IntelliSense-Tree aufgebaut werden soll</param>
		/// 
		public void InitializeIntellisense(int nProjectHandle, Guid gdObject)
		{
			// falls bereits eine Intellisense-fähige Textbox existiert, muss nichts mehr geändert werden
			// ansonsten die Controls durch eine Intellisense-fähige Textbox ersetzen
			if (null == _iecTextEd)
			{
				// Replaces the text box and button with a single-line IEC editor whose categories
				// and completion items come from the given project and object. The guard above
				// makes this happen once, so later calls with another project keep the first
				// handle.
				_iecTextEd = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbVar,
																	   _btnInputAssistant,
																	   CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle,
																																				   gdObject),
																	   new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback),
																	   nProjectHandle, gdObject);
				_nProjectHandle = nProjectHandle;
				_gdObject = gdObject;
			}
		}

		public string ToggleVariable
		{
			get
			{
				if (_iecTextEd != null)
					return _iecTextEd.Text;
				else
					return _tbVar.Text;
			}

			set
			{
				// A null value is stored as an empty string in whichever editor is active.
				string stValue = (value != null ? value : string.Empty);

				if (_iecTextEd != null)
					_iecTextEd.Text = stValue;
				else
					_tbVar.Text = stValue;
			}
		}

		#region IInputActionControl Members

		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			// The label is dropped so that the button and text field share the node's area. With a
			// 200×20 node, the button becomes 24×20 at (176,0) and the text field is (0,0,176,20).
			Controls.Remove(label1);
			Bounds = nodeBounds;
			_btnInputAssistant.Size = new Size(24, nodeBounds.Height);
			_btnInputAssistant.Location = new Point(nodeBounds.Width - _btnInputAssistant.Size.Width, 0);
			_tbVar.Bounds = new Rectangle(0, 0, nodeBounds.Width - _btnInputAssistant.Bounds.Width, nodeBounds.Height);
		}

		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			int nPos = 0;
			int nLength = 0;
			// The long packs a start position and a selection length, and SplitPosition unpacks
			// both.
			ControlPositionHelper.SplitPosition(lPositionOffset, out nPos, out nLength);

			Focus();
			if (_iecTextEd != null)
			{  // Intellisense-fähige Textbox:
				_iecTextEd.Select(nPos, nLength);
			}
			else
			{  // normale Textbox:
				_tbVar.Focus();
				_tbVar.Select(nPos, nLength);
			}
		}

		public long GetPositionOffset(Control control)
		{
			// The plain text box's selection is read first and then overwritten when the IEC
			// editor is active, so the value always comes from the editor in use.
			int nPos = _tbVar.SelectionStart;
			int nLength = _tbVar.SelectionLength;
			if (_iecTextEd != null)
			{  // Intellisense-fähige Textbox:
				nPos = _iecTextEd.SelectionStart;
				nLength = _iecTextEd.SelectionLength;
			}
			return ControlPositionHelper.CombinePosition(nPos, nLength);
		}

		private void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons,
													 out string[] texts, out string[] descriptions,
													 out bool bIncludeKeywordsIfAppropriate)
		{
			// Delegates completion lookup to the shared helper, using the project handle and
			// object saved when IntelliSense was initialised.
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions,
																  out bIncludeKeywordsIfAppropriate,
																  _nProjectHandle, _gdObject,
																  false, null);
		}

		#endregion
	}

	/// <summary>
	/// Factory that supplies the name, icon, editor control and action instance for the toggle
	/// input action, and its compare nodes.
	/// </summary>
	[TypeGuid("{FE580EE8-3FC9-4610-A8C3-5866318034E1}")]
	public class ToggleVarInputActionFactory : IInputActionFactory2, IInputActionFactory, IInputActionFactoryProvidingDiffGeneric
	{
		#region IInputActionFactory Members

		public string Name
		{
			get
			{
				return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(
					typeof(Strings), "ToggleVarInput_Name");
			}
		}

		public string Description
		{
			get
			{
				return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(
					typeof(Strings), "ToggleVarInput_Description");
			}
		}

		
		public string Category
		{
			get
			{
				return string.Empty;
			}
		}

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
                    this.GetType(), "_3S.ElreVia.VisualElem.Resources.VarInputSmall.ico");
            }
        }

        public System.Drawing.Icon LargeIcon
        {
            get
            {
                // There is no separate large icon; the small one is returned for both sizes.
                return SmallIcon;
            }
        }

		public bool IsAvailable(IVisualElem elem, string stEvent)
		{
			return true;
		}

		public Control CreateControl()
		{
			ToggleVarInputActionControl control = new ToggleVarInputActionControl();

			return control;
		}

		public IInputAction CreateInputAction()
		{
			return new ToggleVarInputAction();
		}

		public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
		{
			return true;
		}

		#endregion

		public System.Type GetActionType()
		{
			return typeof(ToggleVarInputAction);
		}

		#region IInputActionFactoryProvidingDiffGeneric Members

		/// <summary>
		/// Because this is an iterator, the argument checks below run only when the result is first
		/// enumerated, not when the method is called.
		/// </summary>
		public IEnumerable<ProjectCompare.IDiffGenericNode> ProvideDiffNodes(ProjectCompare.IDiffGenericContentProviderBase provider, ProjectCompare.IDiffGenericSnippetContext ctx, IInputAction action)
		{
			if (provider == null)
				throw new ArgumentNullException("provider");
			InputActionsDiffSnippetProviderBase inputActionDiffProvider = provider as InputActionsDiffSnippetProviderBase;
			if (inputActionDiffProvider == null)
				throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
			if (action == null)
				throw new ArgumentNullException("action");
			ToggleVarInputAction actionAsSpecificType = action as ToggleVarInputAction;
			if (actionAsSpecificType == null)
				throw new InvalidOperationException("Instance of ToggleVarInputAction expected");

			// Yields one compare node for the toggle variable. Its setter lambda writes the merged
			// value back through the internal ToggleVariable setter.
			yield return new InputActionSimpleValueAssignmentNode(inputActionDiffProvider, ctx,
				actionAsSpecificType.ToggleVariable, (actToModify, value) => { ((ToggleVarInputAction)actToModify).ToggleVariable = (string)value; });
		}

		#endregion
	}


    /// <summary>
    /// The stored action. It keeps the variable name and the last validation error, and turns them
    /// into ST code, online writes, XML and snippets.
    /// </summary>
    [TypeGuid("{9DCC475D-E53E-4DD3-ABD9-995BF52D466F}")]
	[StorageVersion("3.3.0.0")]
	public class ToggleVarInputAction : GenericObject2, IValidatableInputAction, IFindReplace, IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputAction4, IInputActionSupportsRefactoring, IInputActionSupportsGenericRefactoring, IInputActionHasDeclaration2, IInputActionHasDeclaration3, IInputActionHasDeclaration4
	{
		/// <summary>
		/// Persisted under the name "ToggleVariable" and deep-copied on duplication; it is the only
		/// setting the action edits.
		/// </summary>
		[DefaultSerialization("ToggleVariable")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stVariableToToggle;

		/// <summary>
		/// Carries no serialization attribute. It is set only by Load and read by
		/// GetInputInterfaceVars, so Save validates correctly only after Load has run on the same
		/// instance.
		/// </summary>
		private Guid _gdOwningObject;

		#region Properties

		public override string ToString()
		{
			return _stVariableToToggle;
		}

		public string ToggleVariable
		{
			get
			{
				return _stVariableToToggle;
			}
			internal set
			{
				_stVariableToToggle = value;
			}
		}

		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			// An empty or whitespace-only name produces no toggle code, only a compile warning
			// naming this action.
			if (_stVariableToToggle == null || (_stVariableToToggle.Trim().Length == 0))
			{
				string       noInputVarMessage  = string.Format(Strings.NoInputVariableConfigured, Strings.ToggleVarInput_Name);
				return string.Format("{{warning '{0}' show_compile}}", noInputVarMessage);
			}

			// Doubled braces are literal braces in string.Format. A BasePosition of 5 gives "{p
			// 5}".
			string stPosInfo = string.Format("{{p {0}}}", data.BasePosition);
			string stError = (null == _stError) ? "" : string.Format("{{error '{0}' show_compile}}", _stError);
			if (CompilerVersions.GE_V35_9
				&& data is IInputCodeGenerationData7
				&& ((IInputCodeGenerationData7)data).VisuElemsVersion >= new Version(3,5,9,0)
				)
			{
				LStringBuilder sb = new LStringBuilder();
				IVariableToDeclare[] vars = ((IInputCodeGenerationData2)data).DeclaredVariables;
				IVariableToDeclare[] fbVars = ((IInputCodeGenerationData6)data).DeclaredFbVariables;
				// Index 0 is the Visu_ToggleInput instance, because GetVariablesToDeclare always
				// adds it first.
				string stObjName = vars[0].VariableNames[0];
				sb.Append("{implicit on}\r\n");
				sb.Append(InputVariableAssignment(vars, fbVars, stPosInfo));
				// Hands the client data to the instance and calls its protToggle, which replaces
				// the direct negation used on older versions.
				sb.AppendFormat("{0}._pClientData := pClientData;\r\n{0}.protToggle();\r\n{1}\r\n{{implicit off}}\r\n", stObjName,
													stError);
				return sb.ToString();
			}
			
			return string.Format(
				 "{{implicit on}}\r\n{0}{1} := NOT {0}{1};\r\n{2}\r\n{{implicit off}}\r\n", stPosInfo, ToggleVariable, stError);
		}



		/// <summary>
		/// Emits the code that gives the toggle instance the address of the variable. The indexes
		/// into vars and fbVars rely on the order in which GetVariablesToDeclare and
		/// GetFbVariablesToDeclare add their entries.
		/// </summary>
		private string InputVariableAssignment(IVariableToDeclare[] vars, IVariableToDeclare[] fbVars, string stPosition)
		{
			LStringBuilder stb = new LStringBuilder();
			string stObjName = vars[0].VariableNames[0];
			if (VisualizationProfileVersions.GE_V35_11)
			{
				// On 3.5.11 and later, entries 1 and 2 are the INT offset and the BOOL mask
				// declared by GetVariablesToDeclare on the same version check.
				string stOffset = vars[1].VariableNames[0];
				string stMask = vars[2].VariableNames[0];
				if (PropertySupportActive())
				{
					// With property support active, the property is first bound to the lazy FB
					// variable from GetFbVariablesToDeclare. The address is then taken from that
					// variable and shifted by the offset only when it is not NULL.
					stb.AppendFormat("__PROPERTYINFO({2}{0}, {1});\r\n", ToggleVariable, fbVars[0].VariableNames[0], stPosition);
					stb.AppendFormat(
"IF {0}.pVarAdr <> VisuElems.VisuElemBase.NULL THEN\r\n" +
"{4} := __BITOFFSET({1}, {2}, {3}.diBitOffset);\r\n" +
"{0}.pVarAdr := {0}.pVarAdr + INT_TO_UINT({2});\r\n" +
"END_IF\r\n" +
"{3}.pVariable := ADR({0});\r\n", fbVars[0].VariableNames[0], ToggleVariable, stOffset, stObjName, stMask
					);
				}
				else
				{
					// Without property support, the mask comes from __BITOFFSET and the pointer is
					// the variable's address plus the offset.
					stb.AppendFormat(
"{0} := __BITOFFSET({1}, {2}, {3}.diBitOffset);\r\n" +
"{3}.pVariable := ADR({4}{1}) + INT_TO_UINT({2});\r\n",stMask, ToggleVariable, stOffset, stObjName, stPosition);
				}
			}
			else
			{
				// Before 3.5.11 no offset or mask is declared, so only the plain address is
				// assigned.
				if (PropertySupportActive())
				{
					stb.AppendFormat("__PROPERTYINFO({2}{0}, {1});\r\n", ToggleVariable, fbVars[0].VariableNames[0], stPosition);
					stb.AppendFormat("{1}.pVariable := ADR({0});\r\n", fbVars[0].VariableNames[0], stObjName);
                }
                else
					stb.AppendFormat("{1}.pVariable := ADR({2}{0});\r\n", ToggleVariable, stObjName, stPosition);
            }
            return stb.ToString();
		}

		private static bool PropertySupportActive()
		{
			// Property support requires three things together: the active profile implements
			// IVisualizationProfile3, its language model version is at least 2.0, and the general
			// property support option is on.
			PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile3 profile3 = APEnvironment.VisualProfileMgr.ActiveProfile as PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile3;
			return (profile3 != null)
				&& profile3.ProfileInfo2.LanguageModelVersionInfo.GE(2, 0)
				&& OptionHelper.GeneralPropertySupport;
		}

		public bool Validate(Control control, ref string stMessage, ref Control failedControl)
		{
			return true;
		}

		/// <summary>
		/// Accepts only a ToggleVarInputActionControl. Any other control is rejected with
		/// ArgumentException before any state changes.
		/// </summary>
		public void Save(Control control)
		{
			if (null == control)
				throw new ArgumentNullException("control");
			if ( ! (control is ToggleVarInputActionControl))
				throw new ArgumentException("control");

			ToggleVarInputActionControl ivctrl = (ToggleVarInputActionControl)control;
			_stVariableToToggle = ivctrl.ToggleVariable;
			// Recomputes the error from the new name and the owning object's interface variables.
			// GenerateSTCode later emits this error.
			_stError = InputUtilities.GetOptionalInputVariableErrorMsg(_stVariableToToggle, GetInputInterfaceVars());
		}

		#endregion

		#region Generate ST-Code

		public void Load(Control control, IVisualElem elem)
		{
			if (null == elem)
				throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
			// Uses the primary project and the element's owning object, then shares all further
			// work with the four-argument overload.
			Load(control, ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
		}
		#endregion

		#region IGenericObject Members

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			SearchableTextBlock[] searchTextBlocks = new SearchableTextBlock[1];

			// Exposes the variable name as the single searchable block. Replace edits the same
			// string.
			searchTextBlocks[0].Text = _stVariableToToggle;
			searchTextBlocks[0].PositionIds = new long[] { -1, 0 };
			searchTextBlocks[0].PositionOffsets = new int[2];

			return searchTextBlocks;
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long lPositionID;
			short shOffset;
			// Only the offset part of the packed position is used; the position id is ignored.
			PositionHelper.SplitPosition(nPosition, out lPositionID, out shOffset);

			string stProperty = _stVariableToToggle;

			// Removing and then inserting at the same offset swaps the matched span for the
			// replacement. For "bOld" with offset 1, length 3 and replacement "New", the result is
			// "bNew".
			stProperty = stProperty.Remove(shOffset, nLength);
			stProperty = stProperty.Insert(shOffset, stReplacement);

			_stVariableToToggle = stProperty;
		}

		#endregion

		#region Helper

		/// <summary>
		/// Ermittelt die Schnittstellenvariablen des im primären Projekt im besitzenden Objekt
		/// aufgebauten VisualElem
		/// </summary>
		/// <returns>Array von Schnittstellenvariablen, das leer ist, falls im Zielframework nichts zu den
		/// Schnittstellenvariablen zu finden ist</returns>
		private IVisualInterfaceVariable[] GetInputInterfaceVars()
		{
			try
			{
				// Any failure while looking up the object or its interface is caught below, and an
				// empty array is returned instead.
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, this._gdOwningObject);

				IVisualObject visualObject = metaObject.Object as IVisualObject;
				if (visualObject == null)
					return new IVisualInterfaceVariable[0];

				IVisualInterfaceService interfaceService = APEnvironment.CreateVisualInterfaceService();
				interfaceService.Initialize(visualObject);

				IVisualInterfaceVariable[] interfaceVariables = interfaceService.GetVariables(GetVariablesRequest.ReadInterfaceVariables);

				return interfaceVariables;
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString());
				return new IVisualInterfaceVariable[0];
			}
		}
		#endregion

		#region IIntegratedVisuInputAction Members

		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
		}

		public IIntegratedVisuInputActionAvailability Available
		{
			get
			{
				return IIntegratedVisuInputActionAvailability.OK;
			}
		}

		public string Message
		{
			get
			{
				return string.Empty;
			}
		}

		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			IInputVariable[] inputVariables = new IInputVariable[1];
			// Declares the single variable as a boolean with read access. Execute depends on it
			// being at index 0.
			inputVariables[0] = new InputVariable(_stVariableToToggle, InputVariableType.BoolType, variablePreprocessor, null, InputVariableFlags.ReadAccess);
			return inputVariables;
		}

		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			return false;
		}

		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
			// Reads the current online value, negates it and writes it through the online manager.
			// A value that is not a bool makes the cast throw.
			IOnlineVarRef refToggle = variables[0].OnlineVarRef;
			// Do it - toggle the value:
			refToggle.PreparedValue = !(bool)refToggle.Value;
			onlineManager.WriteVariable(refToggle);
		}

		#endregion

		#region ICommonInputAction Members

		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
		{
			if (null == control)
				throw new ArgumentNullException("control");
			if (!(control is ToggleVarInputActionControl))
				throw new ArgumentException("control");

			// Stored so that a later Save can look up the owning object's interface variables.
			this._gdOwningObject = gdOwningObject;
			ToggleVarInputActionControl ivctrl = (ToggleVarInputActionControl)control;
			// IntelliSense must be set up before the text is assigned, because the ToggleVariable
			// setter writes to whichever editor is active at that moment.
			ivctrl.InitializeIntellisense(nProjectHandle, this._gdOwningObject);
			ivctrl.ToggleVariable = _stVariableToToggle;
		}

		public bool RequiresElementInstance
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region IIntegratedVisuInputAction2 Members

		public string LocalizedName
		{
			get
			{
				return Strings.ToggleVarInput_Name;
			}
		}

		public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
		{
			string stShortVarName = _stVariableToToggle;
			IWebVisualizationXmlGenerator2 xmlGenWithComplexSupport = xmlGenerator as IWebVisualizationXmlGenerator2;
			if (xmlGenWithComplexSupport != null)
			{
				// Generators that support complex variables return a normalized short name, which
				// is used instead of the raw expression.
				stShortVarName = xmlGenWithComplexSupport.AddNormalizedComplexVariable(_stVariableToToggle);
			}
			xmlwriter.WriteElementString("Variable", stShortVarName);
			// Returns exactly the name that was written into the Variable element.
			return new string[] { stShortVarName };
		}

		#endregion

		#region IInputAction3 Members

		public IEnumerable<IInputCodeSnippet> STSnippets
		{
			get 
			{ 
				// Offers one snippet with tag 0 when a variable is set. SetSnippetValue accepts
				// only that tag.
				if (!string.IsNullOrEmpty(_stVariableToToggle))
					return new IInputCodeSnippet[] { new InputCodeSnippet(_stVariableToToggle, 0, false) };
				return new IInputCodeSnippet[0];
			}
		}

		[DefaultSerialization("Error")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stError = null;

		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			if (null == stSnippet)
				throw new ArgumentNullException("stSnippet");

			// Any other tag leaves the action unchanged and reports false.
			if (btTag == 0)
			{
				_stVariableToToggle = stSnippet;
				return true;
			}
			return false;
		}

		#endregion

		#region IInputActionSupportsRefactoring Members

		public bool Rename(PELTELOR.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
		{
			bool bChanged = false;
			// Rewrites only the references matched by the rename operation. The out flag tells the
			// caller whether the action changed.
			_stVariableToToggle = Utilities.Replace(_stVariableToToggle, renameOperation, node, out bChanged);
			return bChanged;
		}

		public bool Refactor(PELTELOR.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
		{
			// When the referenced variable is being removed, the name is cleared; GenerateSTCode
			// then emits only the "no input variable" warning.
			if (crossReferences[node] is PELTELOR.ElreVia.Refactoring.IRefactoringRemoveVariableOperation)
			{
				_stVariableToToggle = string.Empty;
				return true;
			}
			return false;
		}

		#endregion

		#region IInputActionHasDeclaration Members

		/// <summary>
		/// Minimal declaration holder used for the offset and mask variables. Count is 1 and there
		/// are no initial values.
		/// </summary>
		private class VariableToDeclare : IVariableToDeclare
		{
			public VariableToDeclare(string type)
			{
				this.Type = type;
				this.Count = 1;
			}
			public int Count {get;set;}
			public string Type {get;set;}
			public IArrayDeclaration ArrayDeclaration {get;set;}
			public bool Implicit {get;set;}
			public string[] InitialValues { get { return null; } }
			public string[] VariableNames {get;set;}
		}

		public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
		{
			// Passes -1 and Guid.Empty; the overload below reads neither argument.
			return GetVariablesToDeclare(-1, Guid.Empty, elem);
		}

		public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			if (CompilerVersions.GE_V35_9)
			{
				List<IVariableToDeclare> l = new List<IVariableToDeclare>();
				// The toggle input instance always comes first, because GenerateSTCode and
				// InputVariableAssignment read it as vars[0].
				l.Add(new InputVariableToDeclare("VisuElems.Visu_ToggleInput"));
				// Offset (INT) and mask (BOOL) follow at indexes 1 and 2, under the same version
				// check that InputVariableAssignment uses.
				if (VisualizationProfileVersions.GE_V35_11)
				{
					l.Add(new VariableToDeclare("INT"));
					l.Add(new VariableToDeclare("BOOL"));
				}
				return l.ToArray();
			}
			else return null;
		}



		public IVariableToDeclare[] GetFbVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			if (CompilerVersions.GE_V35_9)
			{
				List<IVariableToDeclare> l = new List<IVariableToDeclare>();
				// The lazy FB variable is declared only when property support is active, which
				// matches the branch that reads fbVars[0].
				if (PropertySupportActive())
					l.Add(new InputVariableToDeclare("__LAZY"));
				return l.ToArray();
			}
			else return null;
		}


		#endregion
	}
}
