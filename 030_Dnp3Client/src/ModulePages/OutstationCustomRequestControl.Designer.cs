using System.Diagnostics.CodeAnalysis;
using CodeBase.Grid;

namespace Dnp3.Client.ModulePages
{
    partial class OutstationCustomRequestControl
    {
        #region fields

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private DeviceDataGrid customRequestGrid;
        private System.Windows.Forms.Button btnGenDiagnosticVar;
        private System.Windows.Forms.TableLayoutPanel footerLayout;
        private System.Windows.Forms.Label lblDiagVarType;
        private System.Windows.Forms.TextBox txtDiagVarType;
        #endregion

        #region public methods

        /// <summary>
        /// Releases the unmanaged resources used by the control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutstationCustomRequestControl));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.footerLayout = new System.Windows.Forms.TableLayoutPanel();
            this.lblDiagVarType = new System.Windows.Forms.Label();
            this.btnGenDiagnosticVar = new System.Windows.Forms.Button();
            this.txtDiagVarType = new System.Windows.Forms.TextBox();
            this.customRequestGrid = new CodeBase.Grid.DeviceDataGrid();
            this.mainLayout.SuspendLayout();
            this.footerLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.customRequestGrid)).BeginInit();
            this.SuspendLayout();
            //
            // mainLayout
            //
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.footerLayout, 0, 1);
            this.mainLayout.Controls.Add(this.customRequestGrid, 0, 0);
            this.mainLayout.Name = "mainLayout";
            //
            // footerLayout
            //
            resources.ApplyResources(this.footerLayout, "footerLayout");
            this.footerLayout.Controls.Add(this.lblDiagVarType, 0, 0);
            this.footerLayout.Controls.Add(this.btnGenDiagnosticVar, 2, 0);
            this.footerLayout.Controls.Add(this.txtDiagVarType, 1, 0);
            this.footerLayout.Name = "footerLayout";
            //
            // lblDiagVarType
            //
            resources.ApplyResources(this.lblDiagVarType, "lblDiagVarType");
            this.lblDiagVarType.Name = "lblDiagVarType";
            //
            // btnGenDiagnosticVar
            //
            resources.ApplyResources(this.btnGenDiagnosticVar, "btnGenDiagnosticVar");
            this.btnGenDiagnosticVar.Name = "btnGenDiagnosticVar";
            this.btnGenDiagnosticVar.UseVisualStyleBackColor = true;
            this.btnGenDiagnosticVar.Click += new System.EventHandler(this.OnGenerateDiagnosticVariablesClick);
            //
            // txtDiagVarType
            //
            resources.ApplyResources(this.txtDiagVarType, "txtDiagVarType");
            this.txtDiagVarType.Name = "txtDiagVarType";
            this.txtDiagVarType.ReadOnly = true;
            //
            // customRequestGrid
            //
            this.customRequestGrid.AllowUserToResizeRows = false;
            this.customRequestGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mainLayout.SetColumnSpan(this.customRequestGrid, 2);
            resources.ApplyResources(this.customRequestGrid, "customRequestGrid");
            this.customRequestGrid.Name = "customRequestGrid";
            //
            // OutstationCustomRequestControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "OutstationCustomRequestControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.footerLayout.ResumeLayout(false);
            this.footerLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.customRequestGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
