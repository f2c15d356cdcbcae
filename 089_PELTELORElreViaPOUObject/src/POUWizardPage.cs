/*
 * Provides the wizard page for creating a new POU (program, function block or function): it
 * collects a name, a kind, optional EXTENDS/IMPLEMENTS types, an access specifier and
 * implementation languages, and turns them into declaration text through InterfaceText.
 * FillFromInterfaceText does the reverse, parsing existing declaration text back into the
 * controls. OnLoad restores the last choices from OptionsHelper and MethodOptionsHelper, and
 * Validate writes them back only when every check passes. Each radio-button, checkbox and language
 * change runs UpdateControlStates, which keeps the enabled state of dependent controls consistent
 * with the selected kind, the selected language and whether a primary project exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Cmn = PELTELOR.ElreVia.Core;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// Wizard page.
	/// </summary>
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_f_obj_pou.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core.frame.overview.chm::/Object_POU.htm")]
	public class POUWizardPage : System.Windows.Forms.UserControl, IPOUWizardPage2, IPOUWizardPage, Cmn.Views.IValidateableControl
	{
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.GroupBox _typeGroupBox;
		private System.Windows.Forms.RadioButton _programRadioButton;
		private System.Windows.Forms.RadioButton _functionBlockRadioButton;
		private System.Windows.Forms.CheckBox _implementsCheckBox;
		private System.Windows.Forms.TextBox _implementsTextBox;
		private System.Windows.Forms.Button _implementsBrowseButton;
		private System.Windows.Forms.RadioButton _functionRadioButton;
		private System.Windows.Forms.Label _returnTypeLabel;
		private System.Windows.Forms.TextBox _returnTypeTextBox;
		private System.Windows.Forms.Button _returnTypeBrowseButton;
		private System.Windows.Forms.ComboBox _languageComboBox;
		private System.Windows.Forms.Label _languageLabel;
		private System.Windows.Forms.Button _fbExtendsBrowseButton;
		private System.Windows.Forms.TextBox _fbExtendsTextBox;
		private System.Windows.Forms.CheckBox _fbExtendsCheckBox;
		private System.Windows.Forms.ComboBox _methodLanguageComboBox;
		private System.Windows.Forms.Label _methodLanguageLabel;
		/// <summary>
		/// Filled in OnLoad only when the compiler version check passes, in the fixed order empty,
		/// public, final, abstract. FillFromInterfaceText selects by these indices and
		/// InterfaceText inserts the selected text directly before the name.
		/// </summary>
		private System.Windows.Forms.ComboBox _accessSpecifierComboBox;
		private System.Windows.Forms.Label _accessSpecifierLabel;
		private System.ComponentModel.Container components;

		public POUWizardPage()
		{
			InitializeComponent();

			// Browse buttons need a primary project, so their enabled state is refreshed whenever
			// the project switches. Dispose removes this subscription.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler(Projects_PrimaryProjectSwitched);
		}

		private void Projects_PrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
		{
			UpdateControlStates();
		}

		#region IPOUWizardPage Members

		/// <summary>
		/// Name of the POU.
		/// </summary>
		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		public bool SafePOU
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Level of the POU (program, functionblock or function).
		/// </summary>
		public POULevel Level
		{
			get { return POULevel.Program; }
		}

		/// <summary>
		/// POU interface text.
		/// </summary>
		public string InterfaceText
		{
			get
			{
				System.Text.StringBuilder sbItf = new System.Text.StringBuilder();

				// For a program named foo this yields "PROGRAM foo\nVAR\nEND_VAR\n". If no kind is
				// checked, the result is an empty string.
				if (_programRadioButton.Checked)
				{
					//PROGRAM foo #NL# VAR #NL# END_VAR #NL#
					sbItf.AppendFormat("PROGRAM {0}\nVAR\nEND_VAR\n", _nameTextBox.Text);
				}
				else if (_functionBlockRadioButton.Checked)
				{
					//FUNCTION_BLOCK (access specifier) foo (EXTENDS type) (IMPLEMENTS types) #NL#VAR_INPUT #NL# END_VAR #NL#VAR_OUTPUT #NL#END_VAR #NL#VAR #NL# END_VAR #NL#
					sbItf.AppendFormat("FUNCTION_BLOCK {0}{1}", _accessSpecifierComboBox.SelectedItem, _nameTextBox.Text);
					if (_fbExtendsCheckBox.Checked)
					{
						sbItf.AppendFormat(" EXTENDS {0}", _fbExtendsTextBox.Text);
					}
					if (_implementsCheckBox.Checked)
					{
						sbItf.AppendFormat(" IMPLEMENTS {0}", _implementsTextBox.Text);
					}
					sbItf.Append("\nVAR_INPUT\nEND_VAR\nVAR_OUTPUT\nEND_VAR\nVAR\nEND_VAR\n");
				}
				else if (_functionRadioButton.Checked)
				{
					//FUNCTION foo : type #NL#VAR_INPUT #NL# END_VAR #NL#VAR #NL# END_VAR #NL#
					sbItf.AppendFormat("FUNCTION {0} : {1}\nVAR_INPUT\nEND_VAR\nVAR\nEND_VAR\n", _nameTextBox.Text, _returnTypeTextBox.Text);
				}
				return sbItf.ToString();
			}
		}

		/// <summary>
		/// Fills in the POU interface data.
		/// </summary>
		/// <param name="stItf">POU interface text.</param>
		public void FillFromInterfaceText(string stItf)
		{
			if (stItf == null)
			{
				throw new System.ArgumentNullException("stItf");
			}

			// The text is scanned and parsed only as a declaration header. If the parser does not
			// implement IParser3, no control is changed.
			LanguageModel.IScanner scanner =
				APEnvironment.LanguageModelMgr.CreateScanner(stItf,
					false, false, false, false);

			LanguageModel.IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as LanguageModel.IParser3;

			if (parser != null)
			{
				LanguageModel.ISignature sig = parser.ParseInterface();
				switch (sig.POUType)
				{
					case LanguageModel.Operator.FunctionBlock:
						// Checking the radio button runs UpdateControlStates, which enables the
						// access combo. That is why the later Enabled test can pass for a function
						// block.
						_functionBlockRadioButton.Checked = true;
						LanguageModel.ISignature2 sig2 = sig as LanguageModel.ISignature2;
						if (sig2 != null)
						{
							if (sig2.BaseExpression != null)
							{
								_fbExtendsCheckBox.Checked = true;
								_fbExtendsTextBox.Text = sig2.BaseExpression.ToString();
							}
							else
							{
								_fbExtendsCheckBox.Checked = false;
								_fbExtendsTextBox.Text = "";
							}
							if (sig2.InterfaceExpressions != null && sig2.InterfaceExpressions.Length > 0)
							{
								// The interface types are joined with ", ", the same separator the
								// implements browse button uses and the implements validation
								// accepts.
								System.Text.StringBuilder sbTypes = new System.Text.StringBuilder();
								bool first = true;
								foreach (LanguageModel.IExpression itfType in sig2.InterfaceExpressions)
								{
									if (!first)
									{
										sbTypes.Append(", ");
									}
									first = false;
									sbTypes.Append(itfType.ToString());
								}
								_implementsTextBox.Text = sbTypes.ToString();
								_implementsCheckBox.Checked = true;
							}
							else
							{
								_implementsCheckBox.Checked = false;
								_implementsTextBox.Text = "";
							}
						}
						else
						{
							// Without the extended signature, both checkboxes are ticked and the
							// text boxes keep their current content.
							_fbExtendsCheckBox.Checked = _implementsCheckBox.Checked = true;
						}
						break;
					case LanguageModel.Operator.Program:
						_programRadioButton.Checked = true;
						break;
					case LanguageModel.Operator.Function:
						_functionRadioButton.Checked = true;
						// A function's return type is read from the first output. If there are no
						// outputs or it has no type, the text box keeps its value.
						if (sig.Outputs.Length > 0 && sig.Outputs[0].Type != null)
						{
							_returnTypeTextBox.Text = sig.Outputs[0].Type.ToString();
						}
						break;

					default:
						break;
				}

				// Final is tested before abstract, and an explicit " PUBLIC " in the raw text is
				// tested last. The indices match the item order built in OnLoad. The access combo
				// is only enabled for function blocks that have items.
				if (_accessSpecifierComboBox.Enabled)
				{
					if (sig.GetFlag(LanguageModel.SignatureFlag.Final))
					{
						_accessSpecifierComboBox.SelectedIndex = 2;
					}
					else if (sig.GetFlag(LanguageModel.SignatureFlag.Abstract))
					{
						_accessSpecifierComboBox.SelectedIndex = 3;
					}
					else if (stItf.IndexOf(" PUBLIC ", StringComparison.InvariantCultureIgnoreCase) > 0)
					{
						_accessSpecifierComboBox.SelectedIndex = 1;
					}
					else
					{
						_accessSpecifierComboBox.SelectedIndex = 0;
					}
				}
			}
		}

		/// <summary>
		/// Factory for the implementation (language).
		/// </summary>
		public ImplementationObject.IImplementationObjectFactory ImplementationObjectFactory
		{
			get
			{
				// The combo holds ImplObjectFactoryEntry items only (see FillLanguages), so the
				// cast holds. It returns null until a language is chosen.
				if (_languageComboBox.SelectedItem != null)
				{
					return ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory;
				}
				return null;
			}
		}

		public ImplementationObject.IImplementationObjectFactory MethodImplementationObjectFactory
		{
			get
			{
				if (_methodLanguageComboBox.SelectedItem != null)
				{
					return ((ImplObjectFactoryEntry)_methodLanguageComboBox.SelectedItem).Factory;
				}
				return null;
			}
		}

		/// <summary>
		/// Validates the input.
		/// </summary>
		/// <param name="stMessage">Message to show, if the validation fails.</param>
		/// <param name="failedControl">The control that caused the validation to fail, if any.</param>
		/// <returns><c>true</c> when validation succeeded, <c> false</c> otherwise.</returns>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// Name
			if (!POUObject.CheckIdentifier(_nameTextBox.Text.Trim()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
				failedControl = _nameTextBox;
				return false;
			}

			if (_functionBlockRadioButton.Checked)
			{
				// Extends
				if (_fbExtendsCheckBox.Checked && !POUObject.CheckIdentifierPathComponents(_fbExtendsTextBox.Text.Trim()))
				{
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FBExtendsMustBeIdentifier");
					failedControl = _fbExtendsTextBox;
					return false;
				}
				// Implements
				if (_implementsCheckBox.Checked && !POUObject.CheckIdentifierPathList(_implementsTextBox.Text.Trim()))
				{
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImplementsMustBeIdentifierList");
					failedControl = _implementsTextBox;
					return false;
				}
			}

			if (_functionRadioButton.Checked)
			{
				// Returntype
				if (_returnTypeTextBox.Text.Trim().Length == 0)
				{
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EmptyReturnType");
					failedControl = _returnTypeTextBox;
					return false;
				}
			}

			// Language
			if (_languageComboBox.SelectedItem == null)
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoLanguageSelected");
				failedControl = _languageComboBox;
				return false;
			}

			// Store last selections in options
			if (_programRadioButton.Checked)
			{
				OptionsHelper.ObjectType = ObjectType.Program;
			}
			else if (_functionBlockRadioButton.Checked)
			{
				OptionsHelper.ObjectType = ObjectType.FunctionBlock;
			}
			else if (_functionRadioButton.Checked)
			{
				OptionsHelper.ObjectType = ObjectType.Function;
			}

			// The extends and implements values are stored even when another kind is selected, so
			// they come back the next time the page loads.
			OptionsHelper.FBExtends = _fbExtendsCheckBox.Checked;
			OptionsHelper.FBExtendsType = _fbExtendsTextBox.Text;

			OptionsHelper.Implements = _implementsCheckBox.Checked;
			OptionsHelper.ImplementsTypes = _implementsTextBox.Text;

			OptionsHelper.Language = _languageComboBox.SelectedItem != null ? ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString : string.Empty;

			// The method language is only stored while its combo is enabled, that is for a
			// function block with implements ticked. Otherwise the earlier stored value is kept.
			if (_methodLanguageComboBox.Enabled)
			{
				MethodOptionsHelper.Language = _methodLanguageComboBox.SelectedItem != null ? ((ImplObjectFactoryEntry)_methodLanguageComboBox.SelectedItem).TypeGuidString : string.Empty;
			}

			return true;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// A new delegate instance removes the earlier subscription because delegates compare
			// equal by target and method. This runs whether or not disposing is true.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler(Projects_PrimaryProjectSwitched);
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// READ OPTIONS
			switch (OptionsHelper.ObjectType)
			{
				case ObjectType.FunctionBlock:
					_functionBlockRadioButton.Checked = true;
					break;
				case ObjectType.Function:
					_functionRadioButton.Checked = true;
					break;
				default:
				case ObjectType.Program:
					_programRadioButton.Checked = true;
					break;
			}
			_fbExtendsCheckBox.Visible = _fbExtendsTextBox.Visible = _fbExtendsBrowseButton.Visible = true;
			_implementsCheckBox.Visible = _implementsTextBox.Visible = _implementsBrowseButton.Visible = true;
			_functionRadioButton.Visible = _returnTypeTextBox.Visible = _returnTypeLabel.Visible = _returnTypeBrowseButton.Visible = true;

			_languageComboBox.Enabled = true;

			// Sizes the type group to end 8 pixels above the language label.
			_typeGroupBox.Height = _languageLabel.Top - _typeGroupBox.Top - 8;

			// Restoring these checkboxes fires their CheckedChanged handlers, which refresh
			// dependent enabled states.
			_fbExtendsCheckBox.Checked = OptionsHelper.FBExtends;
			_fbExtendsTextBox.Text = OptionsHelper.FBExtendsType;
			_implementsCheckBox.Checked = OptionsHelper.Implements;
			_implementsTextBox.Text = OptionsHelper.ImplementsTypes;

			// Implementation object factories

			FillLanguages(_languageComboBox, _functionRadioButton.Visible && _functionRadioButton.Checked);

			FillLanguages(_methodLanguageComboBox, true);

			SelectLanguage(_languageComboBox, OptionsHelper.Language);

			SelectLanguage(_methodLanguageComboBox, MethodOptionsHelper.Language);

			_accessSpecifierComboBox.Items.Clear();
			// Without this version, the access list stays empty, and UpdateControlStates keeps the
			// combo and its label disabled.
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
			{
				// An empty scanner is created only to obtain the operator texts for public, final
				// and abstract. A trailing space is appended to each for use in InterfaceText.
				LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
				_accessSpecifierComboBox.Items.Add("");
				_accessSpecifierComboBox.Items.Add(scanner.GetOperatorText(LanguageModel.Operator.Public) + " ");
				_accessSpecifierComboBox.Items.Add(scanner.GetOperatorText(LanguageModel.Operator.Final) + " ");
				_accessSpecifierComboBox.Items.Add(scanner.GetOperatorText(LanguageModel.Operator.Abstract) + " ");
				_accessSpecifierComboBox.SelectedIndex = 0;
			};

			// Runs last so that the access combo's item count and the restored language are taken
			// into account.
			UpdateControlStates();
		}

		public void SelectLanguage(string stLanguage)
		{
			SelectLanguage(_languageComboBox, stLanguage);
		}

		public void SelectMethodLanguage(string stLanguage)
		{
			SelectLanguage(_methodLanguageComboBox, stLanguage);
		}

		public static void SelectLanguage(ComboBox languages, string stLanguage)
		{
			// An empty list is left untouched. An unknown or null language falls back to the first
			// item, which in these sorted combos is the alphabetically first entry.
			if (languages.Items.Count > 0)
			{
				int i = ImplObjectFactoryEntry.FindLanguage(languages, stLanguage);
				if (i < 0)
				{
					i = 0;
				}
				languages.SelectedIndex = i;
			}
		}

		public static void FillLanguages(ComboBox languages, bool bRemoveWithState)
		{
			// A factory is kept unless bRemoveWithState is set and it implements IRequiresState,
			// or it implements IImplementationObjectFactory2 and reports IsAvailable false. Each
			// kept factory is wrapped in an ImplObjectFactoryEntry.
			ImplObjectFactoryEntry[] oEntries =
				(from f in APEnvironment.CreateImplementationObjectFactories()
					where !bRemoveWithState || !(f is ImplementationObject.IRequiresState)
					where !(f is ImplementationObject.IImplementationObjectFactory2) || ((ImplementationObject.IImplementationObjectFactory2)f).IsAvailable
					select new ImplObjectFactoryEntry(f)).ToArray();

			// Clearing the items drops the selection, so callers must reselect. The finally block
			// makes sure redrawing resumes even if adding the items throws.
			try
			{
				languages.BeginUpdate();
				languages.Items.Clear();
				languages.Items.AddRange(oEntries);
			}
			finally
			{
				languages.EndUpdate();
			}
		}

		/// <summary>
		/// Updates the states of the controls depending on the user input.
		/// </summary>
		private void UpdateControlStates()
		{
			// Enabled states are computed on every call rather than toggled, so the call can
			// repeat safely. Browse buttons also need a project because the browse handlers read
			// the primary project's handle.
			var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			bool bHasProject = (primaryProject != null);

			// Functionblock
			_fbExtendsCheckBox.Enabled = _functionBlockRadioButton.Checked;
			_fbExtendsTextBox.Enabled = _functionBlockRadioButton.Checked && _fbExtendsCheckBox.Checked;
			_fbExtendsBrowseButton.Enabled = _functionBlockRadioButton.Checked && _fbExtendsCheckBox.Checked && bHasProject;
			_implementsCheckBox.Enabled = _functionBlockRadioButton.Checked;
			_implementsTextBox.Enabled = _functionBlockRadioButton.Checked && _implementsCheckBox.Checked;
			_implementsBrowseButton.Enabled = _functionBlockRadioButton.Checked && _implementsCheckBox.Checked && bHasProject;
			// The method language only matters for a function block that implements interfaces.
			_methodLanguageComboBox.Enabled = _functionBlockRadioButton.Checked && _implementsCheckBox.Checked;
			_methodLanguageLabel.Enabled = _functionBlockRadioButton.Checked && _implementsCheckBox.Checked;
			_accessSpecifierComboBox.Enabled = _functionBlockRadioButton.Checked && _accessSpecifierComboBox.Items.Count > 0;
			_accessSpecifierLabel.Enabled = _functionBlockRadioButton.Checked && _accessSpecifierComboBox.Items.Count > 0;

			// Function
			_returnTypeLabel.Enabled = _functionRadioButton.Checked;
			_returnTypeTextBox.Enabled = _functionRadioButton.Checked;
			_returnTypeBrowseButton.Enabled = _functionRadioButton.Checked;

			// A language whose factory requires state cannot be used for a function. Example: with
			// function checked, selecting such a language disables the function button and moves
			// the choice to program. The unchecking refills the language list including state
			// languages and keeps the same selection.
			if (_languageComboBox.SelectedItem != null)
			{
				_functionRadioButton.Enabled = !typeof(ImplementationObject.IRequiresState).IsAssignableFrom(((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory.GetType());
				if (!_functionRadioButton.Enabled && _functionRadioButton.Checked)
				{
					_functionRadioButton.Checked = false;
					_programRadioButton.Checked = true;
				}
			}
		}

		#region Designer Generated Stuff

		/// <summary>
		/// Builds the controls, takes their text and layout from the resources, and connects the
		/// change handlers that drive UpdateControlStates. The two language combos sort their
		/// entries and the access combo keeps insertion order, which the index mapping relies on.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(POUWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._typeGroupBox = new System.Windows.Forms.GroupBox();
			this._accessSpecifierComboBox = new System.Windows.Forms.ComboBox();
			this._accessSpecifierLabel = new System.Windows.Forms.Label();
			this._methodLanguageComboBox = new System.Windows.Forms.ComboBox();
			this._methodLanguageLabel = new System.Windows.Forms.Label();
			this._fbExtendsBrowseButton = new System.Windows.Forms.Button();
			this._fbExtendsTextBox = new System.Windows.Forms.TextBox();
			this._fbExtendsCheckBox = new System.Windows.Forms.CheckBox();
			this._returnTypeBrowseButton = new System.Windows.Forms.Button();
			this._returnTypeTextBox = new System.Windows.Forms.TextBox();
			this._returnTypeLabel = new System.Windows.Forms.Label();
			this._functionRadioButton = new System.Windows.Forms.RadioButton();
			this._implementsBrowseButton = new System.Windows.Forms.Button();
			this._implementsTextBox = new System.Windows.Forms.TextBox();
			this._implementsCheckBox = new System.Windows.Forms.CheckBox();
			this._functionBlockRadioButton = new System.Windows.Forms.RadioButton();
			this._programRadioButton = new System.Windows.Forms.RadioButton();
			this._languageComboBox = new System.Windows.Forms.ComboBox();
			this._languageLabel = new System.Windows.Forms.Label();
			this._typeGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// _typeGroupBox
			// 
			this._typeGroupBox.Controls.Add(this._accessSpecifierComboBox);
			this._typeGroupBox.Controls.Add(this._accessSpecifierLabel);
			this._typeGroupBox.Controls.Add(this._methodLanguageComboBox);
			this._typeGroupBox.Controls.Add(this._methodLanguageLabel);
			this._typeGroupBox.Controls.Add(this._fbExtendsBrowseButton);
			this._typeGroupBox.Controls.Add(this._fbExtendsTextBox);
			this._typeGroupBox.Controls.Add(this._fbExtendsCheckBox);
			this._typeGroupBox.Controls.Add(this._returnTypeBrowseButton);
			this._typeGroupBox.Controls.Add(this._returnTypeTextBox);
			this._typeGroupBox.Controls.Add(this._returnTypeLabel);
			this._typeGroupBox.Controls.Add(this._functionRadioButton);
			this._typeGroupBox.Controls.Add(this._implementsBrowseButton);
			this._typeGroupBox.Controls.Add(this._implementsTextBox);
			this._typeGroupBox.Controls.Add(this._implementsCheckBox);
			this._typeGroupBox.Controls.Add(this._functionBlockRadioButton);
			this._typeGroupBox.Controls.Add(this._programRadioButton);
			resources.ApplyResources(this._typeGroupBox, "_typeGroupBox");
			this._typeGroupBox.Name = "_typeGroupBox";
			this._typeGroupBox.TabStop = false;
			// 
			// _accessSpecifierComboBox
			// 
			this._accessSpecifierComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._accessSpecifierComboBox, "_accessSpecifierComboBox");
			this._accessSpecifierComboBox.Name = "_accessSpecifierComboBox";
			this._accessSpecifierComboBox.Sorted = false;
			// 
			// _accessSpecifierLabel
			// 
			resources.ApplyResources(this._accessSpecifierLabel, "_accessSpecifierLabel");
			this._accessSpecifierLabel.Name = "_accessSpecifierLabel";
			// 
			// _methodLanguageComboBox
			// 
			this._methodLanguageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._methodLanguageComboBox, "_methodLanguageComboBox");
			this._methodLanguageComboBox.Name = "_methodLanguageComboBox";
			this._methodLanguageComboBox.Sorted = true;
			// 
			// _methodLanguageLabel
			// 
			resources.ApplyResources(this._methodLanguageLabel, "_methodLanguageLabel");
			this._methodLanguageLabel.Name = "_methodLanguageLabel";
			// 
			// _fbExtendsBrowseButton
			// 
			resources.ApplyResources(this._fbExtendsBrowseButton, "_fbExtendsBrowseButton");
			this._fbExtendsBrowseButton.Name = "_fbExtendsBrowseButton";
			this._fbExtendsBrowseButton.Click += new System.EventHandler(this.OnFBExtendsBrowseButtonClick);
			// 
			// _fbExtendsTextBox
			// 
			resources.ApplyResources(this._fbExtendsTextBox, "_fbExtendsTextBox");
			this._fbExtendsTextBox.Name = "_fbExtendsTextBox";
			// 
			// _fbExtendsCheckBox
			// 
			resources.ApplyResources(this._fbExtendsCheckBox, "_fbExtendsCheckBox");
			this._fbExtendsCheckBox.Name = "_fbExtendsCheckBox";
			this._fbExtendsCheckBox.CheckedChanged += new System.EventHandler(this.OnFBExtendsCheckBoxCheckedChanged);
			// 
			// _returnTypeBrowseButton
			// 
			resources.ApplyResources(this._returnTypeBrowseButton, "_returnTypeBrowseButton");
			this._returnTypeBrowseButton.Name = "_returnTypeBrowseButton";
			this._returnTypeBrowseButton.Click += new System.EventHandler(this.OnReturnTypeBrowseButtonClick);
			// 
			// _returnTypeTextBox
			// 
			resources.ApplyResources(this._returnTypeTextBox, "_returnTypeTextBox");
			this._returnTypeTextBox.Name = "_returnTypeTextBox";
			// 
			// _returnTypeLabel
			// 
			resources.ApplyResources(this._returnTypeLabel, "_returnTypeLabel");
			this._returnTypeLabel.Name = "_returnTypeLabel";
			// 
			// _functionRadioButton
			// 
			resources.ApplyResources(this._functionRadioButton, "_functionRadioButton");
			this._functionRadioButton.Name = "_functionRadioButton";
			this._functionRadioButton.CheckedChanged += new System.EventHandler(this.OnFunctionRadioButtonCheckedChanged);
			// 
			// _implementsBrowseButton
			// 
			resources.ApplyResources(this._implementsBrowseButton, "_implementsBrowseButton");
			this._implementsBrowseButton.Name = "_implementsBrowseButton";
			this._implementsBrowseButton.Click += new System.EventHandler(this.OnImplementsBrowseButtonClick);
			// 
			// _implementsTextBox
			// 
			resources.ApplyResources(this._implementsTextBox, "_implementsTextBox");
			this._implementsTextBox.Name = "_implementsTextBox";
			// 
			// _implementsCheckBox
			// 
			resources.ApplyResources(this._implementsCheckBox, "_implementsCheckBox");
			this._implementsCheckBox.Name = "_implementsCheckBox";
			this._implementsCheckBox.CheckedChanged += new System.EventHandler(this.OnImplementsCheckBoxCheckedChanged);
			// 
			// _functionBlockRadioButton
			// 
			resources.ApplyResources(this._functionBlockRadioButton, "_functionBlockRadioButton");
			this._functionBlockRadioButton.Name = "_functionBlockRadioButton";
			this._functionBlockRadioButton.CheckedChanged += new System.EventHandler(this.OnFunctionBlockRadioButtonCheckedChanged);
			// 
			// _programRadioButton
			// 
			resources.ApplyResources(this._programRadioButton, "_programRadioButton");
			this._programRadioButton.Name = "_programRadioButton";
			this._programRadioButton.CheckedChanged += new System.EventHandler(this.OnProgramRadioButtonCheckedChanged);
			// 
			// _languageComboBox
			// 
			this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._languageComboBox, "_languageComboBox");
			this._languageComboBox.Name = "_languageComboBox";
			this._languageComboBox.Sorted = true;
			this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this._languageComboBox_SelectedIndexChanged);
			// 
			// _languageLabel
			// 
			resources.ApplyResources(this._languageLabel, "_languageLabel");
			this._languageLabel.Name = "_languageLabel";
			// 
			// POUWizardPage
			// 
			this.Controls.Add(this._languageComboBox);
			this.Controls.Add(this._languageLabel);
			this.Controls.Add(this._typeGroupBox);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "POUWizardPage";
			this._typeGroupBox.ResumeLayout(false);
			this._typeGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void OnProgramRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnFunctionBlockRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnImplementsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// This handler runs on both checking and unchecking. The language is remembered by its
		/// type GUID string because refilling clears the selection. If that language was filtered
		/// out, SelectLanguage falls back to the first entry.
		/// </summary>
		private void OnFunctionRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			if (sender == _functionRadioButton)
			{
				string currentLanguage = null;
				if (_languageComboBox.SelectedItem != null)
				{
					currentLanguage = ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString;
				}

				FillLanguages(_languageComboBox, _functionRadioButton.Checked);

				SelectLanguage(_languageComboBox, currentLanguage);
			}
			UpdateControlStates();
		}

		private void OnInterfaceRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnFBExtendsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnItfExtendsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Requires a primary project. Starting from the single selected node, it walks up the
		/// parents and returns the first object whose meta type is an application object. If the
		/// selection is not exactly one node or no application is found, it returns Guid.Empty.
		/// </summary>
		private Guid ApplicationGuid
		{
			get
			{
				var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				System.Diagnostics.Debug.Assert(primaryProject != null);
				var asSelected = primaryProject.SelectedSVNodes;
				if (asSelected != null && asSelected.Length == 1)
				{
					for (Cmn.Objects.ISVNode node = asSelected[0]; node != null; node = node.Parent)
					{
						if (node.ObjectGuid != Guid.Empty)
						{
							var handle = primaryProject.Handle;
							var mto = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, node.ObjectGuid);
							if (mto != null && typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mto.ObjectType))
							{
								return mto.ObjectGuid;
							}
						}
					}
				}

				return System.Guid.Empty;
			}
		}

		private void OnReturnTypeBrowseButtonClick(object sender, EventArgs e)
		{
			try
			{
				PELTELOR.ElreVia.InputAssistant.IInputAssistantService ias = APEnvironment.CreateInputAssistantService();
				System.Diagnostics.Debug.Assert(ias != null);

				// The return type may be chosen from standard and structured types. The input
				// assistant is scoped to the primary project and the application found by
				// ApplicationGuid.
				var asCategories = new PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[]
				{
					APEnvironment.CreateStandardTypesInputAssistantCategory(),
					APEnvironment.CreateStructuredTypesInputAssistantCategory()
				};

				Guid guidApp = ApplicationGuid;

				int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				string stType = ias.Invoke(asCategories, null, null, null, null, null, iHandle, guidApp, this);

				// A null result, or any exception raised in the try block, leaves the return type
				// text unchanged.
				if (stType != null)
				{
					_returnTypeTextBox.Text = stType;
				}
			}
			catch
			{
			}
		}

		private void OnFBExtendsBrowseButtonClick(object sender, EventArgs e)
		{
			try
			{
				PELTELOR.ElreVia.InputAssistant.IInputAssistantService ias = APEnvironment.CreateInputAssistantService();
				System.Diagnostics.Debug.Assert(ias != null);

				PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory fbCategory = APEnvironment.CreateStructuredTypesInputAssistantCategory();
				// Only function blocks are offered, and they are inserted by name without
				// arguments, which is what an EXTENDS clause takes.
				fbCategory.POUTypes = new LanguageModel.Operator[] { LanguageModel.Operator.FunctionBlock };
				((PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory2)fbCategory).SetFlag(PELTELOR.ElreVia.InputAssistant.CategoryFlags.InsertWithArguments, false);
				((PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory)fbCategory).Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Functionblocks");

				var asCategories = new PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[]{
					fbCategory
				};

				Guid guidApp = ApplicationGuid;

				int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				string stType = ias.Invoke(asCategories, null, null, null, null, null, iHandle, guidApp, this);

				if (stType != null)
				{
					_fbExtendsTextBox.Text = stType;
				}
			}
			catch
			{
			}
		}

		private void OnImplementsBrowseButtonClick(object sender, EventArgs e)
		{
			try
			{
				PELTELOR.ElreVia.InputAssistant.IInputAssistantService iasHelper = APEnvironment.CreateInputAssistantService();
				System.Diagnostics.Debug.Assert(iasHelper != null);

				PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory itfCategory = APEnvironment.CreateStructuredTypesInputAssistantCategory();
				// Only interfaces are offered, inserted by name without arguments.
				itfCategory.POUTypes = new LanguageModel.Operator[] { LanguageModel.Operator.Interface };
				((PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory2)itfCategory).SetFlag(PELTELOR.ElreVia.InputAssistant.CategoryFlags.InsertWithArguments, false);
				((PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory)itfCategory).Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Interfaces");

				var asCategories = new PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[]{
					itfCategory
				};

				Guid guidApp = ApplicationGuid;

				int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				string stType = iasHelper.Invoke(asCategories, null, null, null, null, null, iHandle, guidApp, this);

				if (stType != null)
				{
					// Each chosen interface is appended with ", " so that repeated browsing builds
					// a list. Text made only of spaces is replaced instead.
					if (_implementsTextBox.Text.Trim().Length > 0)
					{
						_implementsTextBox.Text = _implementsTextBox.Text + ", " + stType;
					}
					else
					{
						_implementsTextBox.Text = stType;
					}
				}
			}
			catch
			{
			}
		}

		private void _comboPOULevel_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _languageComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		#endregion

		#region IValidateableControl Members

		/// <summary>
		/// Returns the page itself as the control to validate.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		#endregion
	}
}
