using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Editor page to change CyclicConnections and Assemblies.
    /// </summary>
    [AssociatedOnlineHelpTopic( @"core_EthernetIP_Configuration_Editor.chm::/_enic_edt_target_assemblies.htm" )]
	[AssociatedOnlineHelpTopic( "core_EthernetIP_Configuration_Editor.chm::/ethernetip_target_assemblies.htm" )]
	public class AssemblyEditorPage : EditorPageBase, IEditorPageAppearance3, ICommands
    {
        /// <summary>
        /// Subscribes to the list and both assembly controls. Every assembly edit is written to the
        /// connector through these handlers, not through this page.
        /// </summary>
        private AssemblyController _controller;

        /// <summary>
        /// Set by any ParameterChanged from the frame and consumed only when the page is shown
        /// again. A change while the page is visible does not reload it at once.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True only while Reload runs, so that SetProjectChange does not treat the page's own
        /// refill as a user edit.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Gates Save: a committing save writes only while this is true. The controller sets it
        /// after every assembly edit.
        /// </summary>
        private bool _bChanged;
        private CIPTargetEditorBase _editor;
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        /// <summary>
        /// Replaced by Reload only for ENIP devices. For any other device type it keeps its
        /// previous contents, which is an empty list on first load.
        /// </summary>
        private ArrayList _connections = new ArrayList();
        private bool _bIsOnline;
        private bool _bIsHidden;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Panel1 holds the connection list; Panel2 holds splitContainer2 with the output assembly
        /// in Panel1 and the input assembly in Panel2.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ConnectionListControl _connectionListControl;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private AssemblyControl _inputAssemblyControl;
        private AssemblyControl _outputAssemblyControl;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AssemblyEditorPage()
        {
            InitializeComponent();
            _controller = new AssemblyController(this, _connectionListControl, _inputAssemblyControl, _outputAssemblyControl);
        }


        /// <summary>
        /// True, if the current configuration was changed.
        /// </summary>
        public bool Changed
        {
            get { return _bChanged; }
            set { _bChanged = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the command that corresponds to an associated identifier 
        /// can be executed. True is returned if the focus is in a control that provides this command and objects 
        /// in this control are selected, otherwise false is returned.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // Selection and focus must be in the same control. A selection in the output
                // control does not allow delete while the input control has focus.
                if ( ( ( _outputAssemblyControl.SelectedItemCount > 0 ) 
                    && _outputAssemblyControl.ContainsFocus )
                    || ( ( _inputAssemblyControl.SelectedItemCount > 0 )
                    && _inputAssemblyControl.ContainsFocus ) )
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the command that corresponds to an associated identifier
        /// can be executed. True is returned, if the focus is in a control that provides this command,
        /// otherwise false is returned.
        /// </summary>
        public bool CanSelectAll
        {
            get
            {
                // Select all needs no selection, only focus in one of the two assembly controls.
                if ( _inputAssemblyControl.ContainsFocus || _outputAssemblyControl.ContainsFocus )
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a unique string, which identifies the editor page.
        /// </summary>
        public override string PageName
        {
            get
            {
                return Strings.AssemblyPageName;
            }
        }

        /// <summary>
        /// Gets or sets the editor.
        /// </summary>
        /// <value>The editor.</value>
        public CIPTargetEditorBase Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }


        /// <summary>
        /// Gets or sets the connector editor frame.
        /// </summary>
        /// <value>The connector editor frame.</value>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // Assigning null only unsubscribes, so assign null before the page is dropped so
                // the frame stops calling back into it. A non-null frame must also implement
                // IParameterSetEditorFrame, or the cast throws.
                if ( value == null && _ParentFrame != null )
                {
                    ((IParameterSetEditorFrame) _ParentFrame).ParameterChanged -= _ehParameterChanged;
                }
                else if ( value != null )
                {
                    _ParentFrame = value;
                    ((IParameterSetEditorFrame) _ParentFrame).ParameterChanged += _ehParameterChanged;
                }
            }
        }

        /// <summary>
        /// Gets or sets the connector id.
        /// </summary>
        /// <value>The connector id.</value>
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        /// <summary>
        /// Selects the area (if text, the text) from the beginning at nPosition
        /// with length nLength. If this is not possible, it returns false.
        /// </summary>
        /// <param name="nPosition">The beginning of the selection.</param>
        /// <param name="nLength">The length of the selection.</param>
        /// <returns>
        /// Returns true, if the selection has changed.
        /// Returns false, if the selection is not possible.        
        /// </returns>
        public bool TrySelect( long nPosition, int nLength )
        {
            // This page has no text positions, so a selection by position never succeeds.
            return false;
        }

        /// <summary>
        /// Reads all CIP data from the configuration target and load it into the editor pages.
        /// </summary>
        public void Reload()
        {
            // _bReloadActive needs to be set in order to prevent a second reload on any change we perform
            _bReloadActive = true;
            try
            {
                // Reload asks for the connector with false, while the editing paths and Save pass
                // true.
                IConnector connector = ConnectorEditorFrame.GetConnector( ConnectorId, false );
                if ( connector == null )
                    return;
				IDeviceObject14 deviceObject = (IDeviceObject14) connector.GetDeviceObject();
				ITypeList types = deviceObject.TypeDefinitions;

                // Editing needs both the config version parameter and the "localTypes:CIPParamN"
                // type. Without them the controls are still filled but disabled.
                if ( ENIPConfigVersionManager.HasConfigVersionParam( connector ) && types.Types.ContainsKey( "localTypes:CIPParamN" ) )
                {
                    _inputAssemblyControl.Enabled = true;
                    _outputAssemblyControl.Enabled = true;
                    _connectionListControl.Enabled = true;
                }
                else
                {
                    _inputAssemblyControl.Enabled = false;
                    _outputAssemblyControl.Enabled = false;
                    _connectionListControl.Enabled = false;
                }

                // Only ENIP devices read connections from the configuration. Other device types
                // fall through with the current list.
                switch ( _editor.device.DeviceType )
                {
                    case CIPDeviceType.ETHERNETIP:
                        _connections = ((EthernetIPDevice)_editor.device).ReadAllConnectionsFromConfig( connector );
                        break;

                    default:
                        break;
                }

                // Generic headers are set first. Refill replaces them with the assembly names when
                // a connection is selected.
                _connectionListControl.Reload( _connections );
                _outputAssemblyControl.Header = Strings.OutputAssembly + " " + Strings.TreetableNameConsuming;
                _inputAssemblyControl.Header = Strings.InputAssembly + " " + Strings.TreetableNameProducing;  
                Refill();
                
                AdjustColumnWidths();
            }
            finally
            {
                // Cleared even when reading throws, so later user edits still mark the page as
                // changed.
                _bReloadActive = false;
            }
        }

        /// <summary>
        /// Changes are committed to the configuration target, if there are any changes.
        /// </summary>
        public void Save( bool bCommit )
        {
            // A save with bCommit false leaves _bChanged set, so a later committing save still
            // writes the pending changes.
            if ( bCommit && _bChanged )
            {
                _bChanged = false;

                IConnector connector = ConnectorEditorFrame.GetConnector( ConnectorId, true );
                if ( null == connector )
                    return;

				switch ( _editor.device.DeviceType )
				{
					case CIPDeviceType.ETHERNETIP:
						((EthernetIPDevice)_editor.device).SaveAllConnectionsToConfig( connector, _connections );
						((EthernetIPDevice)_editor.device).CreateConnectionMapping( connector, _connections );
						break;

					default:
						break;
				}
            }
        }

        /// <summary>
        /// Fills the GridControls of the page with all available informations.
        /// </summary>
        private void Refill()
        {
            RefillAssemblyControls();
        }

        /// <summary>
        /// Refills the assembly input and output controls and sets name and header.
        /// </summary>
        public void RefillAssemblyControls()
        {
            try
            {
                EthernetIPConnection connection = _connectionListControl.GetSelectedConnection();
                // With no selected connection both controls are emptied and get the generic
                // headers, matching what Reload sets.
                if ( connection != null )
                {
                    _inputAssemblyControl.Reload( connection.inputAssembly );
                    // Header format arguments are the direction text, the assembly name and the
                    // producing or consuming text, in that order.
                    _inputAssemblyControl.Header = string.Format( Strings.AssemblyControlTextFormat, Strings.InputAssembly, connection.inputAssembly.stName, Strings.TreetableNameProducing );
                    _inputAssemblyControl.Editor = _editor;
                    _outputAssemblyControl.Reload( connection.outputAssembly );
                    _outputAssemblyControl.Header = string.Format( Strings.AssemblyControlTextFormat, Strings.OutputAssembly, connection.outputAssembly.stName, Strings.TreetableNameConsuming );
                    _outputAssemblyControl.Editor = _editor;
                }
                else
                {
                    _inputAssemblyControl.Reload( null );
                    _inputAssemblyControl.Header = Strings.InputAssembly + " " + Strings.TreetableNameProducing; 
                    _outputAssemblyControl.Reload( null );
                    _outputAssemblyControl.Header = Strings.OutputAssembly + " " + Strings.TreetableNameConsuming;
                }
            }
            catch { }
        }

        /// <summary>
        /// Adjusts the width of the columns, so all columns are readable.
        /// </summary>
        private void AdjustColumnWidths()
        {
        }

        /// <summary>
        /// Returns a collection of UI controls (including child controls) 
        /// that should be inaccessible when the editor page is online.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            // Null excludes no controls; this page reports no online mode anyway.
            get { return null; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is online.
        /// </summary>
        /// <value><c>true</c> if this instance is online; otherwise, <c>false</c>.</value>
        public bool IsOnline
        {
            set 
            {
                _bIsOnline = value; 
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has online mode.
        /// </summary>
        /// <value><c>true</c> if this instance has online mode; otherwise, <c>false</c>.</value>
        public bool HasOnlineMode
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a string that can be used to uniquely identify an editor page.
        /// </summary>
        public string PageIdentifier
        {
            get { return "AssemblyEditorPage"; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether editor page is hidden.
        /// </summary>
        /// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
        public bool IsHidden
        {
            get 
            {
                return _bIsHidden; 
            }
            set
            {
                // A parameter change seen while the page was hidden triggers one reload when the
                // page is shown. The flag is cleared before Reload so the reload runs only once.
                _bIsHidden = value;
                // reload the editor if the page was hidden until now
                if ( !_bIsHidden && _bReload )
                {
                    _bReload = false;
                    Reload();
                }
            }
        }
        
        /// <summary>
        /// Notifies the frame that a change has been made to the data in the editor.
        /// </summary>
        private void SetProjectChange( object sender, EventArgs e )
        {
            // Changes caused by Reload itself are ignored.
            if ( !_bReloadActive )
            {
                _bChanged = true;
                ConnectorEditorFrame.GetConnector( ConnectorId, true );
            }
        }

        /// <summary>
        /// Notifies the page about a ParameterChanged.
        /// </summary>
        private void _ehParameterChanged( object sender, ParameterChangedEventArgs e )
        {
            // Only marks the data as stale; the reload is deferred to the IsHidden setter.
            _bReload = true;
        }

        /// <summary>
        /// If the users selects another connection in the connection control,
        /// the assembly controls must refill also, because they only offer the
        /// parameters of the selected connection (assembly).
        /// </summary>
        private void ConnectionList_SelectionChanged( object sender, EventArgs e )
        {
            RefillAssemblyControls();
        }

        /// <summary>
        /// Selects all available parameters in the currently active (focused) controls
        /// if any controls are empty nothing will be done.
        /// </summary>
        public void SelectAll()
        {
            // The two controls are siblings, so at most one holds focus and only that one is
            // affected. Nothing happens when neither has focus.
            if ( _inputAssemblyControl.ContainsFocus )
            {
                _inputAssemblyControl.SelectAll();
            }
            else
            {
                if ( _outputAssemblyControl.ContainsFocus )
                {
                    _outputAssemblyControl.SelectAll();
                }
            }
        }

        /// <summary>
        /// Deletes all selected parameters (channels) from the currently focused controls.
        /// If any controls are empty nothing will be done.
        /// </summary>
        public void DeleteSelectedItems()
        {
            // Same focus rule as SelectAll. Without focus in an assembly control nothing is
            // removed.
            if ( _inputAssemblyControl.ContainsFocus )
            {
                _inputAssemblyControl.RemoveSelectedItems();
            }
            else
            {
                if ( _outputAssemblyControl.ContainsFocus )
                {
                    _outputAssemblyControl.RemoveSelectedItems();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AssemblyEditorPage ) );
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._connectionListControl = new ConnectionListControl();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this._outputAssemblyControl = new AssemblyControl();
            this._inputAssemblyControl = new AssemblyControl();
            ( (System.ComponentModel.ISupportInitialize) ( this.splitContainer1 ) ).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize) ( this.splitContainer2 ) ).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources( this.splitContainer1, "splitContainer1" );
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add( this._connectionListControl );
            this.splitContainer1.Panel2.Controls.Add( this.splitContainer2 );
            // 
            // _connectionListControl
            // 
            resources.ApplyResources( this._connectionListControl, "_connectionListControl" );
            this._connectionListControl.Connections = (ArrayList) resources.GetObject( "_connectionListControl.Connections" );
            this._connectionListControl.Name = "_connectionListControl";
            // 
            // splitContainer2
            // 
            resources.ApplyResources( this.splitContainer2, "splitContainer2" );
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add( this._outputAssemblyControl );
            this.splitContainer2.Panel2.Controls.Add( this._inputAssemblyControl );
            // 
            // _outputAssemblyControl
            // 
            resources.ApplyResources( this._outputAssemblyControl, "_outputAssemblyControl" );
            this._outputAssemblyControl.Editor = null;
            this._outputAssemblyControl.Header = "Assembly";
            this._outputAssemblyControl.Name = "_outputAssemblyControl";
            // 
            // _inputAssemblyControl
            // 
            resources.ApplyResources( this._inputAssemblyControl, "_inputAssemblyControl" );
            this._inputAssemblyControl.Editor = null;
            this._inputAssemblyControl.Header = "Assembly";
            this._inputAssemblyControl.Name = "_inputAssemblyControl";
            // 
            // AssemblyEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add( this.splitContainer1 );
            resources.ApplyResources( this, "$this" );
            this.Name = "AssemblyEditorPage";
            this.splitContainer1.Panel1.ResumeLayout( false );
            this.splitContainer1.Panel2.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize) ( this.splitContainer1 ) ).EndInit();
            this.splitContainer1.ResumeLayout( false );
            this.splitContainer2.Panel1.ResumeLayout( false );
            this.splitContainer2.Panel2.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize) ( this.splitContainer2 ) ).EndInit();
            this.splitContainer2.ResumeLayout( false );
            this.ResumeLayout( false );
        }
    }
}
