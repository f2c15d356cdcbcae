namespace Hadron.ModulePages
{
    partial class CpuParametersControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CpuParametersControl));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxProjectParameters = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cbMessagePerTask = new System.Windows.Forms.CheckBox();
            this.btnMemoryCard = new System.Windows.Forms.Button();
            this.cbGenerateFbInit = new System.Windows.Forms.CheckBox();
            this.groupBoxCPUParameters = new System.Windows.Forms.GroupBox();
            this.groupBoxCPUParametersLayout = new System.Windows.Forms.TableLayoutPanel();
            this.cboHotSwap = new System.Windows.Forms.ComboBox();
            this.lblHotSwap = new System.Windows.Forms.Label();
            this.lblStartAppAfterWatchdog = new System.Windows.Forms.Label();
            this.cboStartAppAfterWatchdog = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.groupBoxProjectParameters.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBoxCPUParameters.SuspendLayout();
            this.groupBoxCPUParametersLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.groupBoxProjectParameters, 0, 1);
            this.mainLayout.Controls.Add(this.groupBoxCPUParameters, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // groupBoxProjectParameters
            // 
            resources.ApplyResources(this.groupBoxProjectParameters, "groupBoxProjectParameters");
            this.groupBoxProjectParameters.Controls.Add(this.tableLayoutPanel1);
            this.groupBoxProjectParameters.Name = "groupBoxProjectParameters";
            this.groupBoxProjectParameters.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.cbMessagePerTask, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnMemoryCard, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbGenerateFbInit, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // cbMessagePerTask
            // 
            resources.ApplyResources(this.cbMessagePerTask, "cbMessagePerTask");
            this.cbMessagePerTask.Name = "cbMessagePerTask";
            this.cbMessagePerTask.UseVisualStyleBackColor = true;
            // 
            // btnMemoryCard
            // 
            resources.ApplyResources(this.btnMemoryCard, "btnMemoryCard");
            this.btnMemoryCard.Name = "btnMemoryCard";
            this.btnMemoryCard.UseVisualStyleBackColor = true;
            this.btnMemoryCard.Click += new System.EventHandler(this.BtnMemoryCard_Click);
            // 
            // cbGenerateFbInit
            // 
            resources.ApplyResources(this.cbGenerateFbInit, "cbGenerateFbInit");
            this.cbGenerateFbInit.Name = "cbGenerateFbInit";
            this.cbGenerateFbInit.UseVisualStyleBackColor = true;
            // 
            // groupBoxCPUParameters
            // 
            resources.ApplyResources(this.groupBoxCPUParameters, "groupBoxCPUParameters");
            this.groupBoxCPUParameters.Controls.Add(this.groupBoxCPUParametersLayout);
            this.groupBoxCPUParameters.Name = "groupBoxCPUParameters";
            this.groupBoxCPUParameters.TabStop = false;
            // 
            // groupBoxCPUParametersLayout
            // 
            resources.ApplyResources(this.groupBoxCPUParametersLayout, "groupBoxCPUParametersLayout");
            this.groupBoxCPUParametersLayout.Controls.Add(this.cboHotSwap, 0, 4);
            this.groupBoxCPUParametersLayout.Controls.Add(this.lblHotSwap, 0, 3);
            this.groupBoxCPUParametersLayout.Controls.Add(this.lblStartAppAfterWatchdog, 0, 0);
            this.groupBoxCPUParametersLayout.Controls.Add(this.cboStartAppAfterWatchdog, 0, 1);
            this.groupBoxCPUParametersLayout.Name = "groupBoxCPUParametersLayout";
            // 
            // cboHotSwap
            // 
            resources.ApplyResources(this.cboHotSwap, "cboHotSwap");
            this.cboHotSwap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboHotSwap.FormattingEnabled = true;
            this.cboHotSwap.Name = "cboHotSwap";
            // 
            // lblHotSwap
            // 
            resources.ApplyResources(this.lblHotSwap, "lblHotSwap");
            this.lblHotSwap.Name = "lblHotSwap";
            // 
            // lblStartAppAfterWatchdog
            // 
            resources.ApplyResources(this.lblStartAppAfterWatchdog, "lblStartAppAfterWatchdog");
            this.lblStartAppAfterWatchdog.Name = "lblStartAppAfterWatchdog";
            // 
            // cboStartAppAfterWatchdog
            // 
            resources.ApplyResources(this.cboStartAppAfterWatchdog, "cboStartAppAfterWatchdog");
            this.cboStartAppAfterWatchdog.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboStartAppAfterWatchdog.FormattingEnabled = true;
            this.cboStartAppAfterWatchdog.Name = "cboStartAppAfterWatchdog";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CpuParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "CpuParametersControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.groupBoxProjectParameters.ResumeLayout(false);
            this.groupBoxProjectParameters.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBoxCPUParameters.ResumeLayout(false);
            this.groupBoxCPUParameters.PerformLayout();
            this.groupBoxCPUParametersLayout.ResumeLayout(false);
            this.groupBoxCPUParametersLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.GroupBox groupBoxCPUParameters;
        private System.Windows.Forms.TableLayoutPanel groupBoxCPUParametersLayout;
        private System.Windows.Forms.ComboBox cboHotSwap;
        private System.Windows.Forms.Label lblHotSwap;
        private System.Windows.Forms.Label lblStartAppAfterWatchdog;
        private System.Windows.Forms.ComboBox cboStartAppAfterWatchdog;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox groupBoxProjectParameters;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnMemoryCard;
        private System.Windows.Forms.CheckBox cbMessagePerTask;
        private System.Windows.Forms.CheckBox cbGenerateFbInit;
    }
}
