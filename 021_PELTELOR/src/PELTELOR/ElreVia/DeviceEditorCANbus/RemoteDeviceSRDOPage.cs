/*
 * Editor page for the safety SRDOs of a remote CANopen device, with a receive and a transmit
 * SRDOEditorControl in a split container built by the designer code. Reload does no loading of its
 * own: it receives the config and EDS SRDO lists and gives the same lists to both editors. Save
 * counts the config SRDOs that are not RX and writes that count to the connector. Outside code can
 * set OpenSRDOProperties and OpenSRDOComIndex to ask for an SRDO's properties to be opened, and
 * the page does this the next time it becomes visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class RemoteDeviceSRDOPage : 
        CANSafetyEditorPageBase,
        IEditorPageAppearance3,
        IEditorPageAppearance2,
        IEditorPageAppearance,
        IVisibleEditor,
        IUpdateControls
    {
        private CANopenSafetyEditor _editor;
        private int _ConnectorId;
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Set together with OpenSRDOComIndex to open an SRDO's properties later; the IsHidden
        /// setter clears the flag after one attempt.
        /// </summary>
        public bool OpenSRDOProperties = false;
        public uint OpenSRDOComIndex = 0;
        #region Designer stuff private void InitializeComponent() 

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private SRDOEditorControl _TSRDOEditor;
        private SRDOEditorControl _RSRDOEditor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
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
		#region Designer stuff

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDeviceSRDOPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._RSRDOEditor = new SRDOEditorControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._TSRDOEditor = new SRDOEditorControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._RSRDOEditor);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _RSRDOEditor
            // 
            resources.ApplyResources(this._RSRDOEditor, "_RSRDOEditor");
            this._RSRDOEditor.Name = "_RSRDOEditor";
            this._RSRDOEditor.ReadOnly = false;
            this._RSRDOEditor.SRDOType = PELTELOR.ElreVia.DeviceEditorCANbus.Safety.SRDOType.RX;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._TSRDOEditor);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _TSRDOEditor
            // 
            resources.ApplyResources(this._TSRDOEditor, "_TSRDOEditor");
            this._TSRDOEditor.Name = "_TSRDOEditor";
            this._TSRDOEditor.ReadOnly = false;
            this._TSRDOEditor.SRDOType = PELTELOR.ElreVia.DeviceEditorCANbus.Safety.SRDOType.TX;
            // 
            // RemoteDeviceSRDOPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this, "$this");
            this.Name = "RemoteDeviceSRDOPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
        #endregion

        public RemoteDeviceSRDOPage()
        {
            InitializeComponent();
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // The frame is only stored; this page does not subscribe to its parameter changes.
                _ParentFrame = value;
            }
        }

        public void TryOpenSRDOProperties(uint uiCommIndex)
        {
            // Tries the receive editor first, and asks the transmit editor only when the receive
            // editor reports that it did not open the entry.
            if (!_RSRDOEditor.TryOpenSRDOProperties(uiCommIndex))
            {
                _TSRDOEditor.TryOpenSRDOProperties(uiCommIndex);
            }
        }

        /// <summary>
        /// Connector ID
        /// </summary>
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        /// <summary>
        /// Content of the page
        /// </summary>
        public override Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Icon in the page select toolbar
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            // Returns the shared safety icon from IconHelper, so every page instance uses the same
            // Icon object.
            get { return IconHelper.sSafetyIconSmall; }
        }

        /// <summary>
        /// Label in page select toolbar
        /// </summary>
        public override string PageName
        {
            get { return Strings.RemoteDeviceSRDOPageName; }
        }

        public CANopenSafetyEditor Editor
        {
            get { return _editor; }
            // The editor is forwarded to both SRDO controls.
            set { _editor = value;
                _TSRDOEditor.Editor = value;
                _RSRDOEditor.Editor = value;
            }
        }

        public void Reload(SortedList<uint, SRDO> lConfigSRDOs, SortedList<uint, SRDO> lEDSSRDOs)
        {

            // Both editors get this page as their update callback and the same config and EDS
            // lists, so they work on one shared set of SRDOs.
            _RSRDOEditor.UpdateControlsEvent = this;
            _RSRDOEditor.ConfigSRDOs = lConfigSRDOs;
            _RSRDOEditor.EDSSRDOs = lEDSSRDOs;
            _TSRDOEditor.UpdateControlsEvent = this;
            _TSRDOEditor.ConfigSRDOs = lConfigSRDOs;
            _TSRDOEditor.EDSSRDOs = lEDSSRDOs;

            // The transmit editor reloads before the receive editor.
            _TSRDOEditor.Reload();
            _RSRDOEditor.Reload();
        }

        public void Save(
            bool bCommit	// accept changes
            )
        {
            if (bCommit)
            { 
                 // Counts the entries whose type is not RX; for example, 2 RX and 3 TX entries
                 // give 3. The count is cast to byte for SetConfigSRDOCount, which keeps only its
                 // low 8 bits in the default unchecked context.
                 uint uiNoTxSRDO = 0;
                 // The connector is looked up by ConnectorId through the editor's frame rather
                 // than the stored ConnectorEditorFrame; when it is null, nothing is written.
                 IConnector connector = Editor.ConnectorEditorFrame.GetConnector(ConnectorId, true);

                 if (connector != null)
                 {
                     // Reads the receive editor's list, which after Reload is the same list the
                     // transmit editor holds, so it covers both directions.
                     foreach (SRDO srdo in _RSRDOEditor.ConfigSRDOs.Values)
                     {
                         if (srdo.Type != SRDOType.RX)
                         {
                             uiNoTxSRDO++;
                         }
                     }
                     SRDOHelper.SetConfigSRDOCount(connector, (byte)uiNoTxSRDO);
                 }
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "CANRemoteSRDOPage";
            }
        }

        public bool IsOnline
        {
            set
            {
                // Going online makes both SRDO editors read-only, and going offline makes them
                // editable again.
                _TSRDOEditor.ReadOnly = value;
                _RSRDOEditor.ReadOnly = value;
            }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control>() { _RSRDOEditor, _TSRDOEditor }; }
        }
        
        public bool HasOnlineMode
        {
            get { return false; }
        }


        /// <summary>
        /// The page starts hidden, so a request made before its first show is carried out on that
        /// show.
        /// </summary>
        private bool _bIsHidden = true;

        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                // Acts only on a hidden-to-visible transition, and only once per request, because
                // the flag is cleared before the attempt.
                if (_bIsHidden && !value && OpenSRDOProperties)
                {
                    OpenSRDOProperties = false;
                    TryOpenSRDOProperties(OpenSRDOComIndex);
                }
                _bIsHidden = value;
            }
        }

        public void UpdateControls(Control sender)
        {
            // Refreshes the toolbar buttons of the editor that did not raise the update, so a
            // change in one editor updates the other; a sender that is neither editor refreshes
            // both.
            if (sender != _TSRDOEditor)
            {
                _TSRDOEditor.OnUpdateToolbarButtons();
            }
            if (sender != _RSRDOEditor)
            {
                _RSRDOEditor.OnUpdateToolbarButtons();
            }
        }
    }
}
