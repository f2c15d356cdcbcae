/*
 * Provides a Windows Forms page that collects a property's name, return type, access modifier and
 * implementation language, and turns them into declaration text. When loaded, it resolves the one
 * selected object's signature in its application's precompile context and gathers property getters
 * and setters from that signature's base and interface signatures. These are offered as name
 * suggestions, and picking an exact suggestion copies its type and access and locks those fields.
 * The two constructor flags decide which controls are hidden, how InterfaceText is built and which
 * checks Validate runs. FillFromInterfaceText parses an existing declaration back into the access
 * and return type controls.
 */
namespace PELTELOR.ElreVia.PropertyObject
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Linq;
	using System.Windows.Forms;
	
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.ImplementationObject;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.Utilities;
	
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_property.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/Properties.htm")]
	public class PropertyWizardPage : UserControl, IValidateableControl {
		/// <summary>
		/// When false, the constructor hides the language and access controls, OnHandleCreated adds
		/// no access items, and ImplementationObjectFactory returns null.
		/// </summary>
		private bool _bPOUMethod = true;
		/// <summary>
		/// When set, the page edits an accessor only: name and return type controls are hidden,
		/// InterfaceText yields a bare VAR block, and Validate skips the name and type checks.
		/// </summary>
		private bool _bPropertyAccessor;
		
		private Label _nameLabel;
		private Button _returnTypeBrowseButton;
		private TextBox _returnTypeTextBox;
		private Label _returnTypeLabel;
		private ComboBox _languageComboBox;
		private Label _languageLabel;
		private ComboBox _accessComboBox;
		private Label _accessLabel;
		private ComboBox _cbName;

		private Container components = null;

		/// <summary>
		/// Set while _cbName_SelectedIndexChanged runs, so a nested call to that handler returns at
		/// once.
		/// </summary>
		private bool inSelectionChanged;

		public PropertyWizardPage() {
			InitializeComponent();
		}
		
		/// <summary>
		/// Yields nothing unless a primary project exists, exactly one node is selected, and the
		/// context, global scope and signature for that node's name can all be found. It then walks
		/// the base signature ID and the interface signature IDs.
		/// </summary>
		IEnumerable<PropertySuggestion> GetPropertiesForBaseSignaturesOfCurrentSelection() {
			// get current project
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (proj == null) {
				yield break;
			}
			
			ISVNode[] nodes = proj.SelectedSVNodes;
			// only if exactly one node is selected
			if (nodes == null || nodes.Length != 1) {
				yield break;
			}
			
			string name = nodes[0].GetMetaObjectStub().Name;
			
			Guid appGuid = ApplicationGuid;
			IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
			if (context == null) {
				yield break;
			}
			IPrecompileScope global = context.CreatePrecompileScope(Guid.Empty);
			if (global == null) {
				yield break;
			}
			ISignature6 poSignature = global.FindSignatureGlobal(name) as ISignature6;
			if (poSignature == null) {
				yield break;
			}
			
			// The base ID is added first, so base accessors are yielded before interface ones.
			// UpdateNameComboBox keeps the last suggestion for a repeated name.
			LList<int> ids = new LList<int>();
			ids.Add(poSignature.PrecompileBaseSignatureId);
			ids.AddRange(poSignature.PrecompileInterfaceSignatureIds);
			foreach(int id in ids) {
				// Negative IDs are skipped.
				if (id < 0)
					continue;
				ISignature6 pouSignature = (ISignature6)APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(id);
				if (pouSignature == null)
					continue;
				IPreCompileContext pouContext = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(pouSignature);
				ISignature[] subSignatures = pouContext.GetSubSignatures(pouSignature.ObjectGuid);

				for (int i = 0; i < subSignatures.Length; ++i) {
					ISignature objSignature = subSignatures[i];
					// Keeps explicit, non-transition methods with the property attribute whose
					// names start with __get or __set in any case. Stripping the five-character
					// prefix turns __getSpeed into Speed, which is then matched case-insensitively
					// against the variables of the base or interface signature to find the type.
					if (objSignature != null &&
					objSignature.POUType == Operator.Method &&
					objSignature.HasAttribute("property") &&
					!objSignature.HasAttribute("transition") &&
					!objSignature.GetFlag(SignatureFlag.IsImplicit) &&
					(objSignature.Name.StartsWith("__set", StringComparison.OrdinalIgnoreCase)
					|| objSignature.Name.StartsWith("__get", StringComparison.OrdinalIgnoreCase))) {
						string propName = objSignature.Name.Substring(5);
						
						IVariable[] variables = pouSignature.All;
						for (int j = 0; j < variables.Length; j++) {
							IVariable var = variables[j];
							if (var.Name.Equals(propName, StringComparison.CurrentCultureIgnoreCase)) {
								yield return CreatePropertySuggestion(objSignature, var);
								// Stops at the first matching variable, so each accessor yields at
								// most one suggestion.
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the variable's original-cased name and the text of its type. The modifier is
		/// PROTECTED or INTERNAL, taken from the accessor's flags with Protected checked first, and
		/// is empty otherwise.
		/// </summary>
		PropertySuggestion CreatePropertySuggestion(ISignature getterSetter, IVariable propVar) {
			string name = propVar.OrgName;
			string retType = propVar.Type.ToString();
			string accessModifier = string.Empty;
			if (getterSetter.GetFlag(SignatureFlag.Protected)) {
				accessModifier = "PROTECTED";
			} else if (getterSetter.GetFlag(SignatureFlag.Internal)) {
				accessModifier = "INTERNAL";
			}

			return new PropertySuggestion { Name = name, ReturnType = retType, AccessModifier = accessModifier };
		}
		
		/// <summary>
		/// Rebuilds the map on each call. With no suggestions the combo box is not bound and acts
		/// as a free-text name field. Otherwise the suggestions become its items, bound by Name,
		/// and both selecting and typing run _cbName_SelectedIndexChanged.
		/// </summary>
		void UpdateNameComboBox() {
			_suggestions = new LDictionary<string, PropertySuggestion>();
			foreach (PropertySuggestion ps in GetPropertiesForBaseSignaturesOfCurrentSelection()) {
				_suggestions[ps.Name] = ps;
			}

			if (_suggestions.Count < 1) {
				return;
			}

			this._cbName.DataSource = _suggestions.Values.ToArray();
			this._cbName.DisplayMember = "Name";
			this._cbName.ValueMember = "Name";
			this._cbName.SelectedIndexChanged += new System.EventHandler(this._cbName_SelectedIndexChanged);
			this._cbName.TextChanged += new System.EventHandler(this._cbName_SelectedIndexChanged);
		}
		
		/// <summary>
		/// Suggestions are loaded here, after the constructors have set the mode flags.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			UpdateNameComboBox();
		}

		/// <summary>
		/// Maps a property name to its suggestion. It is filled by UpdateNameComboBox and read by
		/// _cbName_SelectedIndexChanged.
		/// </summary>
		LDictionary<string, PropertySuggestion> _suggestions;
		
		public PropertyWizardPage(bool bPOUMethod, bool bPropertyAccessor) : this()
		{
			_bPOUMethod = bPOUMethod;
			if (bPropertyAccessor)
			{
				_nameLabel.Hide();
				_cbName.Hide();
				
				_returnTypeBrowseButton.Hide();
				_returnTypeTextBox.Hide();
				_returnTypeLabel.Hide();
			}

			if (!bPOUMethod) {
				_languageComboBox.Hide();
				_languageLabel.Hide();
				_accessLabel.Hide();
				_accessComboBox.Hide();
			}

			_bPropertyAccessor = bPropertyAccessor;
		}

		/// <summary>
		/// True only for an accessor page outside a POU method; Validate accepts such a page
		/// without checks.
		/// </summary>
		internal bool InterfaceAccessor {
			get { return !_bPOUMethod && _bPropertyAccessor; }
		}
		
		internal Control ObjectNameControl {
			get { return _cbName; }
		}

		/// <summary>
		/// In accessor mode, yields the selected access item on its own line, followed by an empty
		/// VAR block. Otherwise, for example, name Speed, type INT and the empty access item give
		/// 'PROPERTY Speed : INT'. Access items already end in a space, and a disabled access box
		/// adds nothing.
		/// </summary>
		internal string InterfaceText {
			get {
				if (_bPropertyAccessor)
				{
					string stAccessModifier = string.Empty;
					if (_accessComboBox.Enabled && _accessComboBox.SelectedItem != null)
						stAccessModifier = _accessComboBox.SelectedItem.ToString() + "\r\n";
					return stAccessModifier + "VAR\r\nEND_VAR\r\n";
				}
				else
				{
					string stAccessModifier = string.Empty;
					if (_accessComboBox.Enabled && _accessComboBox.SelectedItem != null)
						stAccessModifier = _accessComboBox.SelectedItem.ToString();
					return string.Format("PROPERTY {2}{0} : {1}", _cbName.Text, _returnTypeTextBox.Text, stAccessModifier);
				}
			}
		}

		internal IImplementationObjectFactory ImplementationObjectFactory
		{
			// Null unless this is a POU method page with a language chosen.
			get { return (_bPOUMethod && _languageComboBox.SelectedItem != null) ? ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory : null; }
		}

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
		/// Fills the combo boxes once the window handle exists. The language list drops the older
		/// AWL factory and any IImplementationObjectFactory2 reporting itself unavailable, then
		/// preselects the saved language option.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			ImplObjectFactoryEntry[] languages = APEnvironment.CreateImplementationObjectFactories()
				.Where(f => new ImplObjectFactoryEntry(f).TypeGuidString != ImplementationObject.AWLGUIDSTRING)	// remove older AWL version
				.Where(f => !(f is IImplementationObjectFactory2) || ((IImplementationObjectFactory2)f).IsAvailable) // only add supported languages
				.Select(f => new ImplObjectFactoryEntry(f)).ToArray();
			
			_languageComboBox.Items.Clear();

			_languageComboBox.Items.AddRange(languages);
			SelectLanguage(OptionsHelper.Language);
			
			_accessComboBox.Items.Clear();
			
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0) && this._bPOUMethod) {
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
				this._accessComboBox.Items.Add(string.Empty);
				this._accessComboBox.Items.Add(scanner.GetOperatorText(Operator.PublicOperator) + " ");
				this._accessComboBox.Items.Add(scanner.GetOperatorText(Operator.ProtectedOperator) + " ");
				this._accessComboBox.Items.Add(scanner.GetOperatorText(Operator.InternalOperator) + " ");
				this._accessComboBox.Items.Add(scanner.GetOperatorText(Operator.PrivateOperator) + " ");
				// default value is public
				this._accessComboBox.SelectedIndex = 0;
				this._accessComboBox.Enabled = true;
			} else {
				this._accessComboBox.Enabled = false;
			}
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._returnTypeBrowseButton = new System.Windows.Forms.Button();
			this._returnTypeTextBox = new System.Windows.Forms.TextBox();
			this._returnTypeLabel = new System.Windows.Forms.Label();
			this._languageComboBox = new System.Windows.Forms.ComboBox();
			this._languageLabel = new System.Windows.Forms.Label();
			this._accessComboBox = new System.Windows.Forms.ComboBox();
			this._accessLabel = new System.Windows.Forms.Label();
			this._cbName = new System.Windows.Forms.ComboBox();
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
			// _languageComboBox
			// 
			this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._languageComboBox, "_languageComboBox");
			this._languageComboBox.Name = "_languageComboBox";
			this._languageComboBox.Sorted = true;
			// 
			// _languageLabel
			// 
			resources.ApplyResources(this._languageLabel, "_languageLabel");
			this._languageLabel.Name = "_languageLabel";
			// 
			// _accessComboBox
			// 
			this._accessComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._accessComboBox, "_accessComboBox");
			this._accessComboBox.Name = "_accessComboBox";
			// 
			// _accessLabel
			// 
			resources.ApplyResources(this._accessLabel, "_accessLabel");
			this._accessLabel.Name = "_accessLabel";
			// 
			// _cbName
			// 
			this._cbName.FormattingEnabled = true;
			resources.ApplyResources(this._cbName, "_cbName");
			this._cbName.Name = "_cbName";
			this._cbName.SelectedIndexChanged += new System.EventHandler(this._cbName_SelectedIndexChanged);
			// 
			// PropertyWizardPage
			// 
			this.Controls.Add(this._cbName);
			this.Controls.Add(this._accessComboBox);
			this.Controls.Add(this._accessLabel);
			this.Controls.Add(this._languageComboBox);
			this.Controls.Add(this._languageLabel);
			this.Controls.Add(this._returnTypeBrowseButton);
			this.Controls.Add(this._returnTypeTextBox);
			this.Controls.Add(this._returnTypeLabel);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "PropertyWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region IValidateableControl Members

		/// <summary>
		/// Outside accessor mode, requires a trimmed name that passes
		/// PropertyObject.CheckIdentifier and a non-blank trimmed return type. POU method pages
		/// also need a language. The first failure sets the message and control and returns false.
		/// On success the chosen language is stored as the new default.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl) {
			if (InterfaceAccessor) {
				return true;
			}
			
			if (!_bPropertyAccessor)
			{
				string stPropName = _cbName.Text.Trim();
				string stReturnType = _returnTypeTextBox.Text.Trim();
				if (!PropertyObject.CheckIdentifier(stPropName)) {
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
					failedControl = _cbName;
					return false;
				}
				else if (stReturnType.Length == 0) {
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EmptyReturnType");
					failedControl = _returnTypeTextBox;
					return false;
				}
			}

			if (_bPOUMethod) {
				if (_languageComboBox.SelectedItem == null) {
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoLanguageSelected");
					failedControl = _languageComboBox;
					return false;
				}
				OptionsHelper.Language = _languageComboBox.SelectedItem != null ? ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString : string.Empty;
			}
			return true;
		}
		/// <summary>
		/// Walks from the single selected node up through its parents and returns the GUID of the
		/// first object whose type implements IApplicationObject. Returns Guid.Empty if zero or
		/// several nodes are selected or no ancestor is an application.
		/// </summary>
		Guid ApplicationGuid {
			get {
				IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
				Debug.Assert(prj != null);
				ISVNode[] selected = prj.SelectedSVNodes;
				if (selected != null && selected.Length == 1) {
					for (ISVNode node = selected[0]; node != null; node = node.Parent) {
						if (node.ObjectGuid != Guid.Empty) {
							IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, node.ObjectGuid);
							if (stub != null
							    && typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType)) {
								return stub.ObjectGuid;
							}
						}
					}
				}
				return Guid.Empty;
			}
		}
		
		/// <summary>
		/// Offers standard and structured types. The project handle is passed only when an
		/// application was found, otherwise -1. A null result leaves the text unchanged, and any
		/// exception is swallowed.
		/// </summary>
		void OnReturnTypeBrowseButtonClick(object sender, EventArgs e) {
			try {
				IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
				Debug.Assert(inputAssistantService != null);
				IInputAssistantCategory[] categories = new IInputAssistantCategory[] {
					APEnvironment.CreateStandardTypesInputAssistantCategory(),
					APEnvironment.CreateStructuredTypesInputAssistantCategory()
				};
				int handle = -1;
				Guid guid = this.ApplicationGuid;
				if (guid != Guid.Empty) {
					handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				}
				string stResult = inputAssistantService.Invoke(categories, null, null, null, null, null, handle, guid, this);
				if (stResult != null) {
					_returnTypeTextBox.Text = stResult;
				}
			} catch { /* ignore */ }
		}

		#endregion

		/// <summary>
		/// Falls back to the first item when the language is not found. With an empty list, nothing
		/// is selected.
		/// </summary>
		internal void SelectLanguage(string stLanguage) {
			if (_languageComboBox.Items.Count > 0) {
				int index = ImplObjectFactoryEntry.FindLanguage(_languageComboBox, stLanguage);
				if (index < 0) {
					index = 0;
				}
				_languageComboBox.SelectedIndex = index;
			}
		}
		
		/// <summary>
		/// Changes nothing unless the text starts with the PROPERTY keyword. A following access
		/// operator selects its item index from the list built in OnHandleCreated, while a
		/// non-operator token is pushed back with SetPosition.
		/// </summary>
		internal void FillFromInterfaceText(string stItf) {
			if (stItf == null) {
				throw new ArgumentNullException("stItf");
			}
			
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stItf, false, false, false, false);
			IToken tok;

			if ((scanner.GetNext(out tok) == TokenType.Operator) && (scanner.GetOperator(tok) == Operator.Property)) {
				if ((scanner.GetNext(out tok) == TokenType.Operator)) {
					switch (scanner.GetOperator(tok)) {
							case Operator.ProtectedOperator:
								_accessComboBox.SelectedIndex = 2;
								break;
							case Operator.InternalOperator:
								_accessComboBox.SelectedIndex = 3;
								break;
							case Operator.PrivateOperator:
								_accessComboBox.SelectedIndex = 4;
								break;
							default:
								if (string.Compare(scanner.GetTokenText(tok), "PUBLIC", StringComparison.InvariantCultureIgnoreCase) == 0) {
									_accessComboBox.SelectedIndex = 1;
								}
								break;
					}
				} else {
					scanner.SetPosition(tok);
				}
				
				//
				// return type
				//
				if ((scanner.GetNext(out tok) != TokenType.Operator) || (scanner.GetOperator(tok) != Operator.Colon)) {
					scanner.SetPosition(tok);
				}
				
				// An identifier and a colon must follow. The type is parsed from the next token's
				// offset, and that many characters of the source are copied, so 'PROPERTY Speed :
				// INT' puts INT in the box.
				if ((scanner.GetNext(out tok) == TokenType.Identifier) && (scanner.GetNext(out tok) == TokenType.Operator) && (scanner.GetOperator(tok) == Operator.Colon)) {
					scanner.GetNext(out tok);
					int iReturnTypeOffset = tok.SourceOffset;
					scanner.SetPosition(tok);
					IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
					
					ICompiledType returnType = parser.ParseTypeDeclaration();
					if (returnType != null) {
						int iReturnTypeLen = returnType.ToString().Length;
						_returnTypeTextBox.Text = stItf.Substring(iReturnTypeOffset, iReturnTypeLen);
					}
				}
			}
		}

		/// <summary>
		/// When the text equals a suggestion key, copies its return type. It then selects the
		/// access item whose trimmed text matches the modifier ignoring case (the last match wins),
		/// or clears the selection when the modifier is empty.
		/// </summary>
		void _cbName_SelectedIndexChanged(object sender, EventArgs e) {
			if (inSelectionChanged)
				return;
			inSelectionChanged = true;
			bool exact = false;
			try {
				string name = _cbName.Text;
				if (_suggestions.ContainsKey(name)) {
					exact = true;
					PropertySuggestion item = _suggestions[name];
					this._returnTypeTextBox.Text = item.ReturnType;
					if (string.IsNullOrWhiteSpace(item.AccessModifier)) {
						this._accessComboBox.SelectedIndex = -1;
					} else {
						for (int i = 0; i < this._accessComboBox.Items.Count; i++) {
							string acm = this._accessComboBox.Items[i] as string;
							if (acm != null && acm.Trim().Equals(item.AccessModifier, StringComparison.OrdinalIgnoreCase)) {
								this._accessComboBox.SelectedIndex = i;
							}
						}
					}
				}
			} finally {
				inSelectionChanged = false;
			}
			
			// An exact match locks access, type and browse; any other text unlocks them.
			this._accessComboBox.Enabled = _returnTypeTextBox.Enabled = _returnTypeBrowseButton.Enabled = !exact;
		}
	}
}
