/*
 * Hosts the variable usage tree table and keeps its model in step with the editor's application.
 * SetEditor loads the compile context once, and OnAfterCompile reloads it after each compile of
 * that same application. Column header clicks sort through the model, and right mouse button
 * releases open the model's context menu.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    public class VariableUsageWindow : UserControl
    {
        private VariableUsageModel _model;
        private TaskConfigEditor _editor;
        private PELTELOR.ElreVia.Core.LanguageModel.ICompileContext _comcon;
        private bool _bInOnMouseUp;

        public VariableUsageWindow()
        {
            InitializeComponent();
            // The model is created after InitializeComponent because its constructor sets the
            // image list on _ttv, so _ttv must already exist.
            _model = new VariableUsageModel(_ttv);
            this._ttv.Model = _model;
        }

        public void SetEditor(TaskConfigEditor editor)
        {
            this._editor = editor;
            this._comcon = APEnvironment.LanguageModelMgr.GetCompileContext(_editor.ApplicationGuid);
            _model.SetCompileContext(_comcon, _incompleteLabel);
        }

        public void OnAfterCompile(PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            // Compiles with no application id, or for another application, are ignored. SetEditor
            // must have run first, since _editor is read here.
            if (e.ApplicationGuid == System.Guid.Empty ||
                e.ApplicationGuid != _editor.ApplicationGuid)
            {
                return;
            }
            this._comcon = APEnvironment.LanguageModelMgr.GetCompileContext(e.ApplicationGuid);
            _model.SetCompileContext(_comcon, _incompleteLabel);
        } // OnAfterCompileHandler

        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            this._model.SortByColumn(e.Column);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Only right-button releases open the menu, and the flag blocks a second menu from
                // opening while one is still being handled.
                if (e.Button != MouseButtons.Right) return; if (_bInOnMouseUp) return;
                _bInOnMouseUp = true;
                _model.DoContextMenu(new System.Drawing.Point(e.X, e.Y));
            }
            finally
            {
                _bInOnMouseUp = false;
            }
        }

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

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttv;
        private System.Windows.Forms.Label _incompleteLabel;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableUsageWindow));
            this._ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._incompleteLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _ttv
            // 
            this._ttv.AllowColumnReorder = false;
            this._ttv.AutoRestoreSelection = false;
            resources.ApplyResources(this._ttv, "_ttv");
            this._ttv.BackColor = System.Drawing.SystemColors.Window;
            this._ttv.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttv.DoNotShrinkColumnsAutomatically = false;
            this._ttv.ForceFocusOnClick = true;
            this._ttv.GridLines = true;
            this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttv.ImmediateEdit = true;
            this._ttv.Indent = 30;
            this._ttv.KeepColumnWidthsAdjusted = false;
            this._ttv.Model = null;
            this._ttv.MultiSelect = false;
            this._ttv.Name = "_ttv";
            this._ttv.NoSearchStrings = false;
            this._ttv.OnlyWhenFocused = false;
            this._ttv.OpenEditOnDblClk = true;
            this._ttv.ReadOnly = false;
            this._ttv.Scrollable = true;
            this._ttv.ShowLines = true;
            this._ttv.ShowPlusMinus = false;
            this._ttv.ShowRootLines = false;
            this._ttv.SmallImageList = null;
            this._ttv.ToggleOnDblClk = false;
            this._ttv.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            ((System.Windows.Forms.Control)this._ttv).MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            // 
            // _incompleteLabel
            // 
            this._incompleteLabel.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._incompleteLabel, "_incompleteLabel");
            this._incompleteLabel.Name = "_incompleteLabel";
            // 
            // VariableUsageWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._incompleteLabel);
            this.Controls.Add(this._ttv);
            this.Name = "VariableUsageWindow";
            this.ResumeLayout(false);

        }
    }
}
