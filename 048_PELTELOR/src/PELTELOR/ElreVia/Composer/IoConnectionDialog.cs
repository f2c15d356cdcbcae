/*
 * A modal Windows Forms dialog that edits one I/O connection by splitting the work between this
 * view and an IIoConnectionDialogModel. The constructor subscribes to the model's change events,
 * and their handlers push the new state into radio buttons, read-only text boxes, an IEC
 * expression editor hosted in a panel, the error provider, the OK button and the title. User
 * actions flow the other way: the radio button handlers, the editor's change callback and the
 * channel and direct-connection assistant buttons call the model's ViewChanged methods. Assistant
 * results arrive as strings and are parsed into connection objects before being reported.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
    [AssociatedOnlineHelpTopicAttribute ("core.ApplicationComposer.Editor.chm::/ac_IO.htm")]
    public class IoConnectionDialog : Form
    {
        #region fields

        /// <summary>
        /// Text editor created inside m_pnExpression; each edit reaches ExpressionChanged, which
        /// reparses the whole text for the model.
        /// </summary>
        private ISingleLineIECTextEditor6 m_editor;
        private IIoConnectionDialogModel m_model;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_btOK;
        private System.Windows.Forms.Button m_btCancel;
        private System.Windows.Forms.RadioButton m_rbIoChannel;
        private System.Windows.Forms.RadioButton m_rbExpression;
        private System.Windows.Forms.RadioButton m_rbDirectConnection;
        private System.Windows.Forms.RadioButton m_rbNoConnection;
        private System.Windows.Forms.TextBox m_tbIoChannel;
        private System.Windows.Forms.Button m_btIoChannel;
        private System.Windows.Forms.Button m_btExpression;
        private System.Windows.Forms.Button m_btDirectConnection;
        private System.Windows.Forms.TextBox m_tbDirectConnection;
        private System.Windows.Forms.Panel m_pnExpression;
        private System.Windows.Forms.RadioButton m_rbMissingConnection;
        private System.Windows.Forms.ToolTip m_tt;
        private RadioButton m_rbUnsupported;
        private TextBox m_tbUnsupported;
        private ErrorProvider m_errorProvider;
        #endregion

        #region constructor

        /// <summary>
        /// InitializeComponent must run first because the editor is placed inside m_pnExpression,
        /// which exists only after the designer code has built it.
        /// </summary>
        public IoConnectionDialog(IIoConnectionDialogModel model)
        {
            InitializeComponent();

            IProject   proj   = Common.PrimaryProject();
            Guid       iecApp = model.ApplicationGuid;
            m_editor = IAH.CreateIECEditor(proj.Handle, iecApp, m_pnExpression, new EventHandler(ExpressionChanged), /*multiLine*/ true);

            m_model = model;
            m_model.TitleChanged += new EventHandlerTT<string>(OnTitleChanged);
            m_model.TypeChanged += new EventHandlerTT<EIoConnectionType>(OnTypeChanged);
            m_model.ChannelChanged += new EventHandlerTT<IIoChannel>(OnChannelChanged);
            m_model.ExpressionChanged += new EventHandlerTT<IIoExpression>(OnExpressionChanged);
            m_model.DirectConnectionChanged += new EventHandlerTT<IIoDirectConnection>(OnDirectConnectionChanged);
            m_model.UnsupportedConnectionChanged += new EventHandlerTT<IIoUnsupportedConnection>(OnUnsupportedConnectionChanged);
            m_model.UnsupportedConnectionVisibleChanged += new EventHandlerTT<bool>(OnUnsupportedConnectionVisibleChanged);
            m_model.ErrorChanged += new EventHandlerTT<string>(OnErrorChanged);
            m_model.AcceptEnabledChanged += new EventHandlerTT<bool>(OnAcceptEnabled);
        }

        private void OnTitleChanged(object sender, EventArgsT<string> e)
        {
            Text = e.Data;
        }

        /// <summary>
        /// Sets all six buttons, so for a given type only its button ends up checked. Assigning
        /// Checked raises the CheckedChanged handlers below, which call ViewChangedType, so the
        /// model also receives this change back from the view.
        /// </summary>
        private void OnTypeChanged(object sender, EventArgsT<EIoConnectionType> e)
        {
            m_rbMissingConnection.Checked = e.Data == EIoConnectionType.missing;
            m_rbIoChannel.Checked         = e.Data == EIoConnectionType.ioChannel;
            m_rbExpression.Checked        = e.Data == EIoConnectionType.expression;
            m_rbDirectConnection.Checked  = e.Data == EIoConnectionType.directIo;
            m_rbNoConnection.Checked      = e.Data == EIoConnectionType.none;
            m_rbUnsupported.Checked       = e.Data == EIoConnectionType.unsupported;
        }

        private void OnChannelChanged(object sender, EventArgsT<IIoChannel> e)
        {
            m_tbIoChannel.Text = e.Data.Display();
        }

        private void OnExpressionChanged(object sender, EventArgsT<IIoExpression> e)
        {
            m_editor.Text = e.Data.Display();
        }

        private void OnDirectConnectionChanged(object sender, EventArgsT<IIoDirectConnection> e)
        {
            m_tbDirectConnection.Text = DisplayDirectIo(e.Data);
        }

        /// <summary>
        /// Formats a direct connection from the model's top-level instance, repository and module
        /// instance. The model event and the direct-connection button both use it, so their text
        /// matches.
        /// </summary>
        private string DisplayDirectIo(IIoDirectConnection iod)
        {
            return IOH.DisplayDirectIo(m_model.GetToplevel(),m_model.Repository,m_model.ModuleInstance, iod);
        }

        private void OnUnsupportedConnectionChanged(object sender, EventArgsT<IIoUnsupportedConnection> e)
        {
            m_tbUnsupported.Text = e.Data.Display();
        }

        private void OnUnsupportedConnectionVisibleChanged(object sender, EventArgsT<bool> e)
        {
            m_rbUnsupported.Visible = e.Data;
            m_tbUnsupported.Visible = e.Data;
        }

        /// <summary>
        /// Shows the error next to the control of the checked connection type and clears it from
        /// the other three. With expression checked and error "x", the icon appears on
        /// m_pnExpression only. For missing or none, c stays null, so all four are cleared and the
        /// error is not shown anywhere.
        /// </summary>
        private void OnErrorChanged(object sender, EventArgsT<string> e)
        {
            Control c = null;
            if (m_rbIoChannel.Checked)
                c = m_tbIoChannel;
            else if (m_rbExpression.Checked)
                c = m_pnExpression;
            else if (m_rbDirectConnection.Checked)
                c = m_tbDirectConnection;
            else if (m_rbUnsupported.Checked)
                c = m_tbUnsupported;

            ClearErrorIfNEq(c, m_tbIoChannel);
            ClearErrorIfNEq(c, m_pnExpression);
            ClearErrorIfNEq(c, m_tbDirectConnection);
            ClearErrorIfNEq(c, m_tbUnsupported);

            if (c != null)
                m_errorProvider.SetError(c, e.Data);
        }

        /// <summary>
        /// ErrorProvider removes a control's icon when its error text is set to the empty string.
        /// </summary>
        private void ClearErrorIfNEq(Control cSel, Control c)
        {
            if (cSel != c)
                m_errorProvider.SetError(c, "");
        }

        private void OnAcceptEnabled(object sender, EventArgsT<bool> e)
        {
            m_btOK.Enabled = e.Data;
        }

        #endregion

        #region assistants

        /// <summary>
        /// Opens the channel assistant for the PLC device that matches this module instance. If no
        /// device is found, or the assistant returns null or empty, nothing changes. Otherwise the
        /// string is parsed, displayed and reported to the model.
        /// </summary>
        private void m_btIoChannel_Click(object sender, EventArgs e)
        {
            IProject proj = Common.PrimaryProject();
            IMetaObjectStub plc = FindMatchingPLCDevice(m_model.ModuleInstance);

            if (plc != null) {
                String s = IAH.InvokeChannelInputAssistant(proj.Handle, plc.ObjectGuid, this);
                if (!String.IsNullOrEmpty(s)) {
                    IoChannel iot = IoChannel.Parse(s);
                    m_tbIoChannel.Text = iot.Display();
                    m_model.ViewChangedChannel(iot);
                }
            }
        }

        /// <summary>
        /// Resolves the device from the top-level instance's home location. It falls back to the
        /// first root device object of the project in three cases: the metadata is null, the path
        /// does not have exactly two components, or no root device's name equals the first
        /// component. For example, a two-component home whose first part is "plc1" selects a root
        /// device named "PLC1", because the comparison ignores case.
        /// </summary>
        private static IMetaObjectStub FindMatchingPLCDevice(IModuleInstanceObject mio)
        {
            int             proj = mio.MetaObject.ProjectHandle;

            IModuleInstanceObject toplevel = GenH.GetToplevelInst(mio);
            IModule md = toplevel.MetaData;

            string home;
            DPath dp;

            if (md == null)
                // We may be in a reference project and be unable to load the type
                return FirstPLCDevice(proj);

            // Does not work in cross-compile since the ls name matches that of another project child
            home = GenH.GetHomeLocationTL(md, toplevel);
            dp = new DPath(home);

            if (dp.NumComponents != 2)
                return FirstPLCDevice(proj);

            IMetaObjectStub plc = Fun.Find(HasObjName(dp[0]), OH.EnumRoots<IDeviceObject>(proj));
            if (plc == null)
                return FirstPLCDevice(proj);

            return plc;
        }

        /// <summary>
        /// Builds a predicate that captures stName and compares it with each stub's name using
        /// GenH.StrEqCI.
        /// </summary>
        private static Fun1<IMetaObjectStub, bool> HasObjName(string stName)
        {
            return delegate(IMetaObjectStub mos) { return GenH.StrEqCI(stName, mos.Name); };
        }

        /// <summary>
        /// Takes the first root object of the project whose type is a device object. The channel
        /// button skips the assistant when this yields null.
        /// </summary>
        private static IMetaObjectStub FirstPLCDevice(int nProj)
        {
            return Fun.Find(OH.HasObjType<IDeviceObject>,OH.EnumRoots(nProj));
        }

        private void ExpressionChanged(object sender, EventArgs e)
        {
            IIoExpression ioe = IoExpression.Parse(m_editor.Text);
            m_model.ViewChangedExpression(ioe);
        }

        /// <summary>
        /// Appends the chosen variable to the current editor text and adds a single space separator
        /// unless the text is empty or already ends with a space. For example, "a +" followed by
        /// "b" becomes "a + b", while "a + " followed by "b" stays "a + b".
        /// </summary>
        private void m_btExpression_Click(object sender, EventArgs e)
        {
            IProject proj = Common.PrimaryProject();
            Guid     iecApp = m_model.ApplicationGuid;

            String s = IAH.InvokeVarInputAssistant(proj.Handle, iecApp, this);
            if (!String.IsNullOrEmpty(s)) {
                IoExpression ioe = IoExpression.Parse(s);
                if (m_editor.Text != "" && !m_editor.Text.EndsWith(" "))
                    s = " " + s;
                m_editor.Text = m_editor.Text + s;
            }
        }

        /// <summary>
        /// The assistant returns text in the form "&lt;absolute path&gt;:&lt;io&gt;". The part
        /// before the colon is split on '/' and followed from the top-level instance. The result is
        /// turned into a path relative to this dialog's module instance, and the text after the
        /// colon is passed on unchanged. For "A/B:x", path A/B is resolved and "x" becomes the
        /// second argument of IoDirectConnection.
        /// </summary>
        private void m_btDirectConnection_Click(object sender, EventArgs e)
        {
            IProject proj = Common.PrimaryProject();
            string s = IAH.InvokeModuleIoInputAssistant(proj.Handle, GetIoSelector(m_model.IoDecl), this);

            if (!String.IsNullOrEmpty(s)) {
                string[] parts = s.Split(':');
                IModuleInstance modio = PathH.FollowAbsolutePath(m_model.GetToplevel(), new DPath(parts[0], '/'));
                DPath rel = PathH.GetRelativePath(m_model.ModuleInstance, modio);
                IIoDirectConnection ioc = new IoDirectConnection(rel, parts[1]);

                m_tbDirectConnection.Text = DisplayDirectIo(ioc);
                m_model.ViewChangedDirectConnection(ioc);
                
            }
        }

        /// <summary>
        /// Filter the module-IO assistant applies to each offered item. An item passes only if it
        /// has no mapping or its mapping's type is none, its direction differs from iod's, and
        /// IOH.TypeMatches accepts iod against the item's type. An item with the same direction is
        /// always rejected.
        /// </summary>
        private static Fun1<ModuleIoInputAssistantItem,bool> GetIoSelector(IModuleIoDecl iod)
        {
            return delegate(ModuleIoInputAssistantItem ioItem) {
                if (ioItem.IoMapping == null ||
                    ioItem.IoMapping.Connection.ConnectionType == EIoConnectionType.none) {
                    if (ioItem.IoDecl.Dir != iod.Dir)
                        return IOH.TypeMatches(iod, ioItem.IoDecl.Type);
                }
                return false;
            };
        }

        #endregion

        /// <summary>
        /// Each radio handler reports its own fixed type to the model; InitializeComponent wires
        /// them to CheckedChanged.
        /// </summary>
        private void m_rbIoChannel_CheckedChanged(object sender, EventArgs e)
        {
            m_model.ViewChangedType(EIoConnectionType.ioChannel);
        }

        private void m_rbExpression_CheckedChanged(object sender, EventArgs e)
        {
            m_model.ViewChangedType(EIoConnectionType.expression);
        }

        private void m_rbDirectConnection_CheckedChanged(object sender, EventArgs e)
        {
            m_model.ViewChangedType(EIoConnectionType.directIo);
        }

        private void m_rbNoConnection_CheckedChanged(object sender, EventArgs e)
        {
            m_model.ViewChangedType(EIoConnectionType.none);
        }

        private void m_rbMissingConnection_CheckedChanged(object sender, EventArgs e)
        {
            m_model.ViewChangedType(EIoConnectionType.missing);
        }

        private void m_rbUnsupported_CheckedChanged(object sender, EventArgs e)
        {
            m_model.ViewChangedType(EIoConnectionType.unsupported);
        }

        #region generated code
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components owns the tooltip and error provider, which were created with it in
            // InitializeComponent. The child controls in Controls are disposed by base.Dispose.
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IoConnectionDialog));
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_rbIoChannel = new System.Windows.Forms.RadioButton();
			this.m_rbExpression = new System.Windows.Forms.RadioButton();
			this.m_rbDirectConnection = new System.Windows.Forms.RadioButton();
			this.m_rbNoConnection = new System.Windows.Forms.RadioButton();
			this.m_tbIoChannel = new System.Windows.Forms.TextBox();
			this.m_btIoChannel = new System.Windows.Forms.Button();
			this.m_btExpression = new System.Windows.Forms.Button();
			this.m_btDirectConnection = new System.Windows.Forms.Button();
			this.m_tbDirectConnection = new System.Windows.Forms.TextBox();
			this.m_pnExpression = new System.Windows.Forms.Panel();
			this.m_rbMissingConnection = new System.Windows.Forms.RadioButton();
			this.m_tt = new System.Windows.Forms.ToolTip(this.components);
			this.m_rbUnsupported = new System.Windows.Forms.RadioButton();
			this.m_tbUnsupported = new System.Windows.Forms.TextBox();
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btOK
			// 
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.UseVisualStyleBackColor = true;
			// 
			// m_btCancel
			// 
			resources.ApplyResources(this.m_btCancel, "m_btCancel");
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btCancel.Name = "m_btCancel";
			this.m_btCancel.UseVisualStyleBackColor = true;
			// 
			// m_rbIoChannel
			// 
			resources.ApplyResources(this.m_rbIoChannel, "m_rbIoChannel");
			this.m_rbIoChannel.Name = "m_rbIoChannel";
			this.m_rbIoChannel.TabStop = true;
			this.m_tt.SetToolTip(this.m_rbIoChannel, resources.GetString("m_rbIoChannel.ToolTip"));
			this.m_rbIoChannel.UseVisualStyleBackColor = true;
			this.m_rbIoChannel.CheckedChanged += new System.EventHandler(this.m_rbIoChannel_CheckedChanged);
			// 
			// m_rbExpression
			// 
			resources.ApplyResources(this.m_rbExpression, "m_rbExpression");
			this.m_rbExpression.Name = "m_rbExpression";
			this.m_rbExpression.TabStop = true;
			this.m_tt.SetToolTip(this.m_rbExpression, resources.GetString("m_rbExpression.ToolTip"));
			this.m_rbExpression.UseVisualStyleBackColor = true;
			this.m_rbExpression.CheckedChanged += new System.EventHandler(this.m_rbExpression_CheckedChanged);
			// 
			// m_rbDirectConnection
			// 
			resources.ApplyResources(this.m_rbDirectConnection, "m_rbDirectConnection");
			this.m_rbDirectConnection.Name = "m_rbDirectConnection";
			this.m_rbDirectConnection.TabStop = true;
			this.m_tt.SetToolTip(this.m_rbDirectConnection, resources.GetString("m_rbDirectConnection.ToolTip"));
			this.m_rbDirectConnection.UseVisualStyleBackColor = true;
			this.m_rbDirectConnection.CheckedChanged += new System.EventHandler(this.m_rbDirectConnection_CheckedChanged);
			// 
			// m_rbNoConnection
			// 
			resources.ApplyResources(this.m_rbNoConnection, "m_rbNoConnection");
			this.m_rbNoConnection.Name = "m_rbNoConnection";
			this.m_rbNoConnection.TabStop = true;
			this.m_tt.SetToolTip(this.m_rbNoConnection, resources.GetString("m_rbNoConnection.ToolTip"));
			this.m_rbNoConnection.UseVisualStyleBackColor = true;
			this.m_rbNoConnection.CheckedChanged += new System.EventHandler(this.m_rbNoConnection_CheckedChanged);
			// 
			// m_tbIoChannel
			// 
			resources.ApplyResources(this.m_tbIoChannel, "m_tbIoChannel");
			this.m_errorProvider.SetIconAlignment(this.m_tbIoChannel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbIoChannel.IconAlignment"))));
			this.m_tbIoChannel.Name = "m_tbIoChannel";
			this.m_tbIoChannel.ReadOnly = true;
			// 
			// m_btIoChannel
			// 
			resources.ApplyResources(this.m_btIoChannel, "m_btIoChannel");
			this.m_btIoChannel.Name = "m_btIoChannel";
			this.m_btIoChannel.UseVisualStyleBackColor = true;
			this.m_btIoChannel.Click += new System.EventHandler(this.m_btIoChannel_Click);
			// 
			// m_btExpression
			// 
			resources.ApplyResources(this.m_btExpression, "m_btExpression");
			this.m_btExpression.Name = "m_btExpression";
			this.m_btExpression.UseVisualStyleBackColor = true;
			this.m_btExpression.Click += new System.EventHandler(this.m_btExpression_Click);
			// 
			// m_btDirectConnection
			// 
			resources.ApplyResources(this.m_btDirectConnection, "m_btDirectConnection");
			this.m_btDirectConnection.Name = "m_btDirectConnection";
			this.m_btDirectConnection.UseVisualStyleBackColor = true;
			this.m_btDirectConnection.Click += new System.EventHandler(this.m_btDirectConnection_Click);
			// 
			// m_tbDirectConnection
			// 
			resources.ApplyResources(this.m_tbDirectConnection, "m_tbDirectConnection");
			this.m_errorProvider.SetIconAlignment(this.m_tbDirectConnection, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbDirectConnection.IconAlignment"))));
			this.m_tbDirectConnection.Name = "m_tbDirectConnection";
			this.m_tbDirectConnection.ReadOnly = true;
			// 
			// m_pnExpression
			// 
			resources.ApplyResources(this.m_pnExpression, "m_pnExpression");
			this.m_pnExpression.BackColor = System.Drawing.SystemColors.Window;
			this.m_pnExpression.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_errorProvider.SetIconAlignment(this.m_pnExpression, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pnExpression.IconAlignment"))));
			this.m_pnExpression.MinimumSize = new System.Drawing.Size(21, 21);
			this.m_pnExpression.Name = "m_pnExpression";
			// 
			// m_rbMissingConnection
			// 
			resources.ApplyResources(this.m_rbMissingConnection, "m_rbMissingConnection");
			this.m_rbMissingConnection.Name = "m_rbMissingConnection";
			this.m_rbMissingConnection.TabStop = true;
			this.m_tt.SetToolTip(this.m_rbMissingConnection, resources.GetString("m_rbMissingConnection.ToolTip"));
			this.m_rbMissingConnection.UseVisualStyleBackColor = true;
			this.m_rbMissingConnection.CheckedChanged += new System.EventHandler(this.m_rbMissingConnection_CheckedChanged);
			// 
			// m_rbUnsupported
			// 
			resources.ApplyResources(this.m_rbUnsupported, "m_rbUnsupported");
			this.m_rbUnsupported.Name = "m_rbUnsupported";
			this.m_rbUnsupported.TabStop = true;
			this.m_tt.SetToolTip(this.m_rbUnsupported, resources.GetString("m_rbUnsupported.ToolTip"));
			this.m_rbUnsupported.UseVisualStyleBackColor = true;
			this.m_rbUnsupported.CheckedChanged += new System.EventHandler(this.m_rbUnsupported_CheckedChanged);
			// 
			// m_tbUnsupported
			// 
			resources.ApplyResources(this.m_tbUnsupported, "m_tbUnsupported");
			this.m_errorProvider.SetIconAlignment(this.m_tbUnsupported, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbUnsupported.IconAlignment"))));
			this.m_tbUnsupported.Name = "m_tbUnsupported";
			this.m_tbUnsupported.ReadOnly = true;
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// IoConnectionDialog
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btCancel;
			this.Controls.Add(this.m_tbUnsupported);
			this.Controls.Add(this.m_rbUnsupported);
			this.Controls.Add(this.m_rbMissingConnection);
			this.Controls.Add(this.m_pnExpression);
			this.Controls.Add(this.m_tbDirectConnection);
			this.Controls.Add(this.m_btDirectConnection);
			this.Controls.Add(this.m_btExpression);
			this.Controls.Add(this.m_btIoChannel);
			this.Controls.Add(this.m_tbIoChannel);
			this.Controls.Add(this.m_rbNoConnection);
			this.Controls.Add(this.m_rbDirectConnection);
			this.Controls.Add(this.m_rbExpression);
			this.Controls.Add(this.m_rbIoChannel);
			this.Controls.Add(this.m_btCancel);
			this.Controls.Add(this.m_btOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IoConnectionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
        }
        #endregion

        #endregion
        
    }
}
