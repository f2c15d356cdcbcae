namespace PELTELOR.ElreVia.Composer
{
   partial class ItemTree
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
            components.Dispose();
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemTree));
         this.m_ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
         this.SuspendLayout();
         // 
         // m_ttv
         // 
         this.m_ttv.BackColor = System.Drawing.SystemColors.Window;
         this.m_ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         resources.ApplyResources(this.m_ttv, "m_ttv");
         this.m_ttv.DoNotShrinkColumnsAutomatically = false;
         this.m_ttv.GridLines = false;
         this.m_ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
         this.m_ttv.HideSelection = true;
         this.m_ttv.ImmediateEdit = false;
         this.m_ttv.Indent = 20;
         this.m_ttv.KeepColumnWidthsAdjusted = true;
         this.m_ttv.Model = null;
         this.m_ttv.MultiSelect = false;
         this.m_ttv.Name = "m_ttv";
         this.m_ttv.OpenEditOnDblClk = false;
         this.m_ttv.ReadOnly = true;
         this.m_ttv.Scrollable = true;
         this.m_ttv.ShowLines = true;
         this.m_ttv.ShowPlusMinus = true;
         this.m_ttv.ShowRootLines = true;
         this.m_ttv.SelectionChanged += new System.EventHandler(this.m_ttv_SelectionChanged);
         // 
         // ItemTree
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.m_ttv);
         this.Name = "ItemTree";
         this.ResumeLayout(false);
      }

      #endregion

      private PELTELOR.ElreVia.Controls.Controls.TreeTableView m_ttv;
   }
}
