/*
 * Lets the user pick a variable of a function block declaration and create a module input or
 * output from it. Initialize fills the tree with the block's input and output variables. Picking a
 * variable proposes an id built from its path, and every id change is checked by the caller's
 * uniqueness function. OK is enabled only while a variable is selected and the id is unique.
 * VarPath, IoId, Dir, IoName and IoDesc then return the selection and the text box contents.
 */
namespace PELTELOR.ElreVia.Composer
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Utilities;

	internal class NewIoDlg : Form
	{
		private Fun1<string, bool> m_isIdUnique;
		private bool m_bIdUnique;

		private System.ComponentModel.IContainer components;
		private Label m_lbVars;
		private ItemTree m_itemTree;
		private Button m_btOK;
		private Button m_btCancel;
		private Label m_lbId;
		private TextBox m_tbId;
		private ErrorProvider m_errorProvider;
		private TextBox m_tbDesc;
		private TextBox m_tbName;
		private Label m_lbDesc;
		private Label m_lbName;
		
		public NewIoDlg(Fun1<string, bool> isIdUnique)
		{
			if (isIdUnique == null)
				throw new ArgumentNullException("isIdUnique");
			InitializeComponent();
			m_isIdUnique = isIdUnique;
			m_bIdUnique = false;
			// OK starts disabled, since there is no selection yet and no id has been checked.
			m_btOK.Enabled = false;
		}
		
		public void Initialize(IDecl fbDecl)
		{
			if (fbDecl == null)
				throw new ArgumentNullException("fbDecl");
			m_itemTree.Initialize(
				new FBVarItems(
					fbDecl,
					IsInputOrOutput,
					IsSelectable),
				false);
			m_lbVars.Text = string.Format(Strings.Dlg_NewIo_Vars_1, fbDecl.Name);
		}

		public DPath VarPath
		{
			get
			{
				ITreeItem it = m_itemTree.SelectedItem;
				if (it == null)
					return DPath.Empty;
				return GetVarPath(it);
			}
		}
		
		public string IoId { get { return m_tbId.Text; } }
		public EModuleIo Dir
		{
			get
			{
				ITreeItem it = m_itemTree.SelectedItem;
				if (it == null)
					return EModuleIo.Input;  // invalid value
				VarItemBase vit = (VarItemBase)it;
				// The direction comes from the first path element, the top-level variable. Input
				// kind gives Input; any other kind gives Output.
				IVar vi = vit.Path[0].Var;
				if (vi.Kind == EVarKind.Input)
					return EModuleIo.Input;
				else
					return EModuleIo.Output;
			}
		}

		public string IoName { get { return m_tbName.Text; } }
		public string IoDesc { get { return m_tbDesc.Text; } }
		
		static private DPath GetVarPath(ITreeItem it)
		{
			return NewParameterDlg.GetVarPath(it);
		}
		
		private static bool IsInputOrOutput(VarDecl vd)
		{
			return NewParameterDlg.IsInputOrStructLocal(vd)
				|| NewParameterDlg.IsOutputOrStructLocal(vd);
		}
		
		private static bool IsSelectable(IList<VarDecl> path)
		{
			// The last path element is the leaf variable and must have a primitive type. The whole
			// path must be input or struct-local, or output or struct-local, so a path mixing
			// input and output steps cannot be chosen.
			IVar   var = path[path.Count - 1].Var;
			return  CompileInfo.Singleton.IsPrimitiveType(var.Type.Name)
				&& (Fun.ForAll(path, NewParameterDlg.IsInputOrStructLocal)
					|| Fun.ForAll(path, NewParameterDlg.IsOutputOrStructLocal));
		}

		private void m_itemTree_SelectionChanged(object sender, EventArgsT<ITreeItem> e)
		{
			if (e.Data != null)
			{
				// Setting the id raises m_tbId_TextChanged, which checks the proposed id again. A
				// null selection keeps the previous id.
				m_tbId.Text = GetVarPath(e.Data).ToString("_");
			}
			UpdateOKEnabled();
		}
		
		void UpdateOKEnabled()
		{
			m_btOK.Enabled = m_itemTree.SelectedItem != null
				&& m_bIdUnique;
		}
		
		void m_tbId_TextChanged(object sender, EventArgs e)
		{
			// The result is stored so that selection changes can update OK without calling the
			// checker again.
			m_bIdUnique = m_isIdUnique(m_tbId.Text);
			if (!m_bIdUnique)
			{
				m_errorProvider.SetError(m_tbId, Strings.Dlg_NewParameter_Err_IdNotUnique);
			}
			else
			{
				m_errorProvider.SetError(m_tbId, "");
			}
			UpdateOKEnabled();
		}
		
		private void m_itemTree_SelectionChanged(object sender)
		{
		}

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
			components = new System.ComponentModel.Container();
			Panel m_panelHints;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewIoDlg));
			m_lbVars = new Label();
			m_itemTree = new ItemTree();
			m_btOK = new Button();
			m_btCancel = new Button();
			m_lbId = new Label();
			m_tbId = new TextBox();
			m_errorProvider = new ErrorProvider(components);
			m_lbName = new Label();
			m_lbDesc = new Label();
			m_tbName = new TextBox();
			m_tbDesc = new TextBox();
			m_panelHints = new Panel();
			Label m_lbInfo = new Label();
			Label m_lbIcon = new Label();
			m_panelHints.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)m_errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// m_panelHints
			// 
			resources.ApplyResources(m_panelHints, "m_panelHints");
			m_panelHints.BackColor = System.Drawing.SystemColors.Info;
			m_panelHints.BorderStyle = BorderStyle.FixedSingle;
			m_panelHints.Controls.Add(m_lbInfo);
			m_panelHints.Controls.Add(m_lbIcon);
			m_panelHints.Name = "m_panelHints";
			// 
			// m_lbInfo
			// 
			resources.ApplyResources(m_lbInfo, "m_lbInfo");
			m_lbInfo.ForeColor = System.Drawing.Color.Blue;
			m_lbInfo.Name = "m_lbInfo";
			// 
			// m_lbIcon
			// 
			resources.ApplyResources(m_lbIcon, "m_lbIcon");
			m_lbIcon.Name = "m_lbIcon";
			// 
			// m_lbVars
			// 
			resources.ApplyResources(m_lbVars, "m_lbVars");
			m_lbVars.Name = "m_lbVars";
			// 
			// m_itemTree
			// 
			resources.ApplyResources(m_itemTree, "m_itemTree");
			m_itemTree.Name = "m_itemTree";
			m_itemTree.SelectionChanged += new EventHandlerTT<ITreeItem>(m_itemTree_SelectionChanged);
			// 
			// m_btOK
			// 
			resources.ApplyResources(m_btOK, "m_btOK");
			m_btOK.DialogResult = DialogResult.OK;
			m_btOK.Name = "m_btOK";
			m_btOK.UseVisualStyleBackColor = true;
			// 
			// m_btCancel
			// 
			resources.ApplyResources(m_btCancel, "m_btCancel");
			m_btCancel.DialogResult = DialogResult.Cancel;
			m_btCancel.Name = "m_btCancel";
			m_btCancel.UseVisualStyleBackColor = true;
			// 
			// m_lbId
			// 
			resources.ApplyResources(m_lbId, "m_lbId");
			m_lbId.Name = "m_lbId";
			// 
			// m_tbId
			// 
			resources.ApplyResources(m_tbId, "m_tbId");
			m_errorProvider.SetIconAlignment(m_tbId, (ErrorIconAlignment)resources.GetObject("m_tbId.IconAlignment"));
			m_tbId.Name = "m_tbId";
			m_tbId.TextChanged += new EventHandler(m_tbId_TextChanged);
			// 
			// m_errorProvider
			// 
			m_errorProvider.ContainerControl = this;
			// 
			// m_lbName
			// 
			resources.ApplyResources(m_lbName, "m_lbName");
			m_lbName.Name = "m_lbName";
			// 
			// m_lbDesc
			// 
			resources.ApplyResources(m_lbDesc, "m_lbDesc");
			m_lbDesc.Name = "m_lbDesc";
			// 
			// m_tbName
			// 
			resources.ApplyResources(m_tbName, "m_tbName");
			m_tbName.Name = "m_tbName";
			// 
			// m_tbDesc
			// 
			resources.ApplyResources(m_tbDesc, "m_tbDesc");
			m_tbDesc.Name = "m_tbDesc";
			// 
			// NewIoDlg
			// 
			this.AcceptButton = m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = m_btCancel;
			this.Controls.Add(m_panelHints);
			this.Controls.Add(m_tbDesc);
			this.Controls.Add(m_tbName);
			this.Controls.Add(m_lbDesc);
			this.Controls.Add(m_lbName);
			this.Controls.Add(m_tbId);
			this.Controls.Add(m_lbId);
			this.Controls.Add(m_btCancel);
			this.Controls.Add(m_btOK);
			this.Controls.Add(m_itemTree);
			this.Controls.Add(m_lbVars);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewIoDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			m_panelHints.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)m_errorProvider).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
