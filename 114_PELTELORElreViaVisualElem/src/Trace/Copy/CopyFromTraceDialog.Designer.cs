using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Copy {
	/// <summary>
	/// Dialog to copy trace settings from a selected trace.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"core_Visualization.chm::/_visu_cmd_configure_trace.htm")] // Create new trace
	[AssociatedOnlineHelpTopic(@"core_Visualization.chm::/visu_copy_settings_from_trace_instance.htm")] // Copy trace settings from existing trace
	[AssociatedOnlineHelpTopic(@"core_Visualization.chm::/visu_copy_settings_from_trace_instance.htm")]
    internal sealed partial class CopyFromTraceDialog : Form, ICopyFromTraceDialogModelListener {
        private ICopyFromTraceDialogViewListener _copyFromTraceDialogViewListener;
        private IconComboBox m_cmbSourceTrace;
        private Button m_btCancel;
        private Button m_btOK;
        private bool _bFromController = false;
        private ToolTip m_tt;
        private ErrorProvider m_errorProvider;
        private Dictionary<Control, bool> m_errorCtrls;

        /// <summary>
        /// Creates the dialog.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="traceMgrPacket">Packet which is associated with the TraceMgr program to configurate</param>        
        internal CopyFromTraceDialog( Int32 nProjectHandle, ITraceMgrPacket traceMgrPacket ) {
            m_errorCtrls = new Dictionary<Control, bool>();
            InitializeComponent();
            _copyFromTraceDialogViewListener = new CopyFromTraceDialogController( this, traceMgrPacket );
            this._copyFromTraceDialogViewListener.Initialize( nProjectHandle );
        }

		/// <summary>
		/// Cleans up all resources associated with this dialog.
		/// </summary>
		/// <param name="disposing">If true, releases all managed resources,
		/// else releases only unmanaged resources.</param>
        protected override void Dispose( bool disposing ) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			} // if
			base.Dispose( disposing );
		} // Dispose( bool )

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CopyFromTraceDialog ) );
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_btOK = new System.Windows.Forms.Button();
            this.m_tt = new System.Windows.Forms.ToolTip( this.components );
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
            this.m_cmbSourceTrace = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();            
            ( (System.ComponentModel.ISupportInitialize)( this.m_errorProvider ) ).BeginInit();
            this.SuspendLayout();
            // 
            // m_btCancel
            // 
            resources.ApplyResources( this.m_btCancel, "m_btCancel" );
            this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btCancel.Name = "m_btCancel";
            // 
            // m_btOK
            // 
            resources.ApplyResources( this.m_btOK, "m_btOK" );
            this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.Click += new System.EventHandler( this.m_btOK_Click );
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_cmbSourceTrace
            // 
            resources.ApplyResources( this.m_cmbSourceTrace, "m_cmbSourceTrace" );
            this.m_cmbSourceTrace.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.m_cmbSourceTrace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSourceTrace.FormattingEnabled = true;
            this.m_cmbSourceTrace.Name = "m_cmbSourceTrace";
            this.m_cmbSourceTrace.SelectedIndexChanged += new System.EventHandler(this.m_cmdSourceTrace_SelectedIndexChanged);
            // 
            // CopyFromTraceDialog
            // 
            this.AcceptButton = this.m_btOK;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btCancel;
            this.Controls.Add(this.m_cmbSourceTrace);
            this.Controls.Add( this.m_btCancel );
            this.Controls.Add( this.m_btOK );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyFromTraceDialog";
            this.ShowInTaskbar = false;
            ( (System.ComponentModel.ISupportInitialize)( this.m_errorProvider ) ).EndInit();
            this.ResumeLayout( false );
        }
		#endregion

     

        #region MembersViewListener

        #region ICopyFromTraceDialogModelListener Members

        /// <summary>
        /// Enables or disables the editor
        /// </summary>
        /// <param name="editorPosition">Editor to enable or disable</param>
        /// <param name="bEnable"><c>true</c> to enable, <c>false</c> to disable</param>            
        public void SetEnabled( EditorPosition editorPosition, bool bEnable ) {
            switch ( editorPosition ) {               
                case EditorPosition.Ok:
                    this.m_btOK.Enabled = bEnable;
                    break;                
            }
        }

        /// <summary>
        /// Show an error for a field
        /// </summary>
        /// <param name="editorPosition">The corresponding editor raises the error</param>
        /// <param name="stErrorMsg"></param>       
        public void ShowError( EditorPosition editorPosition, String stErrorMsg ) {
            switch ( editorPosition ) {
                case EditorPosition.AvailableTrace:
                    this.m_errorProvider.SetError( this.m_cmbSourceTrace, stErrorMsg );
                    this.m_errorProvider.SetIconAlignment( this.m_cmbSourceTrace, ErrorIconAlignment.MiddleLeft );
                    break;               
            }
        }

      

        /// <summary>
        /// Shows the available traces.
        /// </summary>
        /// <param name="availableTraces">The available traces.</param>
        public void ShowAvailableTraces( ICollection<IObject> availableTraces ) {
            _bFromController = true;
            try {
                this.m_cmbSourceTrace.Items.Clear();
                Icon iconTargetSmall = APEnvironment.Engine.ResourceManager.GetIcon( GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TraceSmall.ico" );                               
                foreach ( IObject traceObject in availableTraces ) {                    
                    IconComboBoxItem item = new IconComboBoxItem( traceObject.MetaObject.Name, iconTargetSmall, traceObject );
                    this.m_cmbSourceTrace.Items.Add( item );                    
                }                                
            } finally {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows the trace.
        /// </summary>
        /// <param name="trace">The trace.</param>
        public void ShowTrace( ITraceObject trace ) {
            _bFromController = true;
            try {
                bool traceFound = false;
                int index = 0;
                while ( !traceFound && index < this.m_cmbSourceTrace.Items.Count ) {
                    IconComboBoxItem item = this.m_cmbSourceTrace.Items[ index ] as IconComboBoxItem;
                    if ( item == null ) {
                        index++;
                        continue;
                    }
                    ITraceObject traceObject = item.Tag as ITraceObject;
                    if ( traceObject == null ) {
                        index++;
                        continue;
                    }
                    traceFound = traceObject.MetaObject.Name.Equals( trace.MetaObject.Name );
                    if ( !traceFound ) {
                        index++;
                    }
                }


                if ( traceFound ) {
                    this.m_cmbSourceTrace.SelectedIndex = index;
                }
            }
            finally {
                _bFromController = false;
            }
        }
        #endregion
        #endregion        

        #region MembersViewEvents
        private void m_cmdSourceTrace_SelectedIndexChanged( object sender, EventArgs e ) {
            if ( !_bFromController ) {
                IconComboBoxItem item = this.m_cmbSourceTrace.SelectedItem as IconComboBoxItem;
                if ( item != null ) {
                    ITraceObject newTraceObject = item.Tag as ITraceObject;
                    this._copyFromTraceDialogViewListener.TraceChanged( newTraceObject );
                }
            }
        }
        #endregion

        #region MemberEvents
        private void m_btOK_Click( object sender, EventArgs e ) {
            this._copyFromTraceDialogViewListener.ExecuteCopy();
        }
        #endregion        
    } // class CopyFromTraceDialog
} // PELTELOR.ElreVia.VisualElem.Trace.Copy
