namespace PELTELOR.ElreVia.Composer
{
    partial class ModuleLibSelector
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // m_ttv
            // 
            this.m_ttv.BackColor = System.Drawing.SystemColors.Window;
            this.m_ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ttv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ttv.DoNotShrinkColumnsAutomatically = false;
            this.m_ttv.ForceFocusOnClick = false;
            this.m_ttv.GridLines = false;
            this.m_ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.m_ttv.HideSelection = true;
            this.m_ttv.ImmediateEdit = false;
            this.m_ttv.Indent = 20;
            this.m_ttv.KeepColumnWidthsAdjusted = false;
            this.m_ttv.Location = new System.Drawing.Point(0, 0);
            this.m_ttv.Model = null;
            this.m_ttv.MultiSelect = true;
            this.m_ttv.Name = "m_ttv";
            this.m_ttv.OpenEditOnDblClk = false;
            this.m_ttv.ReadOnly = false;
            this.m_ttv.Scrollable = true;
            this.m_ttv.ShowLines = false;
            this.m_ttv.ShowPlusMinus = false;
            this.m_ttv.ShowRootLines = false;
            this.m_ttv.Size = new System.Drawing.Size(400, 387);
            this.m_ttv.TabIndex = 0;
            // 
            // ModuleLibSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ttv);
            this.Name = "ModuleLibSelector";
            this.Size = new System.Drawing.Size(400, 387);
            this.ResumeLayout(false);

        }

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView m_ttv;

        #endregion
    }
}
