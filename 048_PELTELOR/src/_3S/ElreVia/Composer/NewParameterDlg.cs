/*
 * A modal dialog where the user picks a variable of a function block from a tree and enters an id,
 * a name and a description for a new parameter. Initialize must be called before the dialog is
 * shown: it fills the tree with FBVarItems restricted to FB inputs and structure members, and only
 * primitive-typed nodes can be selected. Selecting a node proposes an id built from its variable
 * path. OK is enabled only while a node is selected and the caller's isIdUnique callback accepts
 * the current id text.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
  /// <summary>
  /// Dialog zur Eingabe eines neuen Parameters
  /// </summary>
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Editor.chm::/ac_parameters_extension_module.htm")]
  internal class NewParameterDlg : Form
  {
    Fun1<string, bool> m_isIdUnique;
    /// <summary>
    /// This starts false, so OK stays disabled until the id text changes to a value the callback
    /// accepts.
    /// </summary>
    bool m_bIdUnique;

    /// <summary>
    /// Konstruktur
    /// </summary>
    /// <param name="isIdUnique">wird für ID aufgerufen, die vom Benutzer verändert werden</param>
    public NewParameterDlg(Fun1<string, bool> isIdUnique)
    {
      if (isIdUnique == null)
        throw new ArgumentNullException("isIdUnique");

      InitializeComponent();
      m_isIdUnique = isIdUnique;
      m_bIdUnique = false;
      m_btOK.Enabled = false;
    }

    /// <summary>
    /// Initialisiert den Dialog.
    /// <param name="fbDecl">wählbaren Variablen des FB-Dekls</param>
    /// </summary>
    public void Initialize(IDecl fbDecl)
    {
      if (fbDecl == null)
        throw new ArgumentNullException("fbDecl");

      // IsInputOrStructLocal limits which variables appear, and IsSelectable limits which of them
      // can be chosen.
      m_itemTree.Initialize(new FBVarItems(fbDecl, IsInputOrStructLocal, IsSelectable), false);
      m_lbVars.Text = string.Format(Strings.Dlg_NewParam_Vars_1, fbDecl.Name);
    }

    /// <summary>
    /// Die selektierte Variable.
    /// </summary>
    public DPath VarPath
    {
      get {
        var it = m_itemTree.SelectedItem;
        if (it == null)
          return DPath.Empty;

        return GetVarPath(it);
      }
    }

    /// <summary>
    /// Parameter ID
    /// </summary>
    public string ParamId
    {
      get { return m_tbId.Text; }
    }

    /// <summary>
    /// Parameter Name
    /// </summary>
    public string ParamName
    {
      get { return m_tbName.Text; }
    }

    /// <summary>
    /// Parameter Beschreibung
    /// </summary>
    public string ParamDesc
    {
      get { return m_tbDesc.Text; }
    }

    /// <summary>
    /// Den Variablen-Pfad ermitteln.
    /// </summary>
    public static DPath GetVarPath(ITreeItem it)
    {
      // The cast holds for items built by FBVarItems, which are always VarItemBase or
      // StructuredVarItem; any other ITreeItem throws an InvalidCastException.
      VarItemBase viBase = (VarItemBase)it;
      // Each VarDecl on the path from the outermost variable to the selected one contributes its
      // variable name.
      return new DPath(Fun.Map(
        GetVarName, "", viBase.Path));
    }

    static string GetVarName(VarDecl vd)
    {
      return vd.Var.Name;
    }

    /// <summary>
    /// Prüft, ob <paramref name="vd"/> eine Input-Variable aus einem FB oder eine Struktur lokale Variable ist.
    /// </summary>
    public static bool IsInputOrStructLocal(VarDecl vd)
    {
      // Because && binds tighter than ||, this is true for an FB input or for a member of a
      // structure.
      return vd.Decl.DeclType == EDeclType.FunctionBlock && vd.Var.Kind == EVarKind.Input
        || vd.Decl.DeclType == EDeclType.Structure && vd.Var.Kind == EVarKind.Structure;
    }

    /// <summary>
    /// Prüft, ob <paramref name="vd"/> eine Output-Variable aus einem FB oder eine Struktur lokale Variable ist.
    /// </summary>
    public static bool IsOutputOrStructLocal(VarDecl vd)
    {
      return vd.Decl.DeclType == EDeclType.FunctionBlock && vd.Var.Kind == EVarKind.Output
        || vd.Decl.DeclType == EDeclType.Structure && vd.Var.Kind == EVarKind.Structure;
    }

    /// <summary>
    /// Prüft, ob der Variablen-Pfad ausgewählt werden darf.
    /// </summary>
    static bool IsSelectable(IList<VarDecl> path)
    {
			// The last element of the path is the node itself; its predecessors do not affect
			// selectability.
			var var = path[path.Count - 1].Var;

      /// Der Anwender soll nur primitive Variablen  auswählen können (also keine FB, Struct, etc).
      return CompileInfo.Singleton.IsPrimitiveType(var.Type.Name);
    }

    void m_itemTree_SelectionChanged(object sender, EventArgsT<ITreeItem> e)
    {
      // Setting the text raises m_tbId_TextChanged when the value changes, which rechecks
      // uniqueness. A null selection leaves the id unchanged.
      if (e.Data != null)
        m_tbId.Text = GetVarPath(e.Data).ToString("_");

      UpdateOKEnabled();
    }

    void UpdateOKEnabled()
    {
      // Both conditions are needed, so clearing the selection disables OK even when the id is
      // unique.
      m_btOK.Enabled = m_itemTree.SelectedItem != null && m_bIdUnique;
    }

    void m_tbId_TextChanged(object sender, EventArgs e)
    {
      /// Prüfe, ob die ID noch nicht vorhanden ist
      m_bIdUnique = m_isIdUnique(m_tbId.Text);
      if (!m_bIdUnique) {
        m_errorProvider.SetError(m_tbId, Strings.Dlg_NewParameter_Err_IdNotUnique);
      } else {
        // An empty string clears the error icon set for a duplicate id.
        m_errorProvider.SetError(m_tbId, "");
      }

      UpdateOKEnabled();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewParameterDlg));
      this.m_lbVars = new System.Windows.Forms.Label();
      this.m_itemTree = new PELTELOR.ElreVia.Composer.ItemTree();
      this.m_btOK = new System.Windows.Forms.Button();
      this.m_btCancel = new System.Windows.Forms.Button();
      this.m_lbId = new System.Windows.Forms.Label();
      this.m_tbId = new System.Windows.Forms.TextBox();
      this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.m_lbName = new System.Windows.Forms.Label();
      this.m_lbDesc = new System.Windows.Forms.Label();
      this.m_tbName = new System.Windows.Forms.TextBox();
      this.m_tbDesc = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Panel m_panelHints;
      System.Windows.Forms.Label label2;
      System.Windows.Forms.Label m_lbInfo;
      m_panelHints = new System.Windows.Forms.Panel();
      label2 = new System.Windows.Forms.Label();
      m_lbInfo = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
      m_panelHints.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_lbVars
      // 
      resources.ApplyResources(this.m_lbVars, "m_lbVars");
      this.m_lbVars.Name = "m_lbVars";
      // 
      // m_itemTree
      // 
      resources.ApplyResources(this.m_itemTree, "m_itemTree");
      this.m_itemTree.Name = "m_itemTree";
      this.m_itemTree.SelectionChanged += new EventHandlerTT<ITreeItem>(this.m_itemTree_SelectionChanged);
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
      // m_lbId
      // 
      resources.ApplyResources(this.m_lbId, "m_lbId");
      this.m_lbId.Name = "m_lbId";
      // 
      // m_tbId
      // 
      resources.ApplyResources(this.m_tbId, "m_tbId");
      this.m_errorProvider.SetIconAlignment(this.m_tbId, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbId.IconAlignment"))));
      this.m_tbId.Name = "m_tbId";
      this.m_tbId.TextChanged += new System.EventHandler(this.m_tbId_TextChanged);
      // 
      // m_errorProvider
      // 
      this.m_errorProvider.ContainerControl = this;
      // 
      // m_lbName
      // 
      resources.ApplyResources(this.m_lbName, "m_lbName");
      this.m_lbName.Name = "m_lbName";
      // 
      // m_lbDesc
      // 
      resources.ApplyResources(this.m_lbDesc, "m_lbDesc");
      this.m_lbDesc.Name = "m_lbDesc";
      // 
      // m_tbName
      // 
      resources.ApplyResources(this.m_tbName, "m_tbName");
      this.m_tbName.Name = "m_tbName";
      // 
      // m_tbDesc
      // 
      resources.ApplyResources(this.m_tbDesc, "m_tbDesc");
      this.m_tbDesc.Name = "m_tbDesc";
      // 
      // m_panelHints
      // 
      resources.ApplyResources(m_panelHints, "m_panelHints");
      m_panelHints.BackColor = System.Drawing.SystemColors.Info;
      m_panelHints.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      m_panelHints.Controls.Add(m_lbInfo);
      m_panelHints.Controls.Add(label2);
      m_panelHints.Name = "m_panelHints";
      // 
      // label2
      // 
      resources.ApplyResources(label2, "label2");
      label2.Name = "label2";
      // 
      // m_lbInfo
      // 
      resources.ApplyResources(m_lbInfo, "m_lbInfo");
      m_lbInfo.ForeColor = System.Drawing.Color.Blue;
      m_lbInfo.Name = "m_lbInfo";
      // 
      // NewParameterDlg
      // 
      this.AcceptButton = this.m_btOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_btCancel;
      this.Controls.Add(m_panelHints);
      this.Controls.Add(this.m_tbDesc);
      this.Controls.Add(this.m_tbName);
      this.Controls.Add(this.m_lbDesc);
      this.Controls.Add(this.m_lbName);
      this.Controls.Add(this.m_tbId);
      this.Controls.Add(this.m_lbId);
      this.Controls.Add(this.m_btCancel);
      this.Controls.Add(this.m_btOK);
      this.Controls.Add(this.m_itemTree);
      this.Controls.Add(this.m_lbVars);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "NewParameterDlg";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
      m_panelHints.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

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
  }
}
