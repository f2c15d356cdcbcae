/*
 * Lists trace control variables in a tree table and hands back their generation info when the user
 * confirms. The form creates a TraceWizardController with itself as the model listener and
 * initializes it with the variables. The controller drives the view through SetTableModel and
 * SetOkEnabled. OK lets the controller fill _generationInfo, which GenerationInfo exposes after
 * the dialog closes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TaskConfigUtilities;

#endregion

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
    /// <summary>
    /// This dialog is used to generate and configure the variables of trace controls.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_trace_wizard.htm")]
    public sealed class TraceWizardView : Form, ITraceWizardModelListener
    {
        #region Member fields

        private System.ComponentModel.IContainer components;
        private Button _btnCancel;
        private Button _btnOk;
        private TreeTableView _tblVariables;
        private ITraceWizardViewListener _traceWizardViewListener;
        private ICollection<TraceControlVariableGenerationInfo> _generationInfo;

        #endregion

        #region Construction

        /// <summary>
        /// InitializeComponent must come first, because the controller may set the table model or
        /// enable OK during Initialize, and both touch the controls.
        /// </summary>
        internal TraceWizardView(TraceControlVariables traceControlVariables)
        {
            InitializeComponent();
            _traceWizardViewListener = new TraceWizardController(this);
            _traceWizardViewListener.Initialize(traceControlVariables);
        }

        #endregion

        #region Designer code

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceWizardView));
            this._tblVariables = new TreeTableView();
            this._btnCancel = new Button();
            this._btnOk = new Button();
            this.SuspendLayout();
            // 
            // _tblVariables
            // 
            resources.ApplyResources(this._tblVariables, "_tblVariables");
            this._tblVariables.BackColor = System.Drawing.SystemColors.Window;
            this._tblVariables.BorderStyle = BorderStyle.Fixed3D;
            this._tblVariables.DoNotShrinkColumnsAutomatically = false;
            this._tblVariables.ForceFocusOnClick = false;
            this._tblVariables.GridLines = false;
            this._tblVariables.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._tblVariables.HideSelection = false;
            this._tblVariables.ImmediateEdit = false;
            this._tblVariables.Indent = 20;
            this._tblVariables.KeepColumnWidthsAdjusted = true;
            this._tblVariables.Model = null;
            this._tblVariables.MultiSelect = true;
            this._tblVariables.Name = "_tblVariables";
            this._tblVariables.OpenEditOnDblClk = true;
            this._tblVariables.ReadOnly = false;
            this._tblVariables.Scrollable = true;
            this._tblVariables.ShowLines = false;
            this._tblVariables.ShowPlusMinus = true;
            this._tblVariables.ShowRootLines = true;
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            this._btnOk.Click += new EventHandler(this._btnOk_Click);
            // 
            // TraceWizardView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._tblVariables);
            this.Name = "TraceWizardView";
            this.ResumeLayout(false);
        }

        #endregion

        #region Event handlers

        private void _btnOk_Click(object sender, EventArgs e)
        {
            // Only this handler assigns _generationInfo, so after Cancel GenerationInfo stays
            // null.
            _traceWizardViewListener.Ok(out _generationInfo);
            Close();
        }

        #endregion

        #region ITraceWizardModelListener Members

        /// <summary>
        /// Sets the table model for the controller.
        /// </summary>
        /// <param name="tableModel">The model</param>
        public void SetTableModel(TraceWizardTreeTableModel tableModel)
        {
            _tblVariables.Model = tableModel;
            // Expands every node after the model is set so that all variables are visible at once.
            _tblVariables.ExpandAll();
        }

        /// <summary>
        /// Enable or disable ok button.
        /// </summary>
        /// <param name="bEnabled">true enable the ok button, else false.</param>
        public void SetOkEnabled(bool bEnabled)
        {
            _btnOk.Enabled = bEnabled;
        }

        #endregion

        #region Properties

        internal ICollection<TraceControlVariableGenerationInfo> GenerationInfo
        {
            get
            {
                return _generationInfo;
            }
        }

        #endregion
    }
}
