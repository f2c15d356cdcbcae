/*
 * Form acting as the view of an IModuleDialogModel. SetModel routes the model's change events to
 * the On... handlers, which push title, name, action, item tree, metadata and button state into
 * the controls. Control events go the other way, calling the model's View... methods. Singleton
 * hands out one shared instance, and a user close only hides it, so the same form persists between
 * uses. SetModel has to run before the user touches the form, because the handlers that forward to
 * the model dereference m_model.
 */
namespace PELTELOR.ElreVia.Composer
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Object;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.DeviceObject;

	[AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_module_dialog.htm")]
	class ModuleDialog : Form
	{

		private IModuleDialogModel	m_model;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer m_splitter;
		private System.Windows.Forms.GroupBox m_gpAction;
		private System.Windows.Forms.RadioButton m_rbReference;
		private System.Windows.Forms.RadioButton m_rbAddSubmodule;
		private System.Windows.Forms.TextBox m_tbName;
		private System.Windows.Forms.Label m_lbName;
		private System.Windows.Forms.GroupBox m_gpModule;
		private System.Windows.Forms.RadioButton m_rbUpdate;
		private System.Windows.Forms.GroupBox m_gpInformation;
		protected System.Windows.Forms.PictureBox m_pbIcon;
		protected System.Windows.Forms.RichTextBox m_rtbInfo;
		private System.Windows.Forms.Button m_btAccept;
		private System.Windows.Forms.Button m_btClose;
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.RadioButton m_rbAddToplevel;
		private ItemTree m_itemTree;
		private System.Windows.Forms.Label m_lbInfo;
		private System.Windows.Forms.CheckBox m_cbSelectableOnly;

		public ModuleDialog()
		{
			m_model = null;
			InitializeComponent();
			// These handlers attach to the tree's inner control only after InitializeComponent,
			// because m_itemTree does not exist before it.
			m_itemTree.InnerControl.KeyDown += new KeyEventHandler(m_itemTree_KeyDown);
			m_itemTree.InnerControl.DoubleClick += new EventHandler(m_itemTree_DoubleClick);
		}

		#region ctor and form stuff

		private static ModuleDialog	s_single;
		/// <summary>
		/// Created lazily on first access and reused afterwards.
		/// </summary>
		public static ModuleDialog	Singleton
		{
			get
			{
				if (s_single == null)
				{
					s_single = new ModuleDialog();
				}
				return s_single;
			}
		}

		private void ModuleDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
            // A close by the user becomes a hide, which keeps the singleton alive; other close
            // reasons, such as application exit, go ahead.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                HideDialog();
                e.Cancel = true;
            }
		}

        private void HideDialog()
        {
            this.Visible = false;
        }

		#endregion
		#region IModuleDialogModel -> View

		/// <summary>
		/// Subscribes each view handler to the model's matching event and keeps m_model for the
		/// view-to-model handlers below.
		/// </summary>
		public void SetModel(IModuleDialogModel model)
		{
			m_model					= model;
			m_model.TitleChanged				+= new EventHandlerTT<string>(OnTitleChanged);
			m_model.NameChanged					+= new EventHandlerTT<string>(OnNameChanged);
			m_model.NameEnabledChanged			+= new EventHandlerTT<bool>(OnNameEnabledChanged);
			m_model.NameErrorChanged			+= new EventHandlerTT<string>(OnNameErrorChanged);
			m_model.ActionChanged				+= new EventHandlerTT<EModuleAction>(OnActionChanged);
			m_model.ItemsChanged				+= new EventHandlerTT<DisplayItems>(OnItemsChanged);
			m_model.SelectedItemChanged			+= new EventHandlerTT<ITreeItem>(OnSelectedItemChanged);
			m_model.AcceptTextChanged			+= new EventHandlerTT<string>(OnAcceptTextChanged);
			m_model.AcceptEnabledChanged		+= new EventHandlerTT<bool>(OnAcceptEnabledChanged);
			m_model.MetaDataChanged				+= new EventHandlerTT<ModuleMetaDataModel>(OnMetaDataChanged);
			m_model.InfoMsgChanged				+= new EventHandlerTT<string>(OnInfoMsgChanged);
            m_model.SelectableOnlyChanged       += new EventHandlerTT<bool>(OnSelectableOnlyChanged);
            m_model.SelectableOnlyEnabledChanged+= new EventHandlerTT<bool>(OnSelectableOnlyEnabledChanged);
		}

        /// <summary>
        /// Setting Checked to a new value raises m_cbSelectableOnly_CheckedChanged, which reports
        /// the value back to the model.
        /// </summary>
        public void OnSelectableOnlyChanged(object sender, EventArgsT<bool> e)
        {
            m_cbSelectableOnly.Checked = e.Data;
        }

        public void OnSelectableOnlyEnabledChanged(object sender, EventArgsT<bool> e)
        {
            m_cbSelectableOnly.Enabled = e.Data;
        }

		public void OnTitleChanged(object sender, EventArgsT<string> e)
		{
			Text = e.Data;
		}

		/// <summary>
		/// Setting a different text raises m_tbName_TextChanged, which passes the text back through
		/// ViewChangedName.
		/// </summary>
		public void OnNameChanged(object sender, EventArgsT<string> e)
		{
			m_tbName.Text = e.Data;
		}

		public void OnNameEnabledChanged(object sender, EventArgsT<bool> e)
		{
			m_tbName.Enabled = e.Data;
		}

		/// <summary>
		/// A null or empty message clears the error icon next to the name box.
		/// </summary>
		public void OnNameErrorChanged(object sender, EventArgsT<string> e)
		{
			m_errorProvider.SetError(m_tbName, e.Data);
		}

		/// <summary>
		/// Each of the four listed actions checks its own radio button and unchecks the other
		/// three. The selectable-only box is enabled only for Reference.
		/// </summary>
		public void OnActionChanged(object sender, EventArgsT<EModuleAction> e)
		{
			m_rbAddToplevel.Checked	= e.Data == EModuleAction.AddToplevel;
			m_rbAddSubmodule.Checked= e.Data == EModuleAction.AddSubmodule;
			m_rbReference.Checked	= e.Data == EModuleAction.Reference;
			m_rbUpdate.Checked		= e.Data == EModuleAction.Update;
            m_cbSelectableOnly.Enabled = e.Data == EModuleAction.Reference;
		}

		/// <summary>
		/// Selection by path runs after Initialize, so the path is looked up in the newly built
		/// tree.
		/// </summary>
		public void OnItemsChanged(object sender, EventArgsT<DisplayItems> e)
		{
            m_itemTree.Initialize(e.Data.tree, e.Data.selectableOnly);
            m_itemTree.SelectItemByPath(e.Data.selectedPath);
		}

		public void OnSelectedItemChanged(object sender, EventArgsT<ITreeItem> e)
		{
			m_itemTree.SelectedItem	= e.Data;
		}

		public void OnAcceptTextChanged(object sender, EventArgsT<string> e)
		{
			m_btAccept.Text	= e.Data;
		}

		public void OnAcceptEnabledChanged(object sender, EventArgsT<bool> e)
		{
			m_btAccept.Enabled	= e.Data;
		}

		/// <summary>
		/// A null model resets to the default Module.ico icon and an empty info box. Otherwise each
		/// field becomes a line such as "Name: value", with the label in bold. Version and provider
		/// lines appear only when those values are non-null.
		/// </summary>
		public void OnMetaDataChanged(object sender, EventArgsT<ModuleMetaDataModel> e)
		{
			ModuleMetaDataModel	md;
			Font				boldFont;

			md	= e.Data;
			if (md == null)
			{
				m_pbIcon.Image	= MiscHelpers.LoadIcon("Module.ico").ToBitmap();
				m_rtbInfo.Clear();
				return;
			}
			m_pbIcon.Image		= md.Icon.ToBitmap();
			m_rtbInfo.Clear();
			m_rtbInfo.SelectionAlignment	= HorizontalAlignment.Left;
			// The bold font is disposed once formatting ends; the text already appended keeps its
			// formatting.
			using (boldFont = new System.Drawing.Font(Font, FontStyle.Bold))
			{
				FormatLabelValue(m_rtbInfo, Strings.Dlg_Module_MD_Name, md.Name, boldFont, Font);
				FormatLabelValue(m_rtbInfo, Strings.Dlg_Module_MD_Desc, md.Desc, boldFont, Font);
				FormatLabelValue(m_rtbInfo, Strings.Dlg_Module_MD_Category, md.Category, boldFont, Font);
				FormatLabelValue(m_rtbInfo, Strings.Dlg_Module_MD_Source, md.Source, boldFont, Font);
				if (md.Version != null)
				{
					FormatLabelValue(m_rtbInfo, Strings.Dlg_Module_MD_Version, md.Version.ToString(), boldFont, Font);
				}
				if (md.Company != null)
				{
					FormatLabelValue(m_rtbInfo, Strings.Dlg_Module_MD_Provider, md.Company, boldFont, Font);
				}
			}
		}

		/// <summary>
		/// Setting SelectionFont at the end of the text makes the next appended text use that font,
		/// so the label and the value get separate fonts.
		/// </summary>
		static private void FormatLabelValue(RichTextBox rtb, string stLabel, string stValue, Font fntLabel, Font fntValue)
		{
			rtb.SelectionFont 	= fntLabel;
			rtb.AppendText(stLabel + ": ");
			rtb.SelectionFont	= fntValue;
			rtb.AppendText(stValue + "\n");
		}

		public void OnInfoMsgChanged(object sender, EventArgsT<string> e)
		{
			m_lbInfo.Text	= e.Data;
		}

		#endregion
		#region View -> IModuleDialogModel

		/// <summary>
		/// Reports every edit of the name, including those caused by OnNameChanged.
		/// </summary>
		private void m_tbName_TextChanged(object sender, EventArgs e)
		{
			m_model.ViewChangedName(m_tbName.Text);
		}

		private void m_itemTree_SelectionChanged(object sender, EventArgsT<ITreeItem> e)
		{
			m_model.ViewChangedSelectedItem(e.Data);
		}

		/// <summary>
		/// Hides rather than closes, the same as a user close in ModuleDialog_FormClosing.
		/// </summary>
		private void m_btClose_Click(object sender, EventArgs e)
		{
			HideDialog();
		}

		private void m_btAccept_Click(object sender, EventArgs e)
		{
			m_model.ViewAccept();
		}

        /// <summary>
        /// Double-click and Return in the tree accept in the same way as the Accept button.
        /// </summary>
        private void m_itemTree_DoubleClick(object sender, EventArgs e)
        {
            m_model.ViewAccept();
        }

        private void m_itemTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                m_model.ViewAccept();
                // Marking the key handled keeps the tree's inner control from processing Return
                // itself.
                e.Handled = true;
            }
        }


        /// <summary>
        /// Fires for user clicks and for OnSelectableOnlyChanged, so the model hears its own value
        /// back whenever it changes.
        /// </summary>
        private void m_cbSelectableOnly_CheckedChanged(object sender, EventArgs e)
        {
            m_model.ViewChangeSelectableOnly(m_cbSelectableOnly.Checked);
        }
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Panel m_panelHints;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleDialog));
			this.m_lbInfo = new System.Windows.Forms.Label();
			this.m_splitter = new System.Windows.Forms.SplitContainer();
			this.m_lbName = new System.Windows.Forms.Label();
			this.m_gpModule = new System.Windows.Forms.GroupBox();
			this.m_itemTree = new ItemTree();
			this.m_gpAction = new System.Windows.Forms.GroupBox();
			this.m_rbAddToplevel = new System.Windows.Forms.RadioButton();
			this.m_rbUpdate = new System.Windows.Forms.RadioButton();
			this.m_rbReference = new System.Windows.Forms.RadioButton();
			this.m_rbAddSubmodule = new System.Windows.Forms.RadioButton();
			this.m_tbName = new System.Windows.Forms.TextBox();
			this.m_cbSelectableOnly = new System.Windows.Forms.CheckBox();
			this.m_btAccept = new System.Windows.Forms.Button();
			this.m_btClose = new System.Windows.Forms.Button();
			this.m_gpInformation = new System.Windows.Forms.GroupBox();
			this.m_pbIcon = new System.Windows.Forms.PictureBox();
			this.m_rtbInfo = new System.Windows.Forms.RichTextBox();
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			m_panelHints = new System.Windows.Forms.Panel();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			m_panelHints.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_splitter)).BeginInit();
			this.m_splitter.Panel1.SuspendLayout();
			this.m_splitter.Panel2.SuspendLayout();
			this.m_splitter.SuspendLayout();
			this.m_gpModule.SuspendLayout();
			this.m_gpAction.SuspendLayout();
			this.m_gpInformation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_pbIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_panelHints
			// 
			resources.ApplyResources(m_panelHints, "m_panelHints");
			m_panelHints.BackColor = System.Drawing.SystemColors.Info;
			m_panelHints.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			m_panelHints.Controls.Add(label2);
			m_panelHints.Controls.Add(this.m_lbInfo);
			m_panelHints.Name = "m_panelHints";
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// m_lbInfo
			// 
			this.m_lbInfo.ForeColor = System.Drawing.Color.Blue;
			resources.ApplyResources(this.m_lbInfo, "m_lbInfo");
			this.m_lbInfo.Name = "m_lbInfo";
			// 
			// m_splitter
			// 
			this.m_splitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.m_splitter, "m_splitter");
			this.m_splitter.Name = "m_splitter";
			// 
			// m_splitter.Panel1
			// 
			this.m_splitter.Panel1.Controls.Add(this.m_lbName);
			this.m_splitter.Panel1.Controls.Add(this.m_gpModule);
			this.m_splitter.Panel1.Controls.Add(this.m_gpAction);
			this.m_splitter.Panel1.Controls.Add(this.m_tbName);
			// 
			// m_splitter.Panel2
			// 
			this.m_splitter.Panel2.Controls.Add(this.m_cbSelectableOnly);
			this.m_splitter.Panel2.Controls.Add(this.m_btAccept);
			this.m_splitter.Panel2.Controls.Add(this.m_btClose);
			this.m_splitter.Panel2.Controls.Add(m_panelHints);
			this.m_splitter.Panel2.Controls.Add(this.m_gpInformation);
			// 
			// m_lbName
			// 
			resources.ApplyResources(this.m_lbName, "m_lbName");
			this.m_lbName.Name = "m_lbName";
			// 
			// m_gpModule
			// 
			resources.ApplyResources(this.m_gpModule, "m_gpModule");
			this.m_gpModule.Controls.Add(this.m_itemTree);
			this.m_gpModule.Name = "m_gpModule";
			this.m_gpModule.TabStop = false;
			// 
			// m_itemTree
			// 
			resources.ApplyResources(this.m_itemTree, "m_itemTree");
			this.m_itemTree.Name = "m_itemTree";
			this.m_itemTree.SelectedItem = null;
			this.m_itemTree.SelectionChanged += new EventHandlerTT<ITreeItem>(this.m_itemTree_SelectionChanged);
			// 
			// m_gpAction
			// 
			resources.ApplyResources(this.m_gpAction, "m_gpAction");
			this.m_gpAction.Controls.Add(this.m_rbAddToplevel);
			this.m_gpAction.Controls.Add(this.m_rbUpdate);
			this.m_gpAction.Controls.Add(this.m_rbReference);
			this.m_gpAction.Controls.Add(this.m_rbAddSubmodule);
			this.m_gpAction.Name = "m_gpAction";
			this.m_gpAction.TabStop = false;
			// 
			// m_rbAddToplevel
			// 
			resources.ApplyResources(this.m_rbAddToplevel, "m_rbAddToplevel");
			this.m_rbAddToplevel.Name = "m_rbAddToplevel";
			this.m_rbAddToplevel.TabStop = true;
			this.m_rbAddToplevel.UseVisualStyleBackColor = true;
			// 
			// m_rbUpdate
			// 
			resources.ApplyResources(this.m_rbUpdate, "m_rbUpdate");
			this.m_rbUpdate.Name = "m_rbUpdate";
			this.m_rbUpdate.TabStop = true;
			this.m_rbUpdate.UseVisualStyleBackColor = true;
			// 
			// m_rbReference
			// 
			resources.ApplyResources(this.m_rbReference, "m_rbReference");
			this.m_rbReference.Name = "m_rbReference";
			this.m_rbReference.TabStop = true;
			this.m_rbReference.UseVisualStyleBackColor = true;
			// 
			// m_rbAddSubmodule
			// 
			resources.ApplyResources(this.m_rbAddSubmodule, "m_rbAddSubmodule");
			this.m_rbAddSubmodule.Name = "m_rbAddSubmodule";
			this.m_rbAddSubmodule.TabStop = true;
			this.m_rbAddSubmodule.UseVisualStyleBackColor = true;
			// 
			// m_tbName
			// 
			resources.ApplyResources(this.m_tbName, "m_tbName");
			this.m_errorProvider.SetIconAlignment(this.m_tbName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbName.IconAlignment"))));
			this.m_tbName.Name = "m_tbName";
			this.m_tbName.TextChanged += new System.EventHandler(this.m_tbName_TextChanged);
			// 
			// m_cbSelectableOnly
			// 
			resources.ApplyResources(this.m_cbSelectableOnly, "m_cbSelectableOnly");
			this.m_cbSelectableOnly.Name = "m_cbSelectableOnly";
			this.m_cbSelectableOnly.UseVisualStyleBackColor = true;
			this.m_cbSelectableOnly.CheckedChanged += new System.EventHandler(this.m_cbSelectableOnly_CheckedChanged);
			// 
			// m_btAccept
			// 
			resources.ApplyResources(this.m_btAccept, "m_btAccept");
			this.m_btAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btAccept.Name = "m_btAccept";
			this.m_btAccept.UseVisualStyleBackColor = true;
			this.m_btAccept.Click += new System.EventHandler(this.m_btAccept_Click);
			// 
			// m_btClose
			// 
			resources.ApplyResources(this.m_btClose, "m_btClose");
			this.m_btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btClose.Name = "m_btClose";
			this.m_btClose.UseVisualStyleBackColor = true;
			this.m_btClose.Click += new System.EventHandler(this.m_btClose_Click);
			// 
			// m_gpInformation
			// 
			resources.ApplyResources(this.m_gpInformation, "m_gpInformation");
			this.m_gpInformation.Controls.Add(this.m_pbIcon);
			this.m_gpInformation.Controls.Add(this.m_rtbInfo);
			this.m_gpInformation.Name = "m_gpInformation";
			this.m_gpInformation.TabStop = false;
			// 
			// m_pbIcon
			// 
			resources.ApplyResources(this.m_pbIcon, "m_pbIcon");
			this.m_pbIcon.Name = "m_pbIcon";
			this.m_pbIcon.TabStop = false;
			// 
			// m_rtbInfo
			// 
			resources.ApplyResources(this.m_rtbInfo, "m_rtbInfo");
			this.m_rtbInfo.BackColor = System.Drawing.SystemColors.Control;
			this.m_rtbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_rtbInfo.Name = "m_rtbInfo";
			this.m_rtbInfo.ReadOnly = true;
			this.m_rtbInfo.TabStop = false;
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// ModuleDialog
			// 
			this.AcceptButton = this.m_btAccept;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btClose;
			this.Controls.Add(this.m_splitter);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ModuleDialog";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ModuleDialog_FormClosing);
			m_panelHints.ResumeLayout(false);
			this.m_splitter.Panel1.ResumeLayout(false);
			this.m_splitter.Panel1.PerformLayout();
			this.m_splitter.Panel2.ResumeLayout(false);
			this.m_splitter.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_splitter)).EndInit();
			this.m_splitter.ResumeLayout(false);
			this.m_gpModule.ResumeLayout(false);
			this.m_gpAction.ResumeLayout(false);
			this.m_gpAction.PerformLayout();
			this.m_gpInformation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_pbIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

	}

}
