/*
 * A WinForms user control with one name text box and two labels, whose text, positions and sizes
 * are all applied from the control's resources in InitializeComponent; the text box is handed out
 * through NameControl so the hosting wizard can read it.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Page asking for the name of a new recipe definition.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_recipe_definition.htm")]
    [AssociatedOnlineHelpTopic("core.recipemanager.editor.chm::/Recipe_Definition.htm")]
    public class RecipeDefinitionConfigWizardPage : UserControl
    {
        private TextBox _tbName;
        private Label label1;
        private Label label2;
        private System.ComponentModel.Container components = null;

        public RecipeDefinitionConfigWizardPage()
        {
            InitializeComponent();
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RecipeDefinitionConfigWizardPage));
            this._tbName = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // RecipeDefinitionConfigWizardPage
            // 
            this.Controls.Add(this.label2);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this.label1);
            resources.ApplyResources(this, "$this");
            this.Name = "RecipeDefinitionConfigWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The control holding the name.
        /// </summary>
        public Control NameControl
        {
            // Typed as Control rather than TextBox, so callers read the entered name through Text.
            get
            {
                return _tbName;
            }
        }
    }
}
