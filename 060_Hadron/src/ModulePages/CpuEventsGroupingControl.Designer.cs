namespace Hadron.ModulePages
{
    public partial class CpuEventsGroupingControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private CodeBase.Grid.DeviceDataGrid deviceDataGrid;
        private System.Windows.Forms.TableLayoutPanel parameterLayout;
        private System.Windows.Forms.Label alarmExcessiveDelayLabel;
        private UtilityUI.Controls.SingleLineMappingVariableControl alarmExcessiveDelayTextBox;
        private System.Windows.Forms.ErrorProvider errorProvider;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.deviceDataGrid = new CodeBase.Grid.DeviceDataGrid();
            this.parameterLayout = new System.Windows.Forms.TableLayoutPanel();
            this.alarmExcessiveDelayLabel = new System.Windows.Forms.Label();
            this.alarmExcessiveDelayTextBox = new UtilityUI.Controls.SingleLineMappingVariableControl();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).BeginInit();
            this.parameterLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.AutoSize = true;
            this.mainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainLayout.ColumnCount = 1;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainLayout.Controls.Add(this.deviceDataGrid, 0, 1);
            this.mainLayout.Controls.Add(this.parameterLayout, 0, 0);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 2;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayout.Size = new System.Drawing.Size(309, 138);
            this.mainLayout.TabIndex = 0;
            // 
            // deviceDataGrid
            // 
            this.deviceDataGrid.AllowUserToResizeRows = false;
            this.deviceDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.deviceDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deviceDataGrid.Location = new System.Drawing.Point(3, 35);
            this.deviceDataGrid.Name = "deviceDataGrid";
            this.deviceDataGrid.Size = new System.Drawing.Size(303, 100);
            this.deviceDataGrid.TabIndex = 1;
            // 
            // parameterLayout
            // 
            this.parameterLayout.AutoSize = true;
            this.parameterLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.parameterLayout.ColumnCount = 2;
            this.parameterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.parameterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.parameterLayout.Controls.Add(this.alarmExcessiveDelayLabel, 0, 0);
            this.parameterLayout.Controls.Add(this.alarmExcessiveDelayTextBox, 1, 0);
            this.parameterLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterLayout.Location = new System.Drawing.Point(3, 3);
            this.parameterLayout.Name = "parameterLayout";
            this.parameterLayout.RowCount = 1;
            this.parameterLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parameterLayout.Size = new System.Drawing.Size(303, 26);
            this.parameterLayout.TabIndex = 0;
            // 
            // alarmExcessiveDelayLabel
            // 
            this.alarmExcessiveDelayLabel.AutoSize = true;
            this.alarmExcessiveDelayLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.alarmExcessiveDelayLabel.Location = new System.Drawing.Point(3, 0);
            this.alarmExcessiveDelayLabel.Name = "alarmExcessiveDelayLabel";
            this.alarmExcessiveDelayLabel.Size = new System.Drawing.Size(124, 26);
            this.alarmExcessiveDelayLabel.TabIndex = 0;
            this.alarmExcessiveDelayLabel.Text = "# Alarm Excessive Delay";
            this.alarmExcessiveDelayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // alarmExcessiveDelayTextBox
            // 
            this.alarmExcessiveDelayTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.alarmExcessiveDelayTextBox.Location = new System.Drawing.Point(133, 3);
            this.alarmExcessiveDelayTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 20, 3);
            this.alarmExcessiveDelayTextBox.Name = "alarmExcessiveDelayTextBox";
            this.alarmExcessiveDelayTextBox.Size = new System.Drawing.Size(150, 20);
            this.alarmExcessiveDelayTextBox.TabIndex = 1;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CpuEventsGroupingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(309, 138);
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.mainLayout);
            this.Name = "CpuEventsGroupingControl";
            this.Size = new System.Drawing.Size(309, 138);
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).EndInit();
            this.parameterLayout.ResumeLayout(false);
            this.parameterLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
