/*
 * Declares an empty part of GfxEdAdapter that adds ICFCViewModel and IDisposable. Also defines a
 * read-only dialog that shows the declaration and implementation snippets an implementation object
 * produces for the language model. Initialize must run before the form loads, because OnLoad fills
 * both boxes from _implObj. The checkbox switches between structured and plain snippets and
 * refreshes both boxes on every toggle.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {

    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class LanguageModelDialog : Form
    {
        /// <summary>
        /// The only source of the text shown. It is set solely by Initialize.
        /// </summary>
        private PELTELOR.ElreVia.CFCObject.ICFCImplementationObject _implObj;

        private System.Windows.Forms.Label _declarationsLabel;
        private System.Windows.Forms.TextBox _declarationsTextBox;
        private System.Windows.Forms.Label _implementationLabel;
        private System.Windows.Forms.TextBox _implementationTextBox;
        private System.Windows.Forms.Button _closeButton;

        /// <summary>
        /// Starts checked, so the first load shows the structured model.
        /// </summary>
        private System.Windows.Forms.CheckBox _structuredLanguageModelCheckBox;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LanguageModelDialog()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        public void Initialize(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject implObj)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }
            _implObj = implObj;
        }

        /// <summary>
        /// Content is set up here.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs after base.OnLoad, which raises the Load event first, so the boxes are filled
            // just before the form appears.
            UpdateContents();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanguageModelDialog));
            this._declarationsLabel = new System.Windows.Forms.Label();
            this._declarationsTextBox = new System.Windows.Forms.TextBox();
            this._implementationLabel = new System.Windows.Forms.Label();
            this._implementationTextBox = new System.Windows.Forms.TextBox();
            this._closeButton = new System.Windows.Forms.Button();
            this._structuredLanguageModelCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _declarationsLabel
            // 
            resources.ApplyResources(this._declarationsLabel, "_declarationsLabel");
            this._declarationsLabel.Name = "_declarationsLabel";
            // 
            // _declarationsTextBox
            // 
            resources.ApplyResources(this._declarationsTextBox, "_declarationsTextBox");
            this._declarationsTextBox.Name = "_declarationsTextBox";
            this._declarationsTextBox.ReadOnly = true;
            // 
            // _implementationLabel
            // 
            resources.ApplyResources(this._implementationLabel, "_implementationLabel");
            this._implementationLabel.Name = "_implementationLabel";
            // 
            // _implementationTextBox
            // 
            resources.ApplyResources(this._implementationTextBox, "_implementationTextBox");
            this._implementationTextBox.Name = "_implementationTextBox";
            this._implementationTextBox.ReadOnly = true;
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Name = "_closeButton";
            // 
            // _structuredLanguageModelCheckBox
            // 
            resources.ApplyResources(this._structuredLanguageModelCheckBox, "_structuredLanguageModelCheckBox");
            this._structuredLanguageModelCheckBox.Checked = true;
            this._structuredLanguageModelCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._structuredLanguageModelCheckBox.Name = "_structuredLanguageModelCheckBox";
            this._structuredLanguageModelCheckBox.UseVisualStyleBackColor = true;
            this._structuredLanguageModelCheckBox.CheckedChanged += new System.EventHandler(this._structuredLanguageModelCheckBox_CheckedChanged);
            // 
            // LanguageModelDialog
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._structuredLanguageModelCheckBox);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._implementationTextBox);
            this.Controls.Add(this._implementationLabel);
            this.Controls.Add(this._declarationsTextBox);
            this.Controls.Add(this._declarationsLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LanguageModelDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The handler is attached after Checked is set in InitializeComponent. Construction
        /// therefore never calls UpdateContents, and _implObj is first needed at load.
        /// </summary>
        private void _structuredLanguageModelCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateContents();
        }

        private void UpdateContents()
        {
            if (_structuredLanguageModelCheckBox.Checked)
            {
                if (_implObj is PELTELOR.ElreVia.Core.LanguageModel.IStructuredLanguageModelSnippetProvider)
                {
                    // One builder is shared by the declaration and implementation calls.
                    ILanguageModelBuilder builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
                    Operator leftOperator;
                    string structuredDeclarationsInitCode;
                    ISequenceStatement declarationSnippet =
                        ((PELTELOR.ElreVia.Core.LanguageModel.IStructuredLanguageModelSnippetProvider)_implObj).
                        GetStructuredDeclarationSnippet(builder, out leftOperator, out structuredDeclarationsInitCode);
                    // A null snippet clears the box, so no text is left over from the previous
                    // mode.
                    if (declarationSnippet != null)
                    {
                        _declarationsTextBox.Text = declarationSnippet.ToString();
                    }
                    else
                    {
                        _declarationsTextBox.Text = string.Empty;
                    }
                    ISequenceStatement implementationSnippet =
                        ((PELTELOR.ElreVia.Core.LanguageModel.IStructuredLanguageModelSnippetProvider)_implObj).
                        GetStructuredImplementationSnippet(builder);
                    if (implementationSnippet != null)
                    {
                        _implementationTextBox.Text = implementationSnippet.ToString();
                    }
                    else
                    {
                        _implementationTextBox.Text = string.Empty;
                    }
                }
                else
                {
                    // Objects without structured support get a message in the declarations box and
                    // an empty implementation box.
                    _declarationsTextBox.Text = "Structured language model provision not supported.";
                    _implementationTextBox.Text = string.Empty;
                }
            }
            else
            {
                // The plain path casts directly, so _implObj must implement
                // ILanguageModelSnippetProvider; otherwise the cast throws InvalidCastException.
                _declarationsTextBox.Text = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider)_implObj).GetDeclarationSnippet();
                _implementationTextBox.Text = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider)_implObj).GetImplementationSnippet();
            }
        }
    }
}
