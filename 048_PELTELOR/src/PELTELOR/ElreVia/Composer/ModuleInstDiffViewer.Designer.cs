using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
  partial class ModuleInstDiffViewer
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.splitContainer1 = new SplitContainer ();
      this.m_ttvLeft = new TreeTableView ();
      this.m_ttvRight = new TreeTableView ();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.m_ttvLeft);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.m_ttvRight);
      this.splitContainer1.Size = new System.Drawing.Size(640, 480);
      this.splitContainer1.SplitterDistance = 320;
      this.splitContainer1.TabIndex = 0;
      // 
      // m_ttvLeft
      // 
      this.m_ttvLeft.BackColor = System.Drawing.SystemColors.Window;
      this.m_ttvLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_ttvLeft.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_ttvLeft.DoNotShrinkColumnsAutomatically = false;
      this.m_ttvLeft.ForceFocusOnClick = false;
      this.m_ttvLeft.GridLines = false;
      this.m_ttvLeft.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
      this.m_ttvLeft.HideSelection = true;
      this.m_ttvLeft.ImmediateEdit = false;
      this.m_ttvLeft.Indent = 20;
      this.m_ttvLeft.KeepColumnWidthsAdjusted = false;
      this.m_ttvLeft.Location = new System.Drawing.Point(0, 0);
      this.m_ttvLeft.Model = null;
      this.m_ttvLeft.MultiSelect = true;
      this.m_ttvLeft.Name = "m_ttvLeft";
      this.m_ttvLeft.OpenEditOnDblClk = false;
      this.m_ttvLeft.ReadOnly = false;
      this.m_ttvLeft.Scrollable = true;
      this.m_ttvLeft.ShowLines = true;
      this.m_ttvLeft.ShowPlusMinus = true;
      this.m_ttvLeft.ShowRootLines = true;
      this.m_ttvLeft.Size = new System.Drawing.Size(320, 480);
      this.m_ttvLeft.TabIndex = 0;
      // 
      // m_ttvRight
      // 
      this.m_ttvRight.AutoScroll = true;
      this.m_ttvRight.BackColor = System.Drawing.SystemColors.Window;
      this.m_ttvRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_ttvRight.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_ttvRight.DoNotShrinkColumnsAutomatically = false;
      this.m_ttvRight.ForceFocusOnClick = false;
      this.m_ttvRight.GridLines = false;
      this.m_ttvRight.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
      this.m_ttvRight.HideSelection = false;
      this.m_ttvRight.ImmediateEdit = false;
      this.m_ttvRight.Indent = 20;
      this.m_ttvRight.KeepColumnWidthsAdjusted = false;
      this.m_ttvRight.Location = new System.Drawing.Point(0, 0);
      this.m_ttvRight.Model = null;
      this.m_ttvRight.MultiSelect = true;
      this.m_ttvRight.Name = "m_ttvRight";
      this.m_ttvRight.OpenEditOnDblClk = false;
      this.m_ttvRight.ReadOnly = false;
      this.m_ttvRight.Scrollable = true;
      this.m_ttvRight.ShowLines = true;
      this.m_ttvRight.ShowPlusMinus = true;
      this.m_ttvRight.ShowRootLines = true;
      this.m_ttvRight.Size = new System.Drawing.Size(316, 480);
      this.m_ttvRight.TabIndex = 0;
      // 
      // ModuleInstDiffViewer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer1);
      this.Name = "ModuleInstDiffViewer";
      this.Size = new System.Drawing.Size(640, 480);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private SplitContainer splitContainer1;
    private TreeTableView m_ttvLeft;
    private TreeTableView m_ttvRight;


  }
}
