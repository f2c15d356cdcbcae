using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Instantiation
{
	/// <summary>
	/// Implements a modal dialog to edit the properties of this instance.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{ABD4E352-4BD3-4CC6-8F92-39CAACF0BD6F}")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"core.VisualEditor.Editor.chm::/core_visualeditor_editor_home.htm")]
	public class VisualInstanceEditor : Form, IModalEditorView, IEditor
	{
		// Internal data members
		private int _nProjectHandle;
		private System.Guid _objectGuid;
		private IMetaObject _metaObject;
		// UI Elements
		private Label label1;
		private Button _btnInputAssistant;
		private Button _btnOK;
		private TextBox _tbVisu;
		private ErrorProvider _errors;
		private Label _lblText;
		private System.ComponentModel.IContainer components;
		private bool _bDuringReload;
		
		/// <summary>
		/// Creates a new instance of the instantiation editor.
		/// </summary>
		public VisualInstanceEditor()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Returns the main editor associated with this factory.
		/// </summary>
		public IEditor Editor{get{return this as IEditor;}}
		
		/// <summary>
		/// Returns the form associated with this editor.
		/// </summary>
		public Form Form{get{return this;}}

		#region IEditor Members
		
		/// <summary>
		/// Gets the object associated with this editor for reading.
		/// </summary>
		/// <returns>the object.</returns>
		public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead()
		{
			// The read object is cached until SetObject or Save resets it.
			if (_metaObject == null) _metaObject = SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			return _metaObject;
		}
		
		/// <summary>
		/// Returns the guid of the associated object.
		/// </summary>
		public System.Guid ObjectGuid{get{return _objectGuid;}}

		/// <summary>
		/// Reloads the editor.
		/// </summary>
		public void Reload()
		{
			try
			{
				// Setting the text box below raises TextChanged; this flag stops that from being
				// treated as a user edit that would modify the object.
				_bDuringReload = true;
				IVisualInstanceObject instanceObject = GetVisualInstanceObject(false);
				_tbVisu.Text = instanceObject.QualifiedVisualizationName;
				this.Text = SystemInstances.ObjectMgr.GetFullName(instanceObject.MetaObject.ProjectHandle, instanceObject.MetaObject.ObjectGuid);
				// The error icon reflects whether the referenced screen exists, without changing
				// anything.
				SetErrorState(!instanceObject.ExistsVisualObject());
			}
			finally
			{
				_bDuringReload = false;
			}
		}
		
		/// <summary>
		/// Sets the object to edit in this editor.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="objectGuid">the object guid.</param>
		public void SetObject(int nProjectHandle, System.Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			// Dropping the cached object makes the next read or modify fetch it for the new guid.
			_metaObject = null;
		}
		
		/// <summary>
		/// Saves the changes.
		/// </summary>
		/// <param name="bCommit">if the unit shall be compiled.</param>
		public void Save(bool bCommit)
		{
			// Only an object obtained for modification is written back; a read-only copy is just
			// discarded.
			if (_metaObject != null && SystemInstances.ObjectMgr.IsObjectToModify(_metaObject))
				SystemInstances.ObjectMgr.SetObject(_metaObject, bCommit, this.Editor);
			_metaObject = null;
		}
		
		#endregion

		#region IModalEditorView Members

		/// <summary>
		/// Gets the object associated with this editor for modifying.
		/// </summary>
		/// <returns>the object.</returns>		
		public IMetaObject GetObjectToModify()
		{
			try
			{
				// A cached object is reused only if it is already the modifiable one; a cached
				// read copy is replaced.
				if (_metaObject != null && SystemInstances.ObjectMgr.IsObjectToModify(_metaObject)) return _metaObject;
				else
				{
					_metaObject = SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
					return _metaObject;
				}
			}
			catch
			{
				// Any failure to get a modifiable object is reported as null, which callers treat
				// as "editing not allowed".
				return null;
			}
		}

		/// <summary>
		/// Returns the associated project handle.
		/// </summary>
		public int ProjectHandle {get{return _nProjectHandle;}}

		#endregion
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualInstanceEditor));
			this.label1 = new System.Windows.Forms.Label();
			this._lblText = new System.Windows.Forms.Label();
			this._tbVisu = new System.Windows.Forms.TextBox();
			this._btnInputAssistant = new System.Windows.Forms.Button();
			this._btnOK = new System.Windows.Forms.Button();
			this._errors = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errors)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this._errors.SetError(this.label1, resources.GetString("label1.Error"));
			this.label1.Font = null;
			this._errors.SetIconAlignment(this.label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
			this._errors.SetIconPadding(this.label1, ((int)(resources.GetObject("label1.IconPadding"))));
			this.label1.Name = "label1";
			// 
			// _lblText
			// 
			this._lblText.AccessibleDescription = null;
			this._lblText.AccessibleName = null;
			resources.ApplyResources(this._lblText, "_lblText");
			this._errors.SetError(this._lblText, resources.GetString("_lblText.Error"));
			this._lblText.Font = null;
			this._errors.SetIconAlignment(this._lblText, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblText.IconAlignment"))));
			this._errors.SetIconPadding(this._lblText, ((int)(resources.GetObject("_lblText.IconPadding"))));
			// 
			// _tbVisu
			// 
			this._tbVisu.AccessibleDescription = null;
			this._tbVisu.AccessibleName = null;
			resources.ApplyResources(this._tbVisu, "_tbVisu");
			this._tbVisu.BackgroundImage = null;
			this._errors.SetError(this._tbVisu, resources.GetString("_tbVisu.Error"));
			this._tbVisu.Font = null;
			this._errors.SetIconAlignment(this._tbVisu, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbVisu.IconAlignment"))));
			this._errors.SetIconPadding(this._tbVisu, ((int)(resources.GetObject("_tbVisu.IconPadding"))));
			this._tbVisu.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._tbVisu_KeyPress);
			this._tbVisu.TextChanged += new System.EventHandler(this._tbVisu_TextChanged);
			// 
			// _btnInputAssistant
			// 
			this._btnInputAssistant.AccessibleDescription = null;
			this._btnInputAssistant.AccessibleName = null;
			resources.ApplyResources(this._btnInputAssistant, "_btnInputAssistant");
			this._btnInputAssistant.BackgroundImage = null;
			this._errors.SetError(this._btnInputAssistant, resources.GetString("_btnInputAssistant.Error"));
			this._btnInputAssistant.Font = null;
			this._errors.SetIconAlignment(this._btnInputAssistant, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_btnInputAssistant.IconAlignment"))));
			this._errors.SetIconPadding(this._btnInputAssistant, ((int)(resources.GetObject("_btnInputAssistant.IconPadding"))));
			this._btnInputAssistant.Click += new System.EventHandler(this._btnInputAssistant_Click);
			// 
			// _btnOK
			// 
			this._btnOK.AccessibleDescription = null;
			this._btnOK.AccessibleName = null;
			resources.ApplyResources(this._btnOK, "_btnOK");
			this._btnOK.BackgroundImage = null;
			this._errors.SetError(this._btnOK, resources.GetString("_btnOK.Error"));
			this._btnOK.Font = null;
			this._errors.SetIconAlignment(this._btnOK, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_btnOK.IconAlignment"))));
			this._errors.SetIconPadding(this._btnOK, ((int)(resources.GetObject("_btnOK.IconPadding"))));
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _errors
			// 
			resources.ApplyResources(this._errors, "_errors");
			this._errors.ContainerControl = this;
			// 
			// VisualInstanceEditor
			// 
			this.AcceptButton = this._btnOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._btnOK;
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._btnInputAssistant);
			this.Controls.Add(this._tbVisu);
			this.Controls.Add(this._lblText);
			this.Controls.Add(this.label1);
			this.Font = null;
			((System.ComponentModel.ISupportInitialize)(this._errors)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void _tbVisu_TextChanged(object sender, System.EventArgs e)
		{
			if (_bDuringReload) return;
			AssignVisualObject();
		}

		private void _btnInputAssistant_Click(object sender, System.EventArgs e)
		{
			IInputAssistantService service = ComponentManager.Singleton.CreateInstance(InputAssistantGuids.InputAssistantService) as IInputAssistantService;
			IInputAssistantCategory[] categories = new IInputAssistantCategory[] { 
				ComponentManager.Singleton.CreateInstance(InputAssistantGuids.ProjectVisualizations) as IInputAssistantCategory, 
				ComponentManager.Singleton.CreateInstance(InputAssistantGuids.LibraryVisualizations) as IInputAssistantCategory };
			string stQualifiedName = service.Invoke(categories, null, null, null, null, null, SystemInstances.Engine.Projects.PrimaryProject.Handle, System.Guid.Empty, this);

			// A null result means the assistant was cancelled and nothing changes.
			if (stQualifiedName != null)
			{
				// This is the only way to enforce undo units ...
				if (GetVisualInstanceObject(true) == null) return;
				
				// Setting the text raises TextChanged, which resolves the name and stores it in
				// the object.
				_tbVisu.Text = stQualifiedName;
			}
		}

		private IVisualInstanceObject GetVisualInstanceObject(bool bToModify)
		{
			IMetaObject metaObject = null;
			
			if(bToModify)
				metaObject = GetObjectToModify();
			else
				metaObject = GetObjectToRead();
			
			if (metaObject != null) return metaObject.Object as IVisualInstanceObject;
			return null;
		}
		
		private void AssignVisualObject()
		{
			IVisualInstanceObject instanceObject = GetVisualInstanceObject(true);
			if (instanceObject == null) return;
			IVisualObjectSearchAlgorithms2 searchAlgos = ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms) as IVisualObjectSearchAlgorithms2;
			int nLibraryHandle = 0;
			System.Guid objectGuid = System.Guid.Empty;
			// The name is looked up relative to the object's project and parent, with surrounding
			// spaces removed.
			bool bResult = searchAlgos.FindVisualization(_tbVisu.Text.Trim(), _metaObject.ProjectHandle, _metaObject.ParentObjectGuid, ref nLibraryHandle, ref objectGuid);
			if (bResult)
			{
				IVisualObjectIdentification vioIdent = instanceObject.VisualizationIdentification;
				vioIdent.ObjectGuid = objectGuid;
				vioIdent.LibraryDisplayName = searchAlgos.GetLibraryDisplayName(nLibraryHandle);
				// The identification is assigned back through the setter so the change is recorded
				// on the modifiable object.
				GetVisualInstanceObject(true).VisualizationIdentification = vioIdent;
				SetErrorState(false);
			}
			else
			{
				IVisualObjectIdentification vioIdent = instanceObject.VisualizationIdentification;
				// An unknown name clears the stored reference and shows the error icon, instead of
				// keeping the previous target.
				vioIdent.Clear();
				GetVisualInstanceObject(true).VisualizationIdentification = vioIdent;
				SetErrorState(true);
			}
		}
		
		private void SetErrorState(bool bSet)
		{
			if (bSet) _errors.SetError(_tbVisu, SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualObjectNotExisiting"));
			else _errors.SetError(_tbVisu, null);
		}

		private void _tbVisu_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			IVisualInstanceObject instanceObject = GetVisualInstanceObject(true);
			// Keystrokes are swallowed when the object cannot be modified, so the text box acts as
			// read-only.
			if (instanceObject == null) e.Handled = true;
		}
	}

	/// <summary>
	/// The factory for the instantiation editor.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{561EC0CC-BAB9-49E0-8FF0-7FCDF243350B}")]
	public class VisualInstanceEditorFactory : IModalEditorViewFactory, IEditorViewFactory
	{
		/// <summary>
		/// Creates a new instance of the modal editor associated with this factory.
		/// </summary>
		/// <returns>the editor.</returns>
		public IModalEditorView Create()
		{
			return new VisualInstanceEditor();
		}

		/// <summary>
		/// Test if this factory can create an editor for a specific type and possible embedded object types.
		/// </summary>
		/// <param name="objectType">the type of the object to edit.</param>
		/// <param name="embeddedObjectTypes">the embedded types to edit. May be null.</param>
		/// <returns></returns>
		public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
		{
			// Only visual instance objects without embedded types are edited by this dialog.
			return (
				objectType != null &&
				typeof(IVisualInstanceObject).IsAssignableFrom(objectType) &&
				(embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
				);
		}

		/// <summary>
		/// Returns the Icon (32x32) of this factory.
		/// </summary>
		public System.Drawing.Icon LargeIcon 
		{
			get
			{
				return SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.VisualInstLarge.ico");
			}
		}

		/// <summary>
		/// Returns the Description of this factory.
		/// </summary>
		public string Description 
		{
			get
			{
				return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualInstanceEditorFactory_Description");
			}
		}

		/// <summary>
		/// Returns the Name of this factory.
		/// </summary>
		public string Name 
		{
			get
			{
				return SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualInstanceEditorFactory_Name");
			}
		}

		/// <summary>
		/// Returns the Icon (16x16) of this factory.
		/// </summary>
		public System.Drawing.Icon SmallIcon 
		{
			get
			{
				return SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.VisualInstSmall.ico");
			}
		}
	}
}
