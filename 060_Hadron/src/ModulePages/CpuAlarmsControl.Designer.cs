namespace Hadron.ModulePages
{
    partial class CpuAlarmsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.deviceDataGrid = new CodeBase.Grid.DeviceDataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // deviceDataGrid
            // 
            this.deviceDataGrid.AllowUserToResizeRows = false;
            this.deviceDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.deviceDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deviceDataGrid.Location = new System.Drawing.Point(0, 0);
            this.deviceDataGrid.Name = "deviceDataGrid";
            this.deviceDataGrid.Size = new System.Drawing.Size(150, 150);
            this.deviceDataGrid.TabIndex = 0;
            // 
            // CpuAlarmsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.deviceDataGrid);
            this.Name = "CpuAlarmsControl";
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private CodeBase.Grid.DeviceDataGrid deviceDataGrid;
    }
}
