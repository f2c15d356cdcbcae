/*
 * Provides a wizard page where the user names a new program, function block or function and picks
 * its implementation language and, for a function, its return type. OnLoad restores the previous
 * type and language from OptionsHelper, fills the language combo through FillLanguages and
 * SelectLanguage, then runs UpdateControlStates. UpdateControlStates and the radio handlers keep
 * functions away from languages whose factories implement IRequiresState. Validate checks the
 * input and only then stores the choices back into OptionsHelper. InterfaceText builds a
 * declaration skeleton from the controls, and FillFromInterfaceText parses one to set the controls
 * again. LocalTargetSettings looks up two target settings by path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Core = PELTELOR.ElreVia.Core;
using ImplementationObject = PELTELOR.ElreVia.ImplementationObject;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;
using Objects = PELTELOR.ElreVia.Core.Objects;
using ApplicationObject = PELTELOR.ElreVia.ApplicationObject;
using InputAssistant = PELTELOR.ElreVia.InputAssistant;
using Components = PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// POU creation page of the new POU wizard (AP_NewPOU).
	/// </summary>
	public class SimplePOUWizardPage : System.Windows.Forms.UserControl, IPOUWizardPage, Core.Views.IValidateableControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.Button _returnTypeBrowseButton;
		private System.Windows.Forms.TextBox _returnTypeTextBox;
		private System.Windows.Forms.ComboBox _languageComboBox;
		private System.Windows.Forms.Label _returnTypeLabel;
		private System.Windows.Forms.GroupBox _typeGroupBox;
		private System.Windows.Forms.RadioButton _functionRadioButton;
		private System.Windows.Forms.RadioButton _functionBlockRadioButton;
		private System.Windows.Forms.RadioButton _programRadioButton;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.Label _languageLabel;

		/// <summary>
		/// Creates the page.
		/// </summary>
		public SimplePOUWizardPage()
		{
			InitializeComponent();
		}

		#region Overrides

		/// <summary>
		/// Raises checking the program radio if said.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Set radiobutton
			switch (OptionsHelper.ObjectType)
			{
				// Any stored type other than function block or function, including unknown values,
				// falls through to the program radio button.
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

			// These controls are forced visible and enabled on every load, so the Visible test in
			// the next call reduces to Checked.
			_functionRadioButton.Visible = true;
			_returnTypeTextBox.Visible = true;
			_returnTypeLabel.Visible = true;
			_returnTypeBrowseButton.Visible = true;
			_languageComboBox.Enabled = true;

			// Stateful languages are left out only when the page opens with a function selected.
			FillLanguages(_languageComboBox, _functionRadioButton.Visible && _functionRadioButton.Checked);
			// If the stored language is missing from the filtered list, the first entry is chosen.
			SelectLanguage(_languageComboBox, OptionsHelper.Language);

			// Runs after the combo is filled so that the selected language is available when
			// deciding whether the function button is allowed.
			UpdateControlStates();
		}
		#endregion //Overrides

		#region Statics
		/// <summary>
		/// Adds the available implementation languages to the specified combobox.
		/// </summary>
		/// <param name="languages">Specifies the combobox that receives the languages.</param>
		/// <param name="bRemoveWithState">True to leave out languages that require state.</param>
        public static void FillLanguages(ComboBox languages, bool bRemoveWithState)
        {
			// query available implementation object (languages) factories
			// and assign them as items to the language combo box
            var factories = from f in APEnvironment.CreateImplementationObjectFactories()
                            where !bRemoveWithState || !(f is ImplementationObject.IRequiresState)
                            where !(f is ImplementationObject.IImplementationObjectFactory2) || ((ImplementationObject.IImplementationObjectFactory2)f).IsAvailable
                            select new ImplObjectFactoryEntry(f);
            // The query is deferred, so ToArray runs the factory creation once and produces the
            // array that AddRange requires.
            var languageList = factories.ToArray();

            // BeginUpdate suppresses redraws while the items are replaced, and the finally block
            // restores redrawing even if AddRange throws. Clear drops the current selection, so
            // callers must reselect afterwards.
            try
            {
                languages.BeginUpdate();
                languages.Items.Clear();
                languages.Items.AddRange(languageList);
            }
            finally
            {
                languages.EndUpdate();
            }
		}

		/// <summary>
		/// Choose the language having the passed GUID as its ToString() representation.
		/// If it is not found, the first is chosen.
		/// If there are none, the combo is left alone.
		/// </summary>
		/// <param name="languages"></param>
		/// <param name="stLanguage"></param>
		private static void SelectLanguage(ComboBox languages, string stLanguage)
		{
			// An empty combo is left untouched and its SelectedItem stays null. Because the combo
			// is Sorted, the fallback index 0 is the language whose factory name sorts first.
			if (languages.Items.Count > 0)
			{
				int index = ImplObjectFactoryEntry.FindLanguage(languages, stLanguage);
				if (index < 0)
					index = 0;
				languages.SelectedIndex = index;
			}
		}
		#endregion //Statics

		private void UpdateControlStates()
		{
			// The return type controls are usable only for functions.
			_returnTypeLabel.Enabled = _functionRadioButton.Checked;
			_returnTypeTextBox.Enabled = _functionRadioButton.Checked;
			_returnTypeBrowseButton.Enabled = _functionRadioButton.Checked;
			
			if (_languageComboBox.SelectedItem != null)
			{
				// Functions are disabled when the selected language's factory implements
				// IRequiresState.
				_functionRadioButton.Enabled = !(typeof(ImplementationObject.IRequiresState)).IsAssignableFrom(((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory.GetType());
				// Switching to program raises the radio CheckedChanged handlers, which call this
				// method again, and the function handler refills the combo with every language.
				if (!_functionRadioButton.Enabled && _functionRadioButton.Checked)
				{
					_functionRadioButton.Checked = false;
					_programRadioButton.Checked = true;
				}
			}
		}

		private void _programRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _functionBlockRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _functionRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			// Runs on both check and uncheck of the function button. The GUID is saved first
			// because FillLanguages clears the combo and its selection.
			if (sender == _functionRadioButton)
			{
				string stLanguageGuid = null;
				if (_languageComboBox.SelectedItem != null)
				{
					stLanguageGuid = ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString;
				}
				FillLanguages(_languageComboBox, _functionRadioButton.Checked);
				// Restores the same language if it survived the filter. A null GUID, or a stateful
				// language removed when switching to function, makes FindLanguage return -1 and
				// selects the first entry instead.
				SelectLanguage(_languageComboBox, stLanguageGuid);
			}
			UpdateControlStates();
		}

		#region GUI
		private void _returnTypeBrowseButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				InputAssistant.IInputAssistantService srv = APEnvironment.CreateInputAssistantService();
				System.Diagnostics.Debug.Assert(srv != null);
				// The input assistant offers only standard and structured types for the return
				// type.
				InputAssistant.IInputAssistantCategory[] cat = new InputAssistant.IInputAssistantCategory[] { 
					APEnvironment.CreateStandardTypesInputAssistantCategory(),
					APEnvironment.CreateStructuredTypesInputAssistantCategory(),
					};
		
				// The project handle is passed only when an application was found above the
				// current selection; otherwise -1 and Guid.Empty are sent.
				int nHandle = -1;
				Guid appGuid = this.ApplicationGuid;
				if (appGuid != Guid.Empty)
					nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				string stSelection = srv.Invoke(cat, null, null, null, null, null, nHandle, appGuid, this);
				if (stSelection != null)
				{
					// A null result leaves the current return type text unchanged.
					_returnTypeTextBox.Text = stSelection;
				}
			}
			catch {}
		}

		private void _languageComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}
		#endregion //GUI

		#region Properties

		/// <summary>
		/// Starts at the single selected node and walks up through its parents to the first node
		/// whose object is an application object, returning that object's GUID. Zero or several
		/// selected nodes, or no application among the ancestors, give Guid.Empty. Nodes with an
		/// empty ObjectGuid are passed over.
		/// </summary>
		private Guid ApplicationGuid
		{
			get
			{
				Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				System.Diagnostics.Debug.Assert(project != null);
				Objects.ISVNode[] nodes = project.SelectedSVNodes;
				if (nodes != null && nodes.Length == 1)
				{
					Objects.ISVNode node = nodes[0];
					while (node != null)
					{
						if (node.ObjectGuid != Guid.Empty)
						{
							Objects.IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, node.ObjectGuid);
							if (mos != null && typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
							{
								return mos.ObjectGuid;
							}
						}
						node = node.Parent;
					}
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Safe POUs are not supported by this page; always false.
		/// </summary>
		public bool SafePOU
		{
			// Assignments are ignored.
			set { }
			get { return false; }
		}
		#endregion //Properties

		#region IPOUWizardPage Members
        /// <summary>
        /// Gets the Name Control of thi UserControl
        /// </summary>
		public Control ObjectNameControl
		{
			get { return _nameTextBox; }
		}

		/// <summary>
		/// Gets the control of this page.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Validates the page's contents
		/// </summary>
		/// <param name="stMessage"></param>
		/// <param name="failedControl"></param>
        public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// The name is trimmed before the identifier check. Checks run in order, and the first
			// failure returns its message and the control to focus.
			if (!POUObject.CheckIdentifier(_nameTextBox.Text.Trim()))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"NameMustBeIdentifier");
				failedControl = _nameTextBox;
				return false;
			}

			if (_languageComboBox.SelectedItem == null)
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"NoLanguageSelected");
				failedControl = _languageComboBox;
				return false;
			}

			// Choices are persisted only after both checks pass, so the next OnLoad restores the
			// last validated type and language.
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
			OptionsHelper.Language = _languageComboBox.SelectedItem != null ? ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString : string.Empty;

			return true;	// OK
		}
        /// <summary>
        /// Gets the factory of the selected language, or null if none is selected.
        /// </summary>
		public ImplementationObject.IImplementationObjectFactory ImplementationObjectFactory
		{
			get 
			{
				// Returns null while the combo is empty.
				return _languageComboBox.SelectedItem != null ? ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory : null;
			}
		}

		/// <summary>
		/// Always null; this page does not select a method language.
		/// </summary>
		public ImplementationObject.IImplementationObjectFactory MethodImplementationObjectFactory
		{
			get
			{
				return null;
			}
		}

        /// <summary>
        /// The inerface text built from all decisive controls and their status.
        /// </summary>
		public string InterfaceText
		{
			get
			{
				// For example, the name Foo with the function button checked and return type INT
				// gives "FUNCTION Foo : INT\nVAR_INPUT\nEND_VAR\nVAR\nEND_VAR\n". If no button is
				// checked, the result is an empty string.
				StringBuilder builder = new StringBuilder();
				if (_programRadioButton.Checked)
				{
					builder.AppendFormat("PROGRAM {0}\nVAR\nEND_VAR\n", _nameTextBox.Text);
				}
				else if (_functionBlockRadioButton.Checked)
				{
					builder.AppendFormat("FUNCTION_BLOCK {0}\nVAR_INPUT\nEND_VAR\nVAR_OUTPUT\nEND_VAR\nVAR\nEND_VAR\n", _nameTextBox.Text);
				}
				else if (_functionRadioButton.Checked)
				{
					builder.AppendFormat("FUNCTION {0} : {1}\nVAR_INPUT\nEND_VAR\nVAR\nEND_VAR\n", _nameTextBox.Text, _returnTypeTextBox.Text);
				}
				return builder.ToString();
			}
		}

		/// <summary>
		/// Returns <c>POULevel.Local</c>
		/// </summary>
		/// <remarks>
		/// Visibility of POUs created with this page cannot be influenced.
		/// </remarks>
		public POULevel Level
		{
			get { return POULevel.Local; }
		}

		/// <summary>
		/// Selects the language with the given guid in the language combobox.
		/// </summary>
		/// <param name="stLanguage"></param>
		public void SelectLanguage(string stLanguage)
		{
            // Falls back to the first language when the GUID is not found.
            SelectLanguage(_languageComboBox, stLanguage);
		}

		/// <summary>
		/// Feeds the user selections of this wizard page from the passed interface text.
		/// </summary>
		/// <param name="stItf"></param>
		/// <remarks>Can be used to revert the settings of this wizard page programmatically.</remarks>
		public void FillFromInterfaceText(string stItf)
		{
			if (stItf == null)
				throw new ArgumentNullException("stItf");

			// parse interface
			LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stItf, false, false, false, false);
			// When the parser does not implement IParser3, the page is left unchanged.
			LanguageModel.IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as LanguageModel.IParser3;
			if (parser != null)
			{
				LanguageModel.ISignature signature = parser.ParseInterface();
				// Other POU types change nothing. Setting a radio button raises its CheckedChanged
				// handler, and checking function also refills the language combo without stateful
				// languages.
				switch (signature.POUType)
				{
					case LanguageModel.Operator.FunctionBlock:
						// select function block
						_functionBlockRadioButton.Checked = true;
						break;

					case LanguageModel.Operator.Program:
						// select program
						_programRadioButton.Checked = true;
						break;

					case LanguageModel.Operator.Function:
						// select function
						_functionRadioButton.Checked = true;
										
						// fill in return type
						if (signature.Outputs.Length > 0 && signature.Outputs[0].Type != null)
							_returnTypeTextBox.Text = signature.Outputs[0].Type.ToString();
						break;
				}
			}
		}
		#endregion

		#region Vom Designer generiert
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimplePOUWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._returnTypeBrowseButton = new System.Windows.Forms.Button();
			this._returnTypeTextBox = new System.Windows.Forms.TextBox();
			this._languageComboBox = new System.Windows.Forms.ComboBox();
			this._returnTypeLabel = new System.Windows.Forms.Label();
			this._typeGroupBox = new System.Windows.Forms.GroupBox();
			this._functionRadioButton = new System.Windows.Forms.RadioButton();
			this._functionBlockRadioButton = new System.Windows.Forms.RadioButton();
			this._programRadioButton = new System.Windows.Forms.RadioButton();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._languageLabel = new System.Windows.Forms.Label();
			this._typeGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _returnTypeBrowseButton
			// 
			resources.ApplyResources(this._returnTypeBrowseButton, "_returnTypeBrowseButton");
			this._returnTypeBrowseButton.Name = "_returnTypeBrowseButton";
			this._returnTypeBrowseButton.Click += new System.EventHandler(this._returnTypeBrowseButton_Click);
			// 
			// _returnTypeTextBox
			// 
			resources.ApplyResources(this._returnTypeTextBox, "_returnTypeTextBox");
			this._returnTypeTextBox.Name = "_returnTypeTextBox";
			// 
			// _languageComboBox
			// 
			this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._languageComboBox, "_languageComboBox");
			this._languageComboBox.Name = "_languageComboBox";
			this._languageComboBox.Sorted = true;
			this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this._languageComboBox_SelectedIndexChanged);
			// 
			// _returnTypeLabel
			// 
			resources.ApplyResources(this._returnTypeLabel, "_returnTypeLabel");
			this._returnTypeLabel.Name = "_returnTypeLabel";
			// 
			// _typeGroupBox
			// 
			this._typeGroupBox.Controls.Add(this._returnTypeBrowseButton);
			this._typeGroupBox.Controls.Add(this._returnTypeTextBox);
			this._typeGroupBox.Controls.Add(this._returnTypeLabel);
			this._typeGroupBox.Controls.Add(this._functionRadioButton);
			this._typeGroupBox.Controls.Add(this._functionBlockRadioButton);
			this._typeGroupBox.Controls.Add(this._programRadioButton);
			resources.ApplyResources(this._typeGroupBox, "_typeGroupBox");
			this._typeGroupBox.Name = "_typeGroupBox";
			this._typeGroupBox.TabStop = false;
			// 
			// _functionRadioButton
			// 
			resources.ApplyResources(this._functionRadioButton, "_functionRadioButton");
			this._functionRadioButton.Name = "_functionRadioButton";
			this._functionRadioButton.CheckedChanged += new System.EventHandler(this._functionRadioButton_CheckedChanged);
			// 
			// _functionBlockRadioButton
			// 
			resources.ApplyResources(this._functionBlockRadioButton, "_functionBlockRadioButton");
			this._functionBlockRadioButton.Name = "_functionBlockRadioButton";
			this._functionBlockRadioButton.CheckedChanged += new System.EventHandler(this._functionBlockRadioButton_CheckedChanged);
			// 
			// _programRadioButton
			// 
			resources.ApplyResources(this._programRadioButton, "_programRadioButton");
			this._programRadioButton.Name = "_programRadioButton";
			this._programRadioButton.CheckedChanged += new System.EventHandler(this._programRadioButton_CheckedChanged);
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// _languageLabel
			// 
			resources.ApplyResources(this._languageLabel, "_languageLabel");
			this._languageLabel.Name = "_languageLabel";
			// 
			// SimplePOUWizardPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._languageComboBox);
			this.Controls.Add(this._typeGroupBox);
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._languageLabel);
			this.Controls.Add(this._nameLabel);
			this.Name = "SimplePOUWizardPage";
			this._typeGroupBox.ResumeLayout(false);
			this._typeGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}

    /// <summary>
    /// Target settings read by this plugin.
    /// </summary>
    [Components.TypeGuid("{85CE6114-92D8-4FA5-B560-A80DA651E39E}")]
    internal class LocalTargetSettings : Core.TargetSettings.ITargetSettingsUser
    {
        /// <summary>
        /// The setting is looked up by its path string on every access and is not cached.
        /// </summary>
        internal static Core.TargetSettings.IRegisteredTargetSetting SupportUserCheckFunctions
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\support_user_check_functions"); }
        }
        internal static Core.TargetSettings.IRegisteredTargetSetting PackMode
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\pack-mode"); }
        }
    }
}
