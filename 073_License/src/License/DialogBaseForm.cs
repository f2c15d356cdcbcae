/*
 * A fixed-size dialog shell with three parts: a white title band holding a label and a picture, a
 * separator strip, and a bottom strip whose flow panel holds the Cancel and OK buttons. Escape and
 * Enter trigger those buttons through CancelButton and AcceptButton. Subclasses reach the title,
 * image, buttons and flow panel through the protected fields.
 */
namespace License
{
    using System.Windows.Forms;

    public class DialogBaseForm : Form
    {
        public DialogBaseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The InitializeComponent in this class never assigns components, so the null check keeps
        /// Dispose from failing.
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBaseForm));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlBottomRight = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.grbBottomPanel = new System.Windows.Forms.GroupBox();
            this.grbTop = new System.Windows.Forms.GroupBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.imageTop = new System.Windows.Forms.PictureBox();
            this.pnlTopLine = new System.Windows.Forms.Panel();
            this.pnlBottom.SuspendLayout();
            this.pnlBottomRight.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageTop)).BeginInit();
            this.pnlTopLine.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pnlBottomRight);
            this.pnlBottom.Controls.Add(this.grbBottomPanel);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // pnlBottomRight
            // 
            this.pnlBottomRight.Controls.Add(this.flowLayoutPanel1);
            resources.ApplyResources(this.pnlBottomRight, "pnlBottomRight");
            this.pnlBottomRight.Name = "pnlBottomRight";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnOk);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // grbBottomPanel
            // 
            resources.ApplyResources(this.grbBottomPanel, "grbBottomPanel");
            this.grbBottomPanel.Name = "grbBottomPanel";
            this.grbBottomPanel.TabStop = false;
            // 
            // grbTop
            // 
            resources.ApplyResources(this.grbTop, "grbTop");
            this.grbTop.Name = "grbTop";
            this.grbTop.TabStop = false;
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.White;
            this.pnlTop.Controls.Add(this.imageTop);
            this.pnlTop.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            // 
            // imageTop
            // 
            resources.ApplyResources(this.imageTop, "imageTop");
            this.imageTop.Name = "imageTop";
            this.imageTop.TabStop = false;
            // 
            // pnlTopLine
            // 
            this.pnlTopLine.Controls.Add(this.grbTop);
            resources.ApplyResources(this.pnlTopLine, "pnlTopLine");
            this.pnlTopLine.Name = "pnlTopLine";
            // 
            // DialogBaseForm
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pnlTopLine);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogBaseForm";
            this.ShowInTaskbar = false;
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottomRight.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageTop)).EndInit();
            this.pnlTopLine.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox grbBottomPanel;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.GroupBox grbTop;
        private System.Windows.Forms.Panel pnlBottom;
        protected System.Windows.Forms.Label lblTitle;
        protected System.Windows.Forms.PictureBox imageTop;
        private System.Windows.Forms.Panel pnlBottomRight;
        private System.Windows.Forms.Panel pnlTopLine;
        protected System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.Button btnOk;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
