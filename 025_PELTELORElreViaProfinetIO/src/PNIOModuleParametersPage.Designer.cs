namespace PELTELOR.ElreVia.ProfinetIO
{
    partial class PNIOModuleParametersPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PNIOModuleParametersPage));
            this._tbSlotNumber = new System.Windows.Forms.TextBox();
            this._tbIdentNumber = new System.Windows.Forms.TextBox();
            this._slotNrLabel = new System.Windows.Forms.Label();
            this._identNrLabel = new System.Windows.Forms.Label();
            this._moduleInfoLabel = new System.Windows.Forms.Label();
            this._userParametersLabel = new System.Windows.Forms.Label();
            this._userParameterControl = new PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl();
            this.SuspendLayout();
            // 
            // _tbSlotNumber
            // 
            resources.ApplyResources(this._tbSlotNumber, "_tbSlotNumber");
            this._tbSlotNumber.Name = "_tbSlotNumber";
            this._tbSlotNumber.ReadOnly = true;
            // 
            // _tbIdentNumber
            // 
            resources.ApplyResources(this._tbIdentNumber, "_tbIdentNumber");
            this._tbIdentNumber.Name = "_tbIdentNumber";
            this._tbIdentNumber.ReadOnly = true;
            // 
            // _slotNrLabel
            // 
            resources.ApplyResources(this._slotNrLabel, "_slotNrLabel");
            this._slotNrLabel.Name = "_slotNrLabel";
            // 
            // _identNrLabel
            // 
            resources.ApplyResources(this._identNrLabel, "_identNrLabel");
            this._identNrLabel.Name = "_identNrLabel";
            // 
            // _moduleInfoLabel
            // 
            resources.ApplyResources(this._moduleInfoLabel, "_moduleInfoLabel");
            this._moduleInfoLabel.Name = "_moduleInfoLabel";
            // 
            // _userParametersLabel
            // 
            resources.ApplyResources(this._userParametersLabel, "_userParametersLabel");
            this._userParametersLabel.Name = "_userParametersLabel";
            // 
            // _userParameterControl
            // 
            resources.ApplyResources(this._userParameterControl, "_userParameterControl");
            this._userParameterControl.Name = "_userParameterControl";
            // 
            // PNIOModuleParametersPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._userParametersLabel);
            this.Controls.Add(this._tbSlotNumber);
            this.Controls.Add(this._moduleInfoLabel);
            this.Controls.Add(this._slotNrLabel);
            this.Controls.Add(this._tbIdentNumber);
            this.Controls.Add(this._userParameterControl);
            this.Controls.Add(this._identNrLabel);
            this.Name = "PNIOModuleParametersPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _identNrLabel;
        private System.Windows.Forms.Label _slotNrLabel;
        private PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl _userParameterControl;
        private System.Windows.Forms.TextBox _tbIdentNumber;
        private System.Windows.Forms.TextBox _tbSlotNumber;
        private System.Windows.Forms.Label _moduleInfoLabel;
        private System.Windows.Forms.Label _userParametersLabel;
    }
}
