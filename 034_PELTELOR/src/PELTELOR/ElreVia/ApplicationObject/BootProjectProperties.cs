/*
 * Provides a properties page for an application's boot application settings. The factory offers
 * and creates the page for object types implementing IOnlineApplicationObject5. Initialize must
 * receive an editor before other members are used, since ProjectHandle, ObjectGuid and the object
 * accessors all delegate to it. Reload copies the settings into three check boxes, and each check
 * box handler writes its new state straight into the modifiable object, so Save has nothing to do.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using System.Drawing;

#endregion

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Editor for boot project properties setttings
	/// </summary>
	[TypeGuid("{C2B19761-48BA-4e42-B0D8-897B24E11255}")]
	public class BootProjectPropertiesFactory : IPropertiesEditorViewFactory, IEditorViewFactory
	{
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			return new BootProjectProperties();
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return (objectType != null && typeof(IOnlineApplicationObject5).IsAssignableFrom(objectType));
		}

		public Icon LargeIcon
		{
			// Reuses the small application icon, as there is no separate large one.
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BootAppPropertiesDescription"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BootAppPropertiesName"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico"); }
		}
	}

	public class BootProjectProperties : UserControl, IPropertiesEditorView, IEditor
	{
		private IEditor _editor;
		/// <summary>
		/// Set while the code itself changes check states, so the CheckedChanged handlers skip
		/// writing back to the object.
		/// </summary>
		private bool _bReloadActive = false;

		private System.ComponentModel.IContainer components;
		private CheckBox _checkReminder;
		private CheckBox _checkOnOnlineChange;
		private CheckBox _checkOnDownload;

		public BootProjectProperties()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Throws on null here rather than failing later in one of the members that delegate to the
		/// editor.
		/// </summary>
		public void Initialize(IEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");

			_editor = editor;
		}

		#region IPropertiesEditorView Members

		public Control Control
		{
			get { return this; }
		}

		public int ProjectHandle
		{
			get { return _editor.ProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _editor.ObjectGuid; }
		}

		/// <summary>
		/// Empty, because the object is always reached through the editor passed to Initialize.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
		}

		public void Reload()
		{
			_bReloadActive = true;
			IOnlineApplicationObject5 onlApp = GetObjectToRead().Object as IOnlineApplicationObject5;
			IBootApplicationSettings bootSettings = null;
			if (onlApp != null)
			{
				bootSettings = onlApp.BootApplicationSettings;
			}
			// When there is no online application object, or it has no settings, a fresh settings
			// instance supplies the values shown.
			if (bootSettings == null)
			{
				bootSettings = new BootApplicationSettings();
			}
			_checkOnDownload.Checked = bootSettings.CreateBootApplicationOnDownload;
			_checkOnOnlineChange.Checked = bootSettings.CreateBootApplicationOnOnlineChange;
			_checkReminder.Checked = bootSettings.RemindBootApplicationOnProjectClose;
			// Check target settings
			if (onlApp == null || !onlApp.TargetSupportsBootApplicationOnDownload)
			{
				// Disables all three options but keeps the loaded checked values visible.
				_checkOnDownload.Enabled = false;
				_checkOnOnlineChange.Enabled = false;
				_checkReminder.Enabled = false;
			}
			// A target exposing IOnlineApplicationObject7 can reject online-change boot
			// applications on its own. That box is then forced unchecked, and because
			// _bReloadActive is still set, the change is not written back.
			if (onlApp is IOnlineApplicationObject7 && !((IOnlineApplicationObject7)onlApp).TargetSupportsBootApplicationOnOnlineChange)
			{
				_checkOnOnlineChange.Checked = false;
				_checkOnOnlineChange.Enabled = false;
			}
			_bReloadActive = false;
		}

		/// <summary>
		/// Empty, because each change has already been written by its check box handler.
		/// </summary>
		public void Save(bool bCommit)
		{

		}

		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead();
		}

		public IMetaObject GetObjectToModify()
		{
			return _editor.GetObjectToModify();
		}

		#endregion

		private IOnlineApplicationObject5 GetAppObjectToModify()
		{
			// Returns null if the object is not an IOnlineApplicationObject5. The handlers' catch
			// blocks then revert the check box.
			return _editor.GetObjectToModify().Object as IOnlineApplicationObject5;
		}

		/// <summary>
		/// Writes the new state into the object being modified. If that throws, the box is flipped
		/// back to its prior state, and _bReloadActive is raised meanwhile so the revert does not
		/// trigger another write.
		/// </summary>
		private void _checkOnDownload_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				bool oldChecked = false;
				try
				{
					oldChecked = _checkOnDownload.Checked;
					GetAppObjectToModify().BootApplicationSettings.CreateBootApplicationOnDownload = _checkOnDownload.Checked;
				}
				catch
				{
					_bReloadActive = true;
					_checkOnDownload.Checked = !oldChecked;
					_bReloadActive = false;
				}
			}
		}

		/// <summary>
		/// Follows the same write-and-revert pattern as _checkOnDownload_CheckedChanged, for the
		/// online-change option.
		/// </summary>
		private void _checkOnOnlineChange_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				bool oldChecked = false;
				try
				{
					oldChecked = _checkOnOnlineChange.Checked;
					GetAppObjectToModify().BootApplicationSettings.CreateBootApplicationOnOnlineChange = _checkOnOnlineChange.Checked;
				}
				catch
				{
					_bReloadActive = true;
					_checkOnOnlineChange.Checked = !oldChecked;
					_bReloadActive = false;
				}
			}
		}

		/// <summary>
		/// Follows the same write-and-revert pattern, for the reminder on project close.
		/// </summary>
		private void _checkReminder_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				bool oldChecked = false;
				try
				{
					oldChecked = _checkReminder.Checked;
					GetAppObjectToModify().BootApplicationSettings.RemindBootApplicationOnProjectClose = _checkReminder.Checked;
				}
				catch
				{
					_bReloadActive = true;
					_checkReminder.Checked = !oldChecked;
					_bReloadActive = false;
				}
			}
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BootProjectProperties));
			this._checkReminder = new System.Windows.Forms.CheckBox();
			this._checkOnOnlineChange = new System.Windows.Forms.CheckBox();
			this._checkOnDownload = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _checkReminder
			// 
			resources.ApplyResources(this._checkReminder, "_checkReminder");
			this._checkReminder.Name = "_checkReminder";
			this._checkReminder.UseVisualStyleBackColor = true;
			this._checkReminder.CheckedChanged += new System.EventHandler(this._checkReminder_CheckedChanged);
			// 
			// _checkOnOnlineChange
			// 
			resources.ApplyResources(this._checkOnOnlineChange, "_checkOnOnlineChange");
			this._checkOnOnlineChange.Name = "_checkOnOnlineChange";
			this._checkOnOnlineChange.UseVisualStyleBackColor = true;
			this._checkOnOnlineChange.CheckedChanged += new System.EventHandler(this._checkOnOnlineChange_CheckedChanged);
			// 
			// _checkOnDownload
			// 
			resources.ApplyResources(this._checkOnDownload, "_checkOnDownload");
			this._checkOnDownload.Name = "_checkOnDownload";
			this._checkOnDownload.UseVisualStyleBackColor = true;
			this._checkOnDownload.CheckedChanged += new System.EventHandler(this._checkOnDownload_CheckedChanged);
			// 
			// BootProjectProperties
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._checkReminder);
			this.Controls.Add(this._checkOnOnlineChange);
			this.Controls.Add(this._checkOnDownload);
			this.Name = "BootProjectProperties";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
