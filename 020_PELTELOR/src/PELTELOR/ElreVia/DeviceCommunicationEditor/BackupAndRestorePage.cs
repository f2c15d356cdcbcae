/*
 * Embeds the backup-and-restore control supplied by BackupAndRestoreService in a panel. When the
 * handle is created and the editor's object GUID resolves to an IOnlineDevice11, the service is
 * invoked for that device, and its control is sized to the page, DPI-adapted and added to the
 * panel. Resizing the page keeps the control's size in step. Destroying the handle shuts the
 * service down.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_backup_and_restore.htm")]
    public class BackupAndRestorePage : UserControl, IEditorPage, IEditorPageAppearance2
    {
        private DeviceCommunicationEditor _comEditor;
        private IBackupAndRestoreService _svc;

        public BackupAndRestorePage(DeviceCommunicationEditor comEditor)
        {
            InitializeComponent();
            _comEditor = comEditor;
            _svc = new BackupAndRestoreService();
            Resize += new EventHandler(BackupAndRestorePage_Resize);
        }

        /// <summary>
        /// Resizes only the service control. The panel keeps the size it was given in
        /// OnHandleCreated.
        /// </summary>
        void BackupAndRestorePage_Resize(object sender, EventArgs e)
        {
            if (_svc != null)
            {
                if (_svc.Control != null)
                {
                    _svc.Control.Size = this.Size;
                    APEnvironment.DpiAdapter.AdaptControl(_svc.Control);
                }
            }
        }

        /// <summary>
        /// Without an editor frame, a non-empty object GUID or an IOnlineDevice11, the page stays
        /// an empty panel. Invoke runs before Control is read, since the control is taken from the
        /// service afterwards.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_svc != null && _comEditor.DeviceEditorFrame != null && _comEditor.DeviceEditorFrame.Editor != null && _comEditor.DeviceEditorFrame.Editor.ObjectGuid != Guid.Empty)
            {
                IOnlineDevice11 dev = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid) as IOnlineDevice11;
                if (dev != null)
                {
                    _svc.Invoke(dev, false);

                    if (_svc.Control != null)
                    {
                        _svc.Control.Size = this.Size;
                        APEnvironment.DpiAdapter.AdaptControl(_svc.Control);
                        // The panel takes the control's size after DPI adaptation, which may
                        // differ from the page size.
                        _panel.Size = new Size(_svc.Control.Size.Width, _svc.Control.Size.Height);
                        _panel.Controls.Add(_svc.Control);
                    }
                }
            }
        }

        /// <summary>
        /// Shuts the service down before the base handler runs, on every handle destruction.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (_svc != null)
                _svc.Shutdown();

            
            base.OnHandleDestroyed(e);
        }

        #region IEditorPage Members
        public string PageName { get { return Strings.BackupAndRestore_PageName; } }
        public Icon Icon { get { return null; } }
        public Control Control { get { return this; } }
        public bool HasOnlineMode { get { return true; } }
        public string PageIdentifier { get { return "BackupAndRestorePage"; } }
        #endregion

        #region Windows Forms Designer code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupAndRestorePage));
            this._panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // BackupAndRestorePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panel);
            this.Name = "BackupAndRestorePage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Panel _panel;
    }
}
