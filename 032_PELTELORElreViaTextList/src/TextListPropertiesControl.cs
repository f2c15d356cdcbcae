/*
 * A WinForms control shows two check boxes for a text list's property block and writes each toggle
 * straight into that block. Reload reads the block through the wrapped editor's read-only object
 * and falls back to default values when there is no block. It raises a guard flag while it does
 * so, so the CheckedChanged events it causes write nothing back. The check box handlers fetch the
 * block for modification and create it when it is missing. When no modifiable object can be had,
 * they flip the check box back under the same guard. Initialize must run before Reload or any
 * member that forwards to the editor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
namespace PELTELOR.ElreVia.TextList
{
	public class TextListPropertiesControl : UserControl, IPropertiesEditorView, IEditor
	{
		#region Ctor

		public TextListPropertiesControl()
		{
			InitializeComponent();
		}

		#endregion

		#region IEditorView Member

		/// <summary>
		/// Stores the editor that GetProperty and every forwarding member rely on; a null editor is
		/// rejected.
		/// </summary>
		public void Initialize(IEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");
			_editor = editor;
		}

		public Control Control
		{
			get { return this; }
		}

		public int ProjectHandle
		{
			get
			{
				return _editor.ProjectHandle;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _editor.ObjectGuid;
			}
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
		}

		public void Reload()
		{
			try
			{
				// Raised before the check boxes change so their handlers skip writing; the finally
				// block clears it even if reading throws.
				_bDuringReload = true;
				TextListPropertiesObject to = GetProperty(false);
				if (to != null)
				{
					_cbDownloadByVisu.Checked = to.DownloadForVisu;
					_cbInternalUsage.Checked = to.Internal;
				}
				else
				{
					// With no stored block, the boxes show the values that match the
					// TextListPropertiesObject defaults.
					_cbDownloadByVisu.Checked = true;
					_cbInternalUsage.Checked = false;
				}
			}
			finally
			{
				_bDuringReload = false;
			}
		}

		public void Save(bool bCommit)
		{
		}

		#endregion

		#region IEditor Members

		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead();
		}

		public IMetaObject GetObjectToModify()
		{
			return _editor.GetObjectToModify();
		}

		#endregion

		#region Functions

		private void _cbDownloadByVisu_CheckedChanged(object sender, EventArgs e)
		{
			if (_bDuringReload == false)
			{
				TextListPropertiesObject to = GetProperty(true);
				if (to == null)
				{
					// No modifiable object was available, so the toggle is undone; because
					// ResetValue raises the guard, this reverse change does not come back through
					// here.
					ResetValue(delegate()
						{
							_cbDownloadByVisu.Checked = !_cbDownloadByVisu.Checked;
						});
					return;
				}
				to.DownloadForVisu = _cbDownloadByVisu.Checked;
			}
		}

		/// <summary>
		/// Runs the callback with the reload guard raised, so any check box changes it makes are
		/// not written to the object.
		/// </summary>
		private void ResetValue(VoidDelegate callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");
			try
			{
				_bDuringReload = true;
				callback();
			}
			finally
			{
				_bDuringReload = false;
			}
		}

		/// <summary>
		/// For reading, returns the existing block or null. For modifying, an exception from
		/// GetObjectToModify yields null, and a missing block is created with its defaults and
		/// added. For example, a modifiable object with no block gets a new one, and the caller
		/// then sets the clicked flag on it.
		/// </summary>
		private TextListPropertiesObject GetProperty(bool bToModify)
		{
			IMetaObject mo;
			if (bToModify)
			{
				try
				{
					mo = GetObjectToModify();
				}
				catch
				{
					mo = null;
				}
			}
			else
			{
				mo = GetObjectToRead();
			}
			if (mo != null)
			{
				// The direct cast throws if a property stored under this guid has another type.
				TextListPropertiesObject to = (TextListPropertiesObject)mo.GetProperty(TextListPropertiesObject.TypeGuid);
				if (to == null)
				{
					if (bToModify)
					{
						to = new TextListPropertiesObject();
						mo.AddProperty(to);
					}
				}
				return to;
			}
			return null;
		}

		private void _cbInternalUsage_CheckedChanged(object sender, EventArgs e)
		{
			if (_bDuringReload == false)
			{
				TextListPropertiesObject to = GetProperty(true);
				if (to == null)
				{
					ResetValue(delegate()
					{
						_cbInternalUsage.Checked = !_cbInternalUsage.Checked;
					});
					return;
				}
				to.Internal = _cbInternalUsage.Checked;
			}
		}

		#endregion

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TextListPropertiesControl));
			this._cbDownloadByVisu = new CheckBox();
			this._tooltip = new ToolTip(this.components);
			this._cbInternalUsage = new CheckBox();
			this.SuspendLayout();
			// 
			// _cbDownloadByVisu
			// 
			resources.ApplyResources(this._cbDownloadByVisu, "_cbDownloadByVisu");
			this._cbDownloadByVisu.Name = "_cbDownloadByVisu";
			this._tooltip.SetToolTip(this._cbDownloadByVisu, resources.GetString("_cbDownloadByVisu.ToolTip"));
			this._cbDownloadByVisu.UseVisualStyleBackColor = true;
			this._cbDownloadByVisu.CheckedChanged += new EventHandler(this._cbDownloadByVisu_CheckedChanged);
			// 
			// _cbInternalUsage
			// 
			resources.ApplyResources(this._cbInternalUsage, "_cbInternalUsage");
			this._cbInternalUsage.Name = "_cbInternalUsage";
			this._cbInternalUsage.UseVisualStyleBackColor = true;
			this._cbInternalUsage.CheckedChanged += new EventHandler(this._cbInternalUsage_CheckedChanged);
			// 
			// TextListPropertiesControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._cbInternalUsage);
			this.Controls.Add(this._cbDownloadByVisu);
			this.Name = "TextListPropertiesControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Fields

		private IEditor _editor;
		private bool _bDuringReload;
		private IContainer components;
		private CheckBox _cbDownloadByVisu;
		private ToolTip _tooltip;
		private CheckBox _cbInternalUsage;

		#endregion
		
		#region VoidDelegate

		private delegate void VoidDelegate();

		#endregion
	}
}
