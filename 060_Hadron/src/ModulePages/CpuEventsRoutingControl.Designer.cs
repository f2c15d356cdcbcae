using System.ComponentModel;
using System.Windows.Forms;

namespace Hadron.ModulePages
{
    partial class CpuEventsRoutingControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private TableLayoutPanel MainLayout;
        private CodeBase.Grid.DeviceDataGrid DeviceDataGrid;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CpuEventsRoutingControl));
            this.MainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.DeviceDataGrid = new CodeBase.Grid.DeviceDataGrid();
            this.MainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DeviceDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // MainLayout
            // 
            resources.ApplyResources(this.MainLayout, "MainLayout");
            this.MainLayout.Controls.Add(this.DeviceDataGrid, 0, 0);
            this.MainLayout.Name = "MainLayout";
            // 
            // DeviceDataGrid
            // 
            this.DeviceDataGrid.AllowUserToResizeRows = false;
            this.DeviceDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.DeviceDataGrid, "DeviceDataGrid");
            this.DeviceDataGrid.Name = "DeviceDataGrid";
            // 
            // CpuEventsRoutingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainLayout);
            this.Name = "CpuEventsRoutingControl";
            this.MainLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DeviceDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
