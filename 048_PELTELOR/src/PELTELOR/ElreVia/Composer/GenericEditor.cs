/*
 * Subeditor that lists a module instance's properties and values in a two-column tree table.
 * Reload rebuilds the table model from scratch on each call. ModuleInstDiffViewer.FillModel then
 * fills it from the instance's project handle and object GUID. The IModuleInstanceSubeditor
 * members do little: no standard command is offered and no selection position is tracked.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Controls;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    public class GenericEditor : UserControl, IModuleInstanceSubeditor
    {
        private DefaultTreeTableModel m_ttvModel;
        private System.ComponentModel.IContainer components;
        private TreeTableView m_ttv;

        public GenericEditor()
        {
            InitializeComponent();
        }

        public void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel)
        {
            ModuleInstanceObject			iobj;

            // The object from the delegate must be a ModuleInstanceObject, otherwise the cast
            // throws; GenericEditorFactory.IsVisible only offers this editor for that type.
            iobj = (ModuleInstanceObject)getObj(false);
            
            // A fresh model replaces the previous one, so rows from an earlier reload never carry
            // over.
            m_ttvModel						= new DefaultTreeTableModel();
            m_ttvModel.AddColumn(Strings.ProjComp_Property, HorizontalAlignment.Left, 
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            m_ttvModel.AddColumn(Strings.ProjComp_Value, HorizontalAlignment.Right, 
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            m_ttv.Model = m_ttvModel;
            ModuleInstDiffViewer.FillModel(m_ttvModel, iobj.MetaObject.ProjectHandle, iobj.MetaObject.ObjectGuid);
            m_ttv.ExpandAll();
            
            // Each column is fitted once, only after its rows have been filled and expanded.
            for (int i = 0; i < m_ttvModel.ColumnCount; i++)
            {
                m_ttv.AdjustColumnWidth(i, true);
            }
        }

        #region IModuleInstanceSubeditor Members

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Every command GUID is refused, so callers that check this first never reach
        /// ExecuteStandardCommand, which throws.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException("Not supported.");
        }

        public void Select(uint uiPosition, int nLength)
        {
        }

        /// <summary>
        /// No selection is tracked: Select ignores its arguments, and this always reports position
        /// 0 with length 0.
        /// </summary>
        public void GetSelection(out uint uiPosition, out int nLength)
        {
            uiPosition = 0;
            nLength = 0;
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

        #region Component Designer generated code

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
            this.m_ttv.ShowLines = true;
            this.m_ttv.ShowPlusMinus = true;
            this.m_ttv.ShowRootLines = true;
            this.m_ttv.Size = new System.Drawing.Size(486, 381);
            this.m_ttv.TabIndex = 0;
            // 
            // GenericEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ttv);
            this.Name = "GenericEditor";
            this.Size = new System.Drawing.Size(486, 381);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
