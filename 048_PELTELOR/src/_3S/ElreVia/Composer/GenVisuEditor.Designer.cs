using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    internal partial class GenVisuEditor : UserControl
    {
		#region Component Designer generated code

        private IContainer components = null;

        private GroupBox m_gbEmbedVisus;

		private ComboBox m_cbPageVisu;

		private Label m_lbVisuTemplate;

        private TreeTableView m_ttv;

        private LinkLabel m_llAddEmbedding;

        private CheckBox m_cbToplevelTab;

        private Label m_lbToplevelTab;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenVisuEditor));
            this.m_gbEmbedVisus = new System.Windows.Forms.GroupBox();
            this.m_llAddEmbedding = new System.Windows.Forms.LinkLabel();
            this.m_ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.m_cbPageVisu = new System.Windows.Forms.ComboBox();
            this.m_lbVisuTemplate = new System.Windows.Forms.Label();
            this.m_cbToplevelTab = new System.Windows.Forms.CheckBox();
            this.m_lbToplevelTab = new System.Windows.Forms.Label();
            this.m_gbEmbedVisus.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_gbEmbedVisus
            // 
            resources.ApplyResources(this.m_gbEmbedVisus, "m_gbEmbedVisus");
            this.m_gbEmbedVisus.Controls.Add(this.m_llAddEmbedding);
            this.m_gbEmbedVisus.Controls.Add(this.m_ttv);
            this.m_gbEmbedVisus.Name = "m_gbEmbedVisus";
            this.m_gbEmbedVisus.TabStop = false;
            // 
            // m_llAddEmbedding
            // 
            resources.ApplyResources(this.m_llAddEmbedding, "m_llAddEmbedding");
            this.m_llAddEmbedding.Name = "m_llAddEmbedding";
            this.m_llAddEmbedding.TabStop = true;
            this.m_llAddEmbedding.Click += new System.EventHandler(this.m_llAddEmbedding_Click);
            // 
            // m_ttv
            // 
            resources.ApplyResources(this.m_ttv, "m_ttv");
            this.m_ttv.BackColor = System.Drawing.SystemColors.Window;
            this.m_ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ttv.DoNotShrinkColumnsAutomatically = false;
            this.m_ttv.GridLines = false;
            this.m_ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.m_ttv.HideSelection = true;
            this.m_ttv.ImmediateEdit = false;
            this.m_ttv.Indent = 0;
            this.m_ttv.KeepColumnWidthsAdjusted = false;
            this.m_ttv.Model = null;
            this.m_ttv.MultiSelect = true;
            this.m_ttv.Name = "m_ttv";
            this.m_ttv.OpenEditOnDblClk = true;
            this.m_ttv.ReadOnly = false;
            this.m_ttv.Scrollable = true;
            this.m_ttv.ShowLines = false;
            this.m_ttv.ShowPlusMinus = false;
            this.m_ttv.ShowRootLines = false;
            this.m_ttv.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_ttv_MouseDown);
            // 
            // m_cbPageVisu
            // 
            resources.ApplyResources(this.m_cbPageVisu, "m_cbPageVisu");
            this.m_cbPageVisu.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbPageVisu.FormattingEnabled = true;
            this.m_cbPageVisu.Name = "m_cbPageVisu";
            // 
            // m_lbVisuTemplate
            // 
            resources.ApplyResources(this.m_lbVisuTemplate, "m_lbVisuTemplate");
            this.m_lbVisuTemplate.Name = "m_lbVisuTemplate";
            // 
            // m_cbToplevelTab
            // 
            resources.ApplyResources(this.m_cbToplevelTab, "m_cbToplevelTab");
            this.m_cbToplevelTab.Name = "m_cbToplevelTab";
            this.m_cbToplevelTab.UseVisualStyleBackColor = true;
            // 
            // m_lbToplevelTab
            // 
            resources.ApplyResources(this.m_lbToplevelTab, "m_lbToplevelTab");
            this.m_lbToplevelTab.Name = "m_lbToplevelTab";
            // 
            // GenVisuEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Validated += new System.EventHandler(this.m_ttv_OnValidated);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_lbToplevelTab);
            this.Controls.Add(this.m_cbToplevelTab);
            this.Controls.Add(this.m_cbPageVisu);
            this.Controls.Add(this.m_lbVisuTemplate);
            this.Controls.Add(this.m_gbEmbedVisus);
            this.Name = "GenVisuEditor";
            this.m_gbEmbedVisus.ResumeLayout(false);
            this.m_gbEmbedVisus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        #endregion

    }
}
