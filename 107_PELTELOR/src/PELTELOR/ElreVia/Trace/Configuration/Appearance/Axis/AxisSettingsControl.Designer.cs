using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.Trace.Configuration.Appearance.Axis
{
    partial class AxisSettingsControl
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AxisSettingsControl));
            this.m_gpMode = new System.Windows.Forms.GroupBox();
            this.m_rbAuto = new System.Windows.Forms.RadioButton();
            this.m_rbFixed = new System.Windows.Forms.RadioButton();
            this.m_rbFixedLength = new System.Windows.Forms.RadioButton();
            this.m_tbMax = new System.Windows.Forms.TextBox();
            this.m_tbMin = new System.Windows.Forms.TextBox();
            this.m_tbDesc = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
            this.m_tbLength = new System.Windows.Forms.TextBox();
            this.m_lbMax = new System.Windows.Forms.Label();
            this.m_lbMin = new System.Windows.Forms.Label();
            this.m_cbGrid = new System.Windows.Forms.CheckBox();
            this.m_cbDesc = new System.Windows.Forms.CheckBox();
            this.m_lbLength = new System.Windows.Forms.Label();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_tbTickMarkDistance = new System.Windows.Forms.TextBox();
            this.m_tbTickMarkSubdivisions = new PELTELOR.ElreVia.Trace.Configuration.Common.IntegerTextBox();
            this.m_gpTickMarks = new System.Windows.Forms.GroupBox();
            this.m_lbTickMarkSubdivisions = new System.Windows.Forms.Label();
            this.m_lbTickMarkDistance = new System.Windows.Forms.Label();
            this.m_cbFixedSpacing = new System.Windows.Forms.CheckBox();
            this.m_FontSelectionControl = new PELTELOR.ElreVia.Trace.Configuration.Common.FontSelectionControl();
            this.m_GridColorSelectionControl = new PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl();
            this._btUseAsDefault = new System.Windows.Forms.Button();
            this._buttonReset = new System.Windows.Forms.Button();
            this._linkPreview = new System.Windows.Forms.LinkLabel();
            this.m_gpMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.m_gpTickMarks.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_gpMode
            // 
            resources.ApplyResources(this.m_gpMode, "m_gpMode");
            this.m_gpMode.Controls.Add(this.m_rbAuto);
            this.m_gpMode.Controls.Add(this.m_rbFixed);
            this.m_gpMode.Controls.Add(this.m_rbFixedLength);
            this.m_gpMode.Name = "m_gpMode";
            this.m_gpMode.TabStop = false;
            // 
            // m_rbAuto
            // 
            resources.ApplyResources(this.m_rbAuto, "m_rbAuto");
            this.m_errorProvider.SetIconAlignment(this.m_rbAuto, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbAuto.IconAlignment"))));
            this.m_rbAuto.Name = "m_rbAuto";
            this.m_rbAuto.TabStop = true;
            this.m_rbAuto.UseVisualStyleBackColor = true;
            this.m_rbAuto.CheckedChanged += new System.EventHandler(this.m_rbAuto_CheckedChanged);
            // 
            // m_rbFixed
            // 
            resources.ApplyResources(this.m_rbFixed, "m_rbFixed");
            this.m_errorProvider.SetIconAlignment(this.m_rbFixed, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbFixed.IconAlignment"))));
            this.m_rbFixed.Name = "m_rbFixed";
            this.m_rbFixed.TabStop = true;
            this.m_rbFixed.UseVisualStyleBackColor = true;
            this.m_rbFixed.CheckedChanged += new System.EventHandler(this.m_rbFixed_CheckedChanged);
            // 
            // m_rbFixedLength
            // 
            resources.ApplyResources(this.m_rbFixedLength, "m_rbFixedLength");
            this.m_errorProvider.SetIconAlignment(this.m_rbFixedLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbFixedLength.IconAlignment"))));
            this.m_rbFixedLength.Name = "m_rbFixedLength";
            this.m_rbFixedLength.TabStop = true;
            this.m_rbFixedLength.UseVisualStyleBackColor = true;
            this.m_rbFixedLength.CheckedChanged += new System.EventHandler(this.m_rbFixedLength_CheckedChanged);
            // 
            // m_tbMax
            // 
            this.m_errorProvider.SetIconAlignment(this.m_tbMax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbMax.IconAlignment"))));
            resources.ApplyResources(this.m_tbMax, "m_tbMax");
            this.m_tbMax.Name = "m_tbMax";
            this.m_tbMax.TextChanged += new System.EventHandler(this.m_tbMax_TextChanged);
            // 
            // m_tbMin
            // 
            this.m_errorProvider.SetIconAlignment(this.m_tbMin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbMin.IconAlignment"))));
            resources.ApplyResources(this.m_tbMin, "m_tbMin");
            this.m_tbMin.Name = "m_tbMin";
            this.m_tbMin.TextChanged += new System.EventHandler(this.m_tbMin_TextChanged);
            // 
            // m_tbDesc
            // 
            this.m_tbDesc.CueText = "";
            this.m_errorProvider.SetIconAlignment(this.m_tbDesc, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbDesc.IconAlignment"))));
            resources.ApplyResources(this.m_tbDesc, "m_tbDesc");
            this.m_tbDesc.Name = "m_tbDesc";
            this.m_tbDesc.ShowEvenIfFocused = true;
            this.m_tbDesc.TextChanged += new System.EventHandler(this.m_tbDesc_TextChanged);
            // 
            // m_tbLength
            // 
            this.m_errorProvider.SetIconAlignment(this.m_tbLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbLength.IconAlignment"))));
            resources.ApplyResources(this.m_tbLength, "m_tbLength");
            this.m_tbLength.Name = "m_tbLength";
            this.m_tbLength.TextChanged += new System.EventHandler(this.m_tbLength_TextChanged);
            // 
            // m_lbMax
            // 
            resources.ApplyResources(this.m_lbMax, "m_lbMax");
            this.m_lbMax.Name = "m_lbMax";
            // 
            // m_lbMin
            // 
            resources.ApplyResources(this.m_lbMin, "m_lbMin");
            this.m_lbMin.Name = "m_lbMin";
            // 
            // m_cbGrid
            // 
            resources.ApplyResources(this.m_cbGrid, "m_cbGrid");
            this.m_cbGrid.Name = "m_cbGrid";
            this.m_cbGrid.CheckedChanged += new System.EventHandler(this.m_cbGrid_CheckedChanged);
            // 
            // m_cbDesc
            // 
            resources.ApplyResources(this.m_cbDesc, "m_cbDesc");
            this.m_cbDesc.Name = "m_cbDesc";
            this.m_cbDesc.CheckedChanged += new System.EventHandler(this.m_cbDesc_CheckedChanged);
            // 
            // m_lbLength
            // 
            resources.ApplyResources(this.m_lbLength, "m_lbLength");
            this.m_lbLength.Name = "m_lbLength";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_tbTickMarkDistance
            // 
            resources.ApplyResources(this.m_tbTickMarkDistance, "m_tbTickMarkDistance");
            this.m_errorProvider.SetIconAlignment(this.m_tbTickMarkDistance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbTickMarkDistance.IconAlignment"))));
            this.m_tbTickMarkDistance.Name = "m_tbTickMarkDistance";
            this.m_tbTickMarkDistance.TextChanged += new System.EventHandler(this.m_tbTickMarkDistance_TextChanged);
            // 
            // m_tbTickMarkSubdivisions
            // 
            this.m_tbTickMarkSubdivisions.AllowNegativeValues = false;
            resources.ApplyResources(this.m_tbTickMarkSubdivisions, "m_tbTickMarkSubdivisions");
            this.m_errorProvider.SetIconAlignment(this.m_tbTickMarkSubdivisions, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbTickMarkSubdivisions.IconAlignment"))));
            this.m_tbTickMarkSubdivisions.Name = "m_tbTickMarkSubdivisions";
            this.m_tbTickMarkSubdivisions.TextChanged += new System.EventHandler(this.m_tbTickMarkSubdivisions_TextChanged);
            // 
            // m_gpTickMarks
            // 
            resources.ApplyResources(this.m_gpTickMarks, "m_gpTickMarks");
            this.m_gpTickMarks.Controls.Add(this.m_tbTickMarkSubdivisions);
            this.m_gpTickMarks.Controls.Add(this.m_tbTickMarkDistance);
            this.m_gpTickMarks.Controls.Add(this.m_lbTickMarkSubdivisions);
            this.m_gpTickMarks.Controls.Add(this.m_lbTickMarkDistance);
            this.m_gpTickMarks.Controls.Add(this.m_cbFixedSpacing);
            this.m_gpTickMarks.Name = "m_gpTickMarks";
            this.m_gpTickMarks.TabStop = false;
            // 
            // m_lbTickMarkSubdivisions
            // 
            resources.ApplyResources(this.m_lbTickMarkSubdivisions, "m_lbTickMarkSubdivisions");
            this.m_lbTickMarkSubdivisions.Name = "m_lbTickMarkSubdivisions";
            // 
            // m_lbTickMarkDistance
            // 
            resources.ApplyResources(this.m_lbTickMarkDistance, "m_lbTickMarkDistance");
            this.m_lbTickMarkDistance.Name = "m_lbTickMarkDistance";
            // 
            // m_cbFixedSpacing
            // 
            resources.ApplyResources(this.m_cbFixedSpacing, "m_cbFixedSpacing");
            this.m_cbFixedSpacing.Name = "m_cbFixedSpacing";
            this.m_cbFixedSpacing.UseVisualStyleBackColor = true;
            this.m_cbFixedSpacing.CheckedChanged += new System.EventHandler(this.m_cbFixedSpacing_CheckedChanged);
            // 
            // m_FontSelectionControl
            // 
            resources.ApplyResources(this.m_FontSelectionControl, "m_FontSelectionControl");
            this.m_FontSelectionControl.Name = "m_FontSelectionControl";
            // 
            // m_GridColorSelectionControl
            // 
            resources.ApplyResources(this.m_GridColorSelectionControl, "m_GridColorSelectionControl");
            this.m_GridColorSelectionControl.Name = "m_GridColorSelectionControl";
            this.m_GridColorSelectionControl.SelectedColorChanged += new System.EventHandler(this.m_colorPickerGrid_SelectedColorChanged);
            // 
            // _btUseAsDefault
            // 
            resources.ApplyResources(this._btUseAsDefault, "_btUseAsDefault");
            this._btUseAsDefault.Name = "_btUseAsDefault";
            this._btUseAsDefault.Click += new System.EventHandler(this._btUseAsDefault_Click);
            // 
            // _buttonReset
            // 
            resources.ApplyResources(this._buttonReset, "_buttonReset");
            this._buttonReset.Name = "_buttonReset";
            this._buttonReset.Click += new System.EventHandler(this._buttonReset_Click);
            // 
            // _linkPreview
            // 
            resources.ApplyResources(this._linkPreview, "_linkPreview");
            this._linkPreview.Name = "_linkPreview";
            this._linkPreview.TabStop = true;
            this._linkPreview.UseCompatibleTextRendering = true;
            this._linkPreview.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkPreview_LinkClicked);
            // 
            // AxisSettingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._linkPreview);
            this.Controls.Add(this._btUseAsDefault);
            this.Controls.Add(this._buttonReset);
            this.Controls.Add(this.m_FontSelectionControl);
            this.Controls.Add(this.m_GridColorSelectionControl);
            this.Controls.Add(this.m_gpTickMarks);
            this.Controls.Add(this.m_gpMode);
            this.Controls.Add(this.m_tbMax);
            this.Controls.Add(this.m_tbMin);
            this.Controls.Add(this.m_tbDesc);
            this.Controls.Add(this.m_tbLength);
            this.Controls.Add(this.m_lbMax);
            this.Controls.Add(this.m_lbMin);
            this.Controls.Add(this.m_cbGrid);
            this.Controls.Add(this.m_cbDesc);
            this.Controls.Add(this.m_lbLength);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(343, 326);
            this.Name = "AxisSettingsControl";
            this.m_gpMode.ResumeLayout(false);
            this.m_gpMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.m_gpTickMarks.ResumeLayout(false);
            this.m_gpTickMarks.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GroupBox m_gpMode;
        private RadioButton m_rbAuto;
        private RadioButton m_rbFixed;
        private RadioButton m_rbFixedLength;
        private TextBox m_tbMax;
        private TextBox m_tbMin;
        private Controls.Controls.TextBoxCue m_tbDesc;
        private TextBox m_tbLength;
        private Label m_lbMax;
        private Label m_lbMin;
        private CheckBox m_cbGrid;
        private CheckBox m_cbDesc;
        private Label m_lbLength;
        private ErrorProvider m_errorProvider;
        private GroupBox m_gpTickMarks;
        private Common.IntegerTextBox m_tbTickMarkSubdivisions;
        private TextBox m_tbTickMarkDistance;
        private Label m_lbTickMarkSubdivisions;
        private Label m_lbTickMarkDistance;
        private CheckBox m_cbFixedSpacing;
        private Common.ColorSelectionControl m_GridColorSelectionControl;
        private Common.FontSelectionControl m_FontSelectionControl;
        private Button _btUseAsDefault;
        private Button _buttonReset;
        private LinkLabel _linkPreview;

        private List<Control> m_errorCtrls;

    }
}
