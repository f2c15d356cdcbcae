/*
 * A modal form that shows a generator pipeline inside a group box with OK and Cancel buttons. The
 * constructor that takes a pipeline loads it into the embedded view, which lists each generator
 * with an enable check box and a settings button. The form applies nothing itself on OK or Cancel:
 * the view writes enable flags and accepted settings into the generator instances as they are
 * made, and the buttons only set the form's DialogResult.
 */
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A dialog to view and edit generators' settings.
    /// </summary>
    [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_generator_configuration.htm")]
    public class GeneratorConfig : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_btOK;
        private System.Windows.Forms.Button m_btCancel;
        private GeneratorPipelineView m_pipeline;
        private System.Windows.Forms.GroupBox m_gbGenerators;

        /// <summary>
        /// Initializes an empty instance of the GeneratorConfig class.
        /// </summary>
        public GeneratorConfig()
        {
            // No pipeline is loaded, so the embedded view starts with no model.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the GeneratorConfig class.
        /// </summary>
        /// <param name="gp">The GeneratorPipeline about to configure.</param>
        public GeneratorConfig(IGeneratorPipeline gp)
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates m_pipeline; SetPipeline builds a
            // fresh model for the view and selects the first generator.
            m_pipeline.SetPipeline(gp);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneratorConfig));
            this.m_btOK = new System.Windows.Forms.Button();
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_pipeline = new GeneratorPipelineView();
            this.m_gbGenerators = new System.Windows.Forms.GroupBox();
            this.m_gbGenerators.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btOK
            // 
            resources.ApplyResources(this.m_btOK, "m_btOK");
            this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.UseVisualStyleBackColor = true;
            // 
            // m_btCancel
            // 
            resources.ApplyResources(this.m_btCancel, "m_btCancel");
            this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btCancel.Name = "m_btCancel";
            this.m_btCancel.UseVisualStyleBackColor = true;
            // 
            // m_pipeline
            // 
            resources.ApplyResources(this.m_pipeline, "m_pipeline");
            this.m_pipeline.MinimumSize = new System.Drawing.Size(100, 150);
            this.m_pipeline.Name = "m_pipeline";
            // 
            // m_gbGenerators
            // 
            resources.ApplyResources(this.m_gbGenerators, "m_gbGenerators");
            this.m_gbGenerators.Controls.Add(this.m_pipeline);
            this.m_gbGenerators.Name = "m_gbGenerators";
            this.m_gbGenerators.TabStop = false;
            // 
            // GeneratorConfig
            // 
            this.AcceptButton = this.m_btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btCancel;
            this.ControlBox = false;
            this.Controls.Add(this.m_gbGenerators);
            this.Controls.Add(this.m_btCancel);
            this.Controls.Add(this.m_btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GeneratorConfig";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.m_gbGenerators.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
