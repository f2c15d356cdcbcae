namespace Dnp3.Client.ModulePages
{
    partial class OutstationDataLinkLayerControl
    {
        /// <summary> 
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #region Código gerado pelo Windows Form Designer

        /// <summary> 
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutstationDataLinkLayerControl));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.addressingGb = new System.Windows.Forms.GroupBox();
            this.addressingLayout = new System.Windows.Forms.TableLayoutPanel();
            this.portControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.ipControl = new iptb.IPTextBox();
            this.destinyControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.portLabel = new System.Windows.Forms.Label();
            this.ipLabel = new System.Windows.Forms.Label();
            this.destinyLabel = new System.Windows.Forms.Label();
            this.confirmationMessagesGb = new System.Windows.Forms.GroupBox();
            this.confirmationMessagesLayout = new System.Windows.Forms.TableLayoutPanel();
            this.timeoutConnectionControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.keepAliveLabel = new System.Windows.Forms.Label();
            this.modeLabel = new System.Windows.Forms.Label();
            this.keepAliveControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.retriesLabel = new System.Windows.Forms.Label();
            this.timeoutConfirmationLabel = new System.Windows.Forms.Label();
            this.retriesControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeoutConfirmationControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.modeControl = new System.Windows.Forms.ComboBox();
            this.timeoutConnectionLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.addressingGb.SuspendLayout();
            this.addressingLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.destinyControl)).BeginInit();
            this.confirmationMessagesGb.SuspendLayout();
            this.confirmationMessagesLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutConnectionControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keepAliveControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.retriesControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutConfirmationControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.addressingGb, 0, 0);
            this.mainLayout.Controls.Add(this.confirmationMessagesGb, 0, 1);
            this.mainLayout.Name = "mainLayout";
            // 
            // addressingGb
            // 
            resources.ApplyResources(this.addressingGb, "addressingGb");
            this.addressingGb.Controls.Add(this.addressingLayout);
            this.addressingGb.Name = "addressingGb";
            this.addressingGb.TabStop = false;
            // 
            // addressingLayout
            // 
            resources.ApplyResources(this.addressingLayout, "addressingLayout");
            this.addressingLayout.Controls.Add(this.portControl, 1, 2);
            this.addressingLayout.Controls.Add(this.ipControl, 1, 1);
            this.addressingLayout.Controls.Add(this.destinyControl, 1, 0);
            this.addressingLayout.Controls.Add(this.portLabel, 0, 2);
            this.addressingLayout.Controls.Add(this.ipLabel, 0, 1);
            this.addressingLayout.Controls.Add(this.destinyLabel, 0, 0);
            this.addressingLayout.Name = "addressingLayout";
            // 
            // portControl
            // 
            resources.ApplyResources(this.portControl, "portControl");
            this.portControl.Name = "portControl";
            // 
            // ipControl
            // 
            resources.ApplyResources(this.ipControl, "ipControl");
            this.ipControl.IpByteArray = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
            this.ipControl.Name = "ipControl";
            this.ipControl.ToolTipText = "";
            // 
            // destinyControl
            // 
            resources.ApplyResources(this.destinyControl, "destinyControl");
            this.destinyControl.Name = "destinyControl";
            // 
            // portLabel
            // 
            resources.ApplyResources(this.portLabel, "portLabel");
            this.portLabel.Name = "portLabel";
            // 
            // ipLabel
            // 
            resources.ApplyResources(this.ipLabel, "ipLabel");
            this.ipLabel.Name = "ipLabel";
            // 
            // destinyLabel
            // 
            resources.ApplyResources(this.destinyLabel, "destinyLabel");
            this.destinyLabel.Name = "destinyLabel";
            // 
            // confirmationMessagesGb
            // 
            resources.ApplyResources(this.confirmationMessagesGb, "confirmationMessagesGb");
            this.confirmationMessagesGb.Controls.Add(this.confirmationMessagesLayout);
            this.confirmationMessagesGb.Name = "confirmationMessagesGb";
            this.confirmationMessagesGb.TabStop = false;
            // 
            // confirmationMessagesLayout
            // 
            resources.ApplyResources(this.confirmationMessagesLayout, "confirmationMessagesLayout");
            this.confirmationMessagesLayout.Controls.Add(this.timeoutConnectionControl, 1, 3);
            this.confirmationMessagesLayout.Controls.Add(this.keepAliveLabel, 0, 4);
            this.confirmationMessagesLayout.Controls.Add(this.modeLabel, 0, 0);
            this.confirmationMessagesLayout.Controls.Add(this.keepAliveControl, 1, 4);
            this.confirmationMessagesLayout.Controls.Add(this.retriesLabel, 0, 1);
            this.confirmationMessagesLayout.Controls.Add(this.timeoutConfirmationLabel, 0, 2);
            this.confirmationMessagesLayout.Controls.Add(this.retriesControl, 1, 1);
            this.confirmationMessagesLayout.Controls.Add(this.timeoutConfirmationControl, 1, 2);
            this.confirmationMessagesLayout.Controls.Add(this.modeControl, 1, 0);
            this.confirmationMessagesLayout.Controls.Add(this.timeoutConnectionLabel, 0, 3);
            this.confirmationMessagesLayout.Name = "confirmationMessagesLayout";
            // 
            // timeoutConnectionControl
            // 
            resources.ApplyResources(this.timeoutConnectionControl, "timeoutConnectionControl");
            this.timeoutConnectionControl.Name = "timeoutConnectionControl";
            // 
            // keepAliveLabel
            // 
            resources.ApplyResources(this.keepAliveLabel, "keepAliveLabel");
            this.keepAliveLabel.Name = "keepAliveLabel";
            // 
            // modeLabel
            // 
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.Name = "modeLabel";
            // 
            // keepAliveControl
            // 
            resources.ApplyResources(this.keepAliveControl, "keepAliveControl");
            this.keepAliveControl.Name = "keepAliveControl";
            // 
            // retriesLabel
            // 
            resources.ApplyResources(this.retriesLabel, "retriesLabel");
            this.retriesLabel.Name = "retriesLabel";
            // 
            // timeoutConfirmationLabel
            // 
            resources.ApplyResources(this.timeoutConfirmationLabel, "timeoutConfirmationLabel");
            this.timeoutConfirmationLabel.Name = "timeoutConfirmationLabel";
            // 
            // retriesControl
            // 
            resources.ApplyResources(this.retriesControl, "retriesControl");
            this.retriesControl.Name = "retriesControl";
            // 
            // timeoutConfirmationControl
            // 
            resources.ApplyResources(this.timeoutConfirmationControl, "timeoutConfirmationControl");
            this.timeoutConfirmationControl.Name = "timeoutConfirmationControl";
            // 
            // modeControl
            // 
            resources.ApplyResources(this.modeControl, "modeControl");
            this.modeControl.FormattingEnabled = true;
            this.modeControl.Name = "modeControl";
            // 
            // timeoutConnectionLabel
            // 
            resources.ApplyResources(this.timeoutConnectionLabel, "timeoutConnectionLabel");
            this.timeoutConnectionLabel.Name = "timeoutConnectionLabel";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "OutstationDataLinkLayerControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.addressingGb.ResumeLayout(false);
            this.addressingGb.PerformLayout();
            this.addressingLayout.ResumeLayout(false);
            this.addressingLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.destinyControl)).EndInit();
            this.confirmationMessagesGb.ResumeLayout(false);
            this.confirmationMessagesGb.PerformLayout();
            this.confirmationMessagesLayout.ResumeLayout(false);
            this.confirmationMessagesLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutConnectionControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keepAliveControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.retriesControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutConfirmationControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.TableLayoutPanel addressingLayout;
        private System.Windows.Forms.Label destinyLabel;
        private System.Windows.Forms.Label ipLabel;
        private System.Windows.Forms.Label portLabel;
        private System.Windows.Forms.GroupBox addressingGb;
        private System.Windows.Forms.Label keepAliveLabel;
        private UtilityUI.Controls.NumericUpDownExtended keepAliveControl;
        private UtilityUI.Controls.NumericUpDownExtended destinyControl;
        private UtilityUI.Controls.NumericUpDownExtended portControl;
        private iptb.IPTextBox ipControl;
        private System.Windows.Forms.GroupBox confirmationMessagesGb;
        private System.Windows.Forms.TableLayoutPanel confirmationMessagesLayout;
        private System.Windows.Forms.Label modeLabel;
        private System.Windows.Forms.Label retriesLabel;
        private System.Windows.Forms.Label timeoutConfirmationLabel;
        private UtilityUI.Controls.NumericUpDownExtended retriesControl;
        private UtilityUI.Controls.NumericUpDownExtended timeoutConfirmationControl;
        private System.Windows.Forms.ComboBox modeControl;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label timeoutConnectionLabel;
        private UtilityUI.Controls.NumericUpDownExtended timeoutConnectionControl;
    }
}
