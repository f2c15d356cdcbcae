/*
 * Provides the wizard page for creating a method: a name combo box, a return type with a type
 * browser and, for methods of a POU, an implementation language and an access modifier. Initialize
 * must run before the page loads, because OnLoad reads _bPOUMethod to decide whether to fill the
 * language and access lists. On load, the methods of the selected object's base signature and
 * interfaces become name suggestions. Picking a suggestion copies its return type and access and
 * locks those controls. Validate checks the entries and stores the chosen language. InterfaceText
 * then either returns the suggested method's existing declaration or builds a new METHOD header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Utilities;
using System.Resources;

namespace PELTELOR.ElreVia.MethodObject
{
	#region MethodWizardPage class

	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_method.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/pou_method.htm")]
	public class MethodWizardPage : UserControl, IValidateableControl
	{
		#region data

		/// <summary>
		/// Set only by Initialize; when false, the language and access controls are hidden,
		/// Validate skips the language check and ImplementationObjectFactory returns null.
		/// </summary>
		private bool _bPOUMethod;
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.Label _languageLabel;
		private System.Windows.Forms.ComboBox _languageComboBox;
		private System.Windows.Forms.Label _returnTypeLabel;
		private System.Windows.Forms.TextBox _returnTypeTextBox;
		private System.Windows.Forms.Button _returnTypeBrowseButton;
		private System.Windows.Forms.ComboBox _accessComboBox;
		private System.Windows.Forms.Label _accessLabel;
		private System.Windows.Forms.ComboBox _cbName;
		private System.ComponentModel.Container components;

		#endregion

		#region ctor

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public MethodWizardPage()
		{
			InitializeComponent();
		}

		#endregion

		#region IValidateableControl implementation

		/// <summary>
		/// Validates all properties.
		/// </summary>
		/// <param name="stMessage">receives the error message</param>
		/// <param name="failedControl">receives the control that failed validation</param>
		/// <returns>true if all properties are valid</returns>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			string name = _cbName.Text.Trim();
			string ret = _returnTypeTextBox.Text.Trim();
			if(!AbstractMethodObject.CheckIdentifier(name))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
				failedControl = _cbName;
				return false;
			}
			if(_bPOUMethod)
			{
				if(_languageComboBox.SelectedItem == null)
				{
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoLanguageSelected");
					failedControl = _languageComboBox;
					return false;
				}
				// Persisting the chosen language here is what lets SelectLanguage preselect it the
				// next time OnLoad runs.
				OptionsHelper.Language = (_languageComboBox.SelectedItem != null) ? ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).TypeGuidString : string.Empty;
			}

			return true;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Allow disposing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#endregion Event handlers

		/// <summary>
		/// Iterator that yields nothing unless there is a primary project with exactly one selected
		/// node whose name resolves to a signature in the enclosing application's precompile scope.
		/// For that signature it visits the base signature id and then each interface id, and
		/// yields their sub-signatures that are methods, are not properties and are not abstract.
		/// It is lazy: no lookups happen until the result is enumerated.
		/// </summary>
		private IEnumerable<ISignature6> GetMethodsForBaseSignaturesOfCurrentSelection()
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
			{
				yield break;
			}
			ISVNode[] nodes = project.SelectedSVNodes;
			if (nodes == null || nodes.Length != 1)
			{
				yield break;
			}
			string stName = nodes[0].GetMetaObjectStub().Name;
			Guid applGuid = ApplicationGuid;
			IPreCompileContext applCtx = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(applGuid);
			if (applCtx == null)
			{
				yield break;
			}
			IPrecompileScope scope = applCtx.CreatePrecompileScope(Guid.Empty);
			if (scope == null)
			{
				yield break;
			}
			ISignature6 currentSign = scope.FindSignatureGlobal(stName) as ISignature6;
			if (currentSign == null)
			{
				yield break;
			}
			LList<int> baseIds = new LList<int>();
			baseIds.Add(currentSign.PrecompileBaseSignatureId);
			baseIds.AddRange(currentSign.PrecompileInterfaceSignatureIds);

			foreach (int precompileId in baseIds)
		    {
		        // Negative ids are skipped, as the base signature id can be negative, so a missing
		        // base or interface is ignored.
		        if (precompileId < 0)
		        {
		            continue;
		        }
		        
				ISignature6 sign = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(precompileId) as ISignature6;
				if (sign == null)
				{
					continue;
				}
                IPreCompileContext ctx = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContextOfSignature(sign);
				var subSigns = ctx.GetSubSignatures(sign.ObjectGuid);
				foreach (ISignature subSign in subSigns)
				{
					if (subSign == null || subSign.POUType != (Operator)OperatorConstants.TYPE_METHOD || subSign.HasAttribute("property") || subSign.GetFlag(SignatureFlag.Abstract))
					{
						continue;
					}
					yield return subSign as ISignature6;
				}
		    }
		}
		
		/// <summary>
		/// Return type is the text of the first output's type, empty when there is none. The access
		/// is PROTECTED or INTERNAL from the flags, otherwise empty, so private and public methods
		/// both get an empty modifier. SignId keeps the precompile id that InterfaceText later uses
		/// to fetch the original declaration.
		/// </summary>
		private MethodSuggestion CreateMethodSuggestion(ISignature6 sign)
		{
			string retType = "";
			string objName = sign.OrgName;
			string accessModifier = "";
			
			if ((sign.Outputs.Length > 0) && sign.Outputs[0] != null)
			{
				retType = sign.Outputs[0].Type.ToString();
			}
			if (sign.GetFlag(SignatureFlag.Protected))
			{
				accessModifier = "PROTECTED";
			}
			else if (sign.GetFlag(SignatureFlag.Internal))
			{
				accessModifier = "INTERNAL";
			}
				
			return new MethodSuggestion(){Name = objName, ReturnType = retType, AccessModifier = accessModifier,SignId =  sign.PrecompileId};
		}
		
		private void UpdateNameComboBox()
		{
			// Recreated on every call; before OnLoad runs it is null, so InterfaceText and the
			// name handler rely on the page having loaded.
			_suggestions = new LDictionary<string, MethodSuggestion>();
		    foreach (ISignature6 sign in GetMethodsForBaseSignaturesOfCurrentSelection())
		    {
                MethodSuggestion ms = CreateMethodSuggestion(sign);
                // Keyed by name, so a method found in both the base and an interface keeps only
                // the entry yielded last.
                _suggestions[ms.Name] = ms;
		    }
			// With no suggestions the combo box stays a plain text entry and the extra handlers
			// are not attached.
			if (_suggestions.Count < 1)
			{
			    return;
			}
			_cbName.DataSource = _suggestions.Values.ToArray();
			_cbName.DisplayMember = "Name";
			_cbName.ValueMember = "Name";
			_cbName.SelectedIndexChanged += _cbName_SelectedIndexChanged;
			// Hooking TextChanged as well means that typing a name matching a suggestion applies
			// it just like choosing it from the list.
			_cbName.TextChanged += _cbName_SelectedIndexChanged;
				

      }

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
            
            // Suggestions are filled before the language and access lists, and independently of
            // _bPOUMethod.
            UpdateNameComboBox();

            if(_bPOUMethod)
			{
				// Factories that implement IImplementationObjectFactory2 are listed only while
				// IsAvailable is true; all others are always listed. The combo box is sorted, so
				// entries appear ordered by factory name.
				ImplObjectFactoryEntry[] arEntries = (from f in APEnvironment.CreateImplementationObjectFactories()
                                                      where !(f is IImplementationObjectFactory2) || ((IImplementationObjectFactory2)f).IsAvailable
                                                      select new ImplObjectFactoryEntry(f)).ToArray();
				_languageComboBox.Items.Clear();
				_languageComboBox.Items.AddRange(arEntries);
				// Falls back to the first entry when no language is stored or the stored one is
				// not listed.
				SelectLanguage(OptionsHelper.Language);

                _accessComboBox.Items.Clear();
                // The item order empty, public, private, protected, internal gives the indices 0
                // to 4 that FillFromInterfaceText selects by number. The keywords come from a
                // scanner so they match the current language, and each gets a trailing space so
                // InterfaceText can put it straight before the name, as in "PRIVATE Foo".
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0) && _bPOUMethod)
                {
                    // find name of operators in current language
                    IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner("", false, false, false, false);
                    _accessComboBox.Items.Add("");
                    _accessComboBox.Items.Add(scanner.GetOperatorText(Operator.LT_PUBLIC) + " ");
                    _accessComboBox.Items.Add(scanner.GetOperatorText(Operator.LT_PRIVATE) + " ");
                    _accessComboBox.Items.Add(scanner.GetOperatorText(Operator.LT_PROTECTED) + " ");
                    _accessComboBox.Items.Add(scanner.GetOperatorText(Operator.LT_INTERNAL) + " ");
                    
                    _accessComboBox.SelectedIndex = 0;
                    _accessComboBox.Enabled = true;
                }
				else
				{
                    // While disabled, InterfaceText adds no access for names that are not
                    // suggestions, and FillFromInterfaceText leaves the selection alone.
                    _accessComboBox.Enabled = false;
				}
			}
		}

		#region Designer generated code
		/// <summary>
		/// This method is required for support of the designer.
		/// Do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MethodWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._languageLabel = new System.Windows.Forms.Label();
            this._languageComboBox = new System.Windows.Forms.ComboBox();
            this._returnTypeLabel = new System.Windows.Forms.Label();
            this._returnTypeTextBox = new System.Windows.Forms.TextBox();
            this._returnTypeBrowseButton = new System.Windows.Forms.Button();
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
            // _languageLabel
            // 
            resources.ApplyResources(this._languageLabel, "_languageLabel");
            this._languageLabel.Name = "_languageLabel";
            // 
            // _languageComboBox
            // 
            this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._languageComboBox, "_languageComboBox");
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Sorted = true;
            // 
            // _returnTypeLabel
            // 
            resources.ApplyResources(this._returnTypeLabel, "_returnTypeLabel");
            this._returnTypeLabel.Name = "_returnTypeLabel";
            // 
            // _returnTypeTextBox
            // 
            resources.ApplyResources(this._returnTypeTextBox, "_returnTypeTextBox");
            this._returnTypeTextBox.Name = "_returnTypeTextBox";
            // 
            // _returnTypeBrowseButton
            // 
            resources.ApplyResources(this._returnTypeBrowseButton, "_returnTypeBrowseButton");
            this._returnTypeBrowseButton.Name = "_returnTypeBrowseButton";
            this._returnTypeBrowseButton.Click += new System.EventHandler(this.OnReturnTypeBrowseButtonClick);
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
            // MethodWizardPage
            // 
            this.Controls.Add(this._cbName);
            this.Controls.Add(this._accessComboBox);
            this.Controls.Add(this._accessLabel);
            this.Controls.Add(this._returnTypeBrowseButton);
            this.Controls.Add(this._returnTypeTextBox);
            this.Controls.Add(this._returnTypeLabel);
            this.Controls.Add(this._languageComboBox);
            this.Controls.Add(this._languageLabel);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "MethodWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

		#region public methods

		/// <summary>
		/// The values that shall be displayed initially must be passed by this method.
		/// </summary>
		/// <param name="bPOUMethod">Wizard invoked for a method of a POU</param>
		public void Initialize(bool bPOUMethod)
		{
			_bPOUMethod = bPOUMethod;
			_languageLabel.Visible = _bPOUMethod;
			_languageComboBox.Visible = _bPOUMethod;
            _accessLabel.Visible = _bPOUMethod;
            _accessComboBox.Visible = _bPOUMethod;
       }

		#region properties

		/// <summary>
		/// The control that shall show the name of the method.
		/// Used for centralized methods of name checking.
		/// </summary>
		public System.Windows.Forms.Control ObjectNameControl
		{
			get { return _cbName; }
		}

        /// <summary>
        /// Matches project ids case-insensitively and returns -1 when no open project matches.
        /// </summary>
        internal static int GetProjectHandleForLibraryId(string libraryId)
        {
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (string.Compare(proj.Id, libraryId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return proj.Handle;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the declaration text of an existing method, or null when any step fails: the
        /// signature is unknown, the object does not exist or cannot be read, it is not a POU
        /// method, or its interface is not a text declaration. Library methods are looked up in the
        /// project whose id equals the signature's library path; otherwise the primary project is
        /// used.
        /// </summary>
        private string GetInterfaceForSignatureWithPrecompileId(int precompileId)
        {
            ISignature6 signature = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(precompileId);
            if (signature == null)
            {
                return null;
            }

            int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (!string.IsNullOrWhiteSpace(signature.LibraryPath))
            {
                handle = GetProjectHandleForLibraryId(signature.LibraryPath);
            }

            if (!APEnvironment.ObjectMgr.ExistsObject(handle, signature.ObjectGuid))
            {
                return null;
            }
			IMetaObject meth = APEnvironment.ObjectMgr.GetObjectToRead(handle, signature.ObjectGuid);
			if (meth == null)
			{
			    return null;
			}

            IPOUMethodObject pouMethod = meth.Object as IPOUMethodObject;
            if (pouMethod == null)
            {
                return null;
            }

			var itfObj = pouMethod.Interface as PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject;
			if (itfObj == null)
			{
                return null;
			}

            return itfObj.TextDocument.Text;
		}

        /// <summary>
        /// the text of a complete declaration section for the method interface
        /// </summary>
        internal string InterfaceText
        {
			get
			{
				// Example: the name "Start", the return type "BOOL" and the access "PRIVATE " give
				// "METHOD PRIVATE Start : BOOL" followed by an empty VAR_INPUT block. With an
				// empty return type the " : type" part is left out.
				string stObjectName = _cbName.Text.Trim();
				string access = string.Empty;
				// For a suggested name, the original declaration text is preferred. Only when it
				// cannot be read is a header composed, and then the access is taken even if the
				// combo box is disabled.
				if (_suggestions.ContainsKey(stObjectName))
				{

				    int signatureId = _suggestions[stObjectName].SignId;
				    var interfaceText = GetInterfaceForSignatureWithPrecompileId(signatureId);
				    if (!string.IsNullOrWhiteSpace(interfaceText))
				    {
				        return interfaceText;
				    }
				    
					if (_accessComboBox.SelectedItem != null)
					{
						access = _accessComboBox.SelectedItem.ToString();
					}
				}
				else if(_accessComboBox.Enabled && _accessComboBox.SelectedItem != null)
				{
					access = _accessComboBox.SelectedItem.ToString();
				}

                string stReturnType = _returnTypeTextBox.Text.Trim();
                
                if (stReturnType == string.Empty)
                {
				    return string.Format("METHOD {1}{0}\nVAR_INPUT\nEND_VAR\n", _cbName.Text, access);
                }
                
                return string.Format("METHOD {2}{0} : {1}\nVAR_INPUT\nEND_VAR\n", _cbName.Text, stReturnType, access);
            }
		}

		/// <summary>
		/// Returns the selected implementation object factory. Always null if the method
		/// does not belong to a POU.
		/// </summary>
		internal IImplementationObjectFactory ImplementationObjectFactory
		{
			get
			{
				if (_bPOUMethod && _languageComboBox.SelectedItem != null)
				{
					return ((ImplObjectFactoryEntry)(_languageComboBox.SelectedItem)).Factory;
				}
				else
				{
					return null;
				}

			}
		}
		#endregion

		#endregion

        /// <summary>
        /// Walks from the single selected node up through its parents and returns the guid of the
        /// first node whose object type implements IApplicationObject. Returns Guid.Empty when not
        /// exactly one node is selected or no such ancestor exists.
        /// </summary>
        private Guid ApplicationGuid
        {
            get 
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                Debug.Assert(project != null);
                ISVNode[] nodes = project.SelectedSVNodes;
                if (nodes != null && nodes.Length == 1)
                {
                    for (ISVNode svNode = nodes[0]; svNode != null; svNode = svNode.Parent)
                    {
                        if (svNode.ObjectGuid != Guid.Empty)
                        {
                            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, svNode.ObjectGuid);
                            if (stub != null && typeof(ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
                            {
                                return stub.ObjectGuid;
                            }
                        }
                    }
                }
                return Guid.Empty;
            }
        }

        private void OnReturnTypeBrowseButtonClick(object sender, EventArgs e)
        {
            // Opens the input assistant with the standard and structured type categories, scoped
            // to the primary project and the enclosing application. A null result, as on cancel,
            // leaves the text box unchanged, and any exception is swallowed, so a failure also
            // leaves it as it was.
            try
            {
                IInputAssistantService infassist = APEnvironment.CreateInputAssistantService();
                Debug.Assert(infassist != null);

                IInputAssistantCategory[] categories = new IInputAssistantCategory[2];
                categories[0] = APEnvironment.CreateStandardTypesInputAssistantCategory();
                categories[1] = APEnvironment.CreateStructuredTypesInputAssistantCategory();

                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                Guid applGuid = ApplicationGuid;

                string returnType = infassist.Invoke(categories, null, null, null, null, null,
                    projectHandle, applGuid, this);

                if (returnType != null)
                {
                    this._returnTypeTextBox.Text = returnType;
                }
            }
            catch { }
        }

        /// <summary>
        /// Fill the controls with the content of the method interface
        /// </summary>
        /// <param name="stItf">declaration section as text</param>
        internal void FillFromInterfaceText(string stItf)
        {
            // Parses the declaration to fill the return type from the first output and to pick the
            // access index. It throws on null input and does nothing when the parser is not an
            // IParser3.
            if (stItf == null)
            {
                throw new ArgumentNullException("stItf");
            }
        	var scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stItf, false, false, false, false);
			var parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner) as IParser3;

            if (parser != null)
            {
				var signature = parser.ParseInterface();
                if (signature.Outputs.Length > 0)
                {
                    if (signature.Outputs[0].Type != null)
                    {
                        this._returnTypeTextBox.Text = signature.Outputs[0].Type.ToString();
                    }
                }

                if (_accessComboBox.Enabled)
                {
                    // The indices follow the item order built in OnLoad.
                    if (signature.GetFlag(SignatureFlag.Private))
                    {
                        _accessComboBox.SelectedIndex = 2;
                    }
                    else if (signature.GetFlag(SignatureFlag.Protected))
                    {
                        _accessComboBox.SelectedIndex = 3;
                    }
                    else if (signature.GetFlag(SignatureFlag.Internal))
                    {
                        _accessComboBox.SelectedIndex = 4;
                    }
                    else if (stItf.IndexOf(" PUBLIC ", StringComparison.InvariantCultureIgnoreCase) > 0)
                    {
                        _accessComboBox.SelectedIndex = 1;
                    }
                    else
                    {
                        _accessComboBox.SelectedIndex = 0;
                    }
                }
            }
        }

		internal void SelectLanguage(string stLanguage)
		{
			// Does nothing on an empty list; an unknown or null language selects index 0.
			if(_languageComboBox.Items.Count > 0)
			{
				int index = ImplObjectFactoryEntry.FindLanguage(_languageComboBox, stLanguage);
				if(index < 0)
				{
					index = 0;
				}
				_languageComboBox.SelectedIndex = index;
			}
		}

        LDictionary<string, MethodSuggestion> _suggestions;
		/// <summary>
		/// Guards against re-entry, because changing the access selection and the return type text
		/// inside the handler can raise further events.
		/// </summary>
		bool inSelectionChanged;
        
        /// <summary>
        /// If the current text names a suggestion, its return type is copied. The access item is
        /// chosen by comparing trimmed items case-insensitively with the stored modifier, and an
        /// empty modifier clears the selection with -1. The return type, browse button and access
        /// controls are then disabled for suggested names and enabled for all other names.
        /// </summary>
        private void _cbName_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool isExisting = false;
			if (inSelectionChanged)
			{
				return;
			}
			inSelectionChanged = true;
			try
			{
				var name = _cbName.Text;
				if (_suggestions.ContainsKey(name))
				{
					isExisting =true;
                    MethodSuggestion ms = _suggestions[name];
					_returnTypeTextBox.Text = ms.ReturnType;
					
					if (string.IsNullOrWhiteSpace(ms.AccessModifier))
					{
						_accessComboBox.SelectedIndex = -1;
					}
					else
					{
						for (int i = 0; i < _accessComboBox.Items.Count; i++)
						{
							var item = _accessComboBox.Items[i] as string;
							if (item != null && item.Trim().Equals(ms.AccessModifier, StringComparison.OrdinalIgnoreCase))
							{
								_accessComboBox.SelectedIndex = i;
							}
						}
					}
				}
			}
			finally
			{
				inSelectionChanged = false;
			}
			{
				// Runs after the finally block, so the lock state follows every change of name
				// that reaches this point.
				_accessComboBox.Enabled = _returnTypeTextBox.Enabled = _returnTypeBrowseButton.Enabled = !isExisting;
			}
		}
	}

    #endregion

	#region ImplObjectFactoryEntry

	/// <summary>
	/// Class to store information of an ImplementationObject factory
	/// </summary>
	internal class ImplObjectFactoryEntry
	{
		#region data
		/// <summary>
		/// Wraps one factory so that the language combo box can show it by name and map it to a
		/// stored guid string.
		/// </summary>
		private IImplementationObjectFactory  _factory;
		#endregion

		#region ctor

		/// <summary>
		/// Standard ctor
		/// </summary>
		/// <param name="factory">the implementation object factory</param>
		public ImplObjectFactoryEntry(IImplementationObjectFactory factory)
		{
			_factory = factory;
		}

		#endregion

		#region properties
		/// <summary>
		/// Returns the factory
		/// </summary>
		public IImplementationObjectFactory Factory
		{
			get{ return _factory; }
		}
		#endregion

		#region methods
		/// <summary>
		/// For combobox
		/// </summary>
		/// <returns>the name of the factory</returns>
		public override string ToString()
		{
			// Used as the display text in the language combo box and, since that box is sorted, as
			// its sort key.
			return _factory.Name;
		}

		/// <summary>
		/// Returns the guid string for this type
		/// </summary>
		public string TypeGuidString
		{
			get
			{
				// This string is the value that Validate stores in OptionsHelper.Language and that
				// FindLanguage compares against. It is the text of Guid.Empty when the factory
				// type has no TypeGuidAttribute.
				return TypeGuid(_factory.GetType()).ToString();
			}
		}

		/// <summary>
		/// Find a language in an ImplObjectFactoryEntry-combo box and return the index.
		/// </summary>
		/// <param name="combo">ImplObjectFactoryEntry-combo</param>
		/// <param name="stLanguageGuid">guid string of the searched language</param>
		/// <returns>index or <0 if not found</returns>
		public static int FindLanguage(ComboBox combo, string stLanguageGuid)
		{
			// Compares with ordinal string equality, so a stored value must use the same format as
			// Guid.ToString to match.
			if (stLanguageGuid != null && combo.Items.Count > 0)
			{
				for (int i=0; i<combo.Items.Count; i++)
				{
					ImplObjectFactoryEntry fe = combo.Items[i] as ImplObjectFactoryEntry;
					if (fe != null)
					{
						if (fe.TypeGuidString == stLanguageGuid)
						{
							return i;
						}
					}
				}
			}
			return -1;
		}


		/// <summary>
		/// get type guid from GuidAttribute (defined on ImplObjectFactory type only, not on ImplObject)
		/// </summary>
		/// <param name="type">the factory type</param>
		/// <returns>the type guid or Guid.Empty</returns>
		public static Guid TypeGuid(Type type)
		{
			// Inherited attributes are not considered, so the attribute must be on the factory's
			// runtime type itself.
			var guidAttributes = type.GetCustomAttributes(typeof(TypeGuidAttribute), false) as TypeGuidAttribute[];
			if (guidAttributes != null && guidAttributes.Length > 0)
			{
				return guidAttributes[0].Guid;
			}
			else
			{
				return Guid.Empty;
			}
		}
		#endregion
	}

	#endregion

    /// <summary>
    /// One name suggestion; SignId is the precompile id that InterfaceText uses to fetch the
    /// existing declaration.
    /// </summary>
    internal class MethodSuggestion
    {
        public string Name { get; set; }
        public string ReturnType { get; set; }
        public string AccessModifier { get; set; }
        public int SignId { get; set; }
    }

	/// <summary>
	/// Serves only as the type key for the string resource lookups in Validate.
	/// </summary>
	internal class Strings
	{
	}

};
