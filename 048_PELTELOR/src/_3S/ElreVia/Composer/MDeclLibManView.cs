/*
 * Shows a module declaration read-only inside a UserControl. It hosts an MDeclEditorControl that
 * fills its area and reloads it with a callback that resolves the object for reading but returns
 * null for modification, so the control cancels every edit.
 */
namespace PELTELOR.ElreVia.Composer
{
    using PELTELOR.ElreVia.Core.Objects;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class MDeclLibManView : UserControl
    {
        public MDeclLibManView(int nProj, Guid gdObj)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;
            m_ctrl = new MDeclEditorControl();
            m_ctrl.Parent = this;
            m_ctrl.Dock = DockStyle.Fill;
            m_ctrl.Name = "m_ctrl";
            m_ctrl.Enabled = true;
            m_ctrl.Visible = true;
            InitializeComponent();
            // Reload runs after the child control is docked and the designer code has run.
            m_ctrl.Reload(GetObj);
        }

        IModuleDeclObject GetObj(bool bToModify)
        {
            // A modify request always gets null, which makes the hosted control refuse edits;
            // reads resolve the object again on each call.
            if (bToModify)
                return null;
            else
                return OH.Resolve<IModuleDeclObject>(m_nProj, m_gdObj);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MDeclLibManView));
            this.SuspendLayout();
            // 
            // MDeclLibManView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MDeclLibManView";
            this.ResumeLayout(false);

        }
        int m_nProj;
        Guid m_gdObj;
        MDeclEditorControl m_ctrl;

        private System.ComponentModel.IContainer components;

    }
}
