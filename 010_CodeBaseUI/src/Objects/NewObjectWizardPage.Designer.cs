namespace CodeBaseUI.Objects
{
    partial class NewObjectWizardPage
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
            this.mainTabble = new System.Windows.Forms.TableLayoutPanel();
            this.objectNameLabel = new System.Windows.Forms.Label();
            this.objectNameText = new System.Windows.Forms.TextBox();
            this.mainTabble.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainTabble
            // 
            this.mainTabble.AutoSize = true;
            this.mainTabble.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainTabble.ColumnCount = 1;
            this.mainTabble.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTabble.Controls.Add(this.objectNameLabel, 0, 0);
            this.mainTabble.Controls.Add(this.objectNameText, 0, 1);
            this.mainTabble.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTabble.Location = new System.Drawing.Point(0, 0);
            this.mainTabble.Name = "mainTabble";
            this.mainTabble.RowCount = 3;
            this.mainTabble.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTabble.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTabble.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mainTabble.Size = new System.Drawing.Size(150, 150);
            this.mainTabble.TabIndex = 0;
            // 
            // objectNameLabel
            // 
            this.objectNameLabel.AutoSize = true;
            this.objectNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectNameLabel.Location = new System.Drawing.Point(3, 0);
            this.objectNameLabel.Name = "objectNameLabel";
            this.objectNameLabel.Size = new System.Drawing.Size(144, 13);
            this.objectNameLabel.TabIndex = 0;
            this.objectNameLabel.Text = "Name:";
            this.objectNameLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // objectNameText
            // 
            this.objectNameText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectNameText.Location = new System.Drawing.Point(3, 16);
            this.objectNameText.Name = "objectNameText";
            this.objectNameText.Size = new System.Drawing.Size(144, 20);
            this.objectNameText.TabIndex = 1;
            // 
            // NewObjectWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainTabble);
            this.Name = "NewObjectWizardPage";
            this.mainTabble.ResumeLayout(false);
            this.mainTabble.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainTabble;
        private System.Windows.Forms.Label objectNameLabel;
        private System.Windows.Forms.TextBox objectNameText;
    }
}
