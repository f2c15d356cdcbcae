namespace PELTELOR.ElreVia.VisualElem.Input
{
    partial class FileTransferInputActionControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileTransferInputActionControl));
            this._gbTransferSettings = new System.Windows.Forms.GroupBox();
            this._btnPlcObjNameInputAssistant = new System.Windows.Forms.Button();
            this._tbPlcObjName = new System.Windows.Forms.TextBox();
            this._lbPlcObjectName = new System.Windows.Forms.Label();
            this._cbTransferType = new System.Windows.Forms.ComboBox();
            this._lbTransferType = new System.Windows.Forms.Label();
            this._cbDirection = new System.Windows.Forms.ComboBox();
            this._lbDirection = new System.Windows.Forms.Label();
            this._gbStatusVariables = new System.Windows.Forms.GroupBox();
            this._btnErrorCodeVarsInputAssistant = new System.Windows.Forms.Button();
            this._tbErrorCodeVar = new System.Windows.Forms.TextBox();
            this._lbErrorCodeVar = new System.Windows.Forms.Label();
            this._btnTransferSuccessfulVarsInputAssistant = new System.Windows.Forms.Button();
            this._tbTransferSuccessfulVar = new System.Windows.Forms.TextBox();
            this._lbTransferSuccessfulVar = new System.Windows.Forms.Label();
            this._btnTransferActiveVarsInputAssistant = new System.Windows.Forms.Button();
            this._tbTransferActiveVar = new System.Windows.Forms.TextBox();
            this._lbTransferActiveVar = new System.Windows.Forms.Label();
            this._gbTransferSettings.SuspendLayout();
            this._gbStatusVariables.SuspendLayout();
            this.SuspendLayout();
            //
            // _gbTransferSettings
            //
            resources.ApplyResources(this._gbTransferSettings, "_gbTransferSettings");
            this._gbTransferSettings.Controls.Add(this._btnPlcObjNameInputAssistant);
            this._gbTransferSettings.Controls.Add(this._tbPlcObjName);
            this._gbTransferSettings.Controls.Add(this._lbPlcObjectName);
            this._gbTransferSettings.Controls.Add(this._cbTransferType);
            this._gbTransferSettings.Controls.Add(this._lbTransferType);
            this._gbTransferSettings.Controls.Add(this._cbDirection);
            this._gbTransferSettings.Controls.Add(this._lbDirection);
            this._gbTransferSettings.Name = "_gbTransferSettings";
            this._gbTransferSettings.TabStop = false;
            //
            // _btnPlcObjNameInputAssistant
            //
            resources.ApplyResources(this._btnPlcObjNameInputAssistant, "_btnPlcObjNameInputAssistant");
            this._btnPlcObjNameInputAssistant.Name = "_btnPlcObjNameInputAssistant";
            this._btnPlcObjNameInputAssistant.UseVisualStyleBackColor = true;
            //
            // _tbPlcObjName
            //
            resources.ApplyResources(this._tbPlcObjName, "_tbPlcObjName");
            this._tbPlcObjName.Name = "_tbPlcObjName";
            //
            // _lbPlcObjectName
            //
            resources.ApplyResources(this._lbPlcObjectName, "_lbPlcObjectName");
            this._lbPlcObjectName.Name = "_lbPlcObjectName";
            //
            // _cbTransferType
            //
            resources.ApplyResources(this._cbTransferType, "_cbTransferType");
            this._cbTransferType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbTransferType.FormattingEnabled = true;
            this._cbTransferType.Name = "_cbTransferType";
            this._cbTransferType.SelectedIndexChanged += new System.EventHandler(this._cbTransferType_SelectedIndexChanged);
            //
            // _lbTransferType
            //
            resources.ApplyResources(this._lbTransferType, "_lbTransferType");
            this._lbTransferType.Name = "_lbTransferType";
            //
            // _cbDirection
            //
            resources.ApplyResources(this._cbDirection, "_cbDirection");
            this._cbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDirection.Name = "_cbDirection";
            //
            // _lbDirection
            //
            resources.ApplyResources(this._lbDirection, "_lbDirection");
            this._lbDirection.Name = "_lbDirection";
            //
            // _gbStatusVariables
            //
            resources.ApplyResources(this._gbStatusVariables, "_gbStatusVariables");
            this._gbStatusVariables.Controls.Add(this._btnErrorCodeVarsInputAssistant);
            this._gbStatusVariables.Controls.Add(this._tbErrorCodeVar);
            this._gbStatusVariables.Controls.Add(this._lbErrorCodeVar);
            this._gbStatusVariables.Controls.Add(this._btnTransferSuccessfulVarsInputAssistant);
            this._gbStatusVariables.Controls.Add(this._tbTransferSuccessfulVar);
            this._gbStatusVariables.Controls.Add(this._lbTransferSuccessfulVar);
            this._gbStatusVariables.Controls.Add(this._btnTransferActiveVarsInputAssistant);
            this._gbStatusVariables.Controls.Add(this._tbTransferActiveVar);
            this._gbStatusVariables.Controls.Add(this._lbTransferActiveVar);
            this._gbStatusVariables.Name = "_gbStatusVariables";
            this._gbStatusVariables.TabStop = false;
            //
            // _btnErrorCodeVarsInputAssistant
            //
            resources.ApplyResources(this._btnErrorCodeVarsInputAssistant, "_btnErrorCodeVarsInputAssistant");
            this._btnErrorCodeVarsInputAssistant.Name = "_btnErrorCodeVarsInputAssistant";
            this._btnErrorCodeVarsInputAssistant.UseVisualStyleBackColor = true;
            //
            // _tbErrorCodeVar
            //
            resources.ApplyResources(this._tbErrorCodeVar, "_tbErrorCodeVar");
            this._tbErrorCodeVar.Name = "_tbErrorCodeVar";
            //
            // _lbErrorCodeVar
            //
            resources.ApplyResources(this._lbErrorCodeVar, "_lbErrorCodeVar");
            this._lbErrorCodeVar.Name = "_lbErrorCodeVar";
            //
            // _btnTransferSuccessfulVarsInputAssistant
            //
            resources.ApplyResources(this._btnTransferSuccessfulVarsInputAssistant, "_btnTransferSuccessfulVarsInputAssistant");
            this._btnTransferSuccessfulVarsInputAssistant.Name = "_btnTransferSuccessfulVarsInputAssistant";
            this._btnTransferSuccessfulVarsInputAssistant.UseVisualStyleBackColor = true;
            //
            // _tbTransferSuccessfulVar
            //
            resources.ApplyResources(this._tbTransferSuccessfulVar, "_tbTransferSuccessfulVar");
            this._tbTransferSuccessfulVar.Name = "_tbTransferSuccessfulVar";
            //
            // _lbTransferSuccessfulVar
            //
            resources.ApplyResources(this._lbTransferSuccessfulVar, "_lbTransferSuccessfulVar");
            this._lbTransferSuccessfulVar.Name = "_lbTransferSuccessfulVar";
            //
            // _btnTransferActiveVarsInputAssistant
            //
            resources.ApplyResources(this._btnTransferActiveVarsInputAssistant, "_btnTransferActiveVarsInputAssistant");
            this._btnTransferActiveVarsInputAssistant.Name = "_btnTransferActiveVarsInputAssistant";
            this._btnTransferActiveVarsInputAssistant.UseVisualStyleBackColor = true;
            //
            // _tbTransferActiveVar
            //
            resources.ApplyResources(this._tbTransferActiveVar, "_tbTransferActiveVar");
            this._tbTransferActiveVar.Name = "_tbTransferActiveVar";
            //
            // _lbTransferActiveVar
            //
            resources.ApplyResources(this._lbTransferActiveVar, "_lbTransferActiveVar");
            this._lbTransferActiveVar.Name = "_lbTransferActiveVar";
            //
            // FileTransferInputActionControl
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._gbStatusVariables);
            this.Controls.Add(this._gbTransferSettings);
            resources.ApplyResources(this, "$this");
            this.Name = "FileTransferInputActionControl";
            this._gbTransferSettings.ResumeLayout(false);
            this._gbTransferSettings.PerformLayout();
            this._gbStatusVariables.ResumeLayout(false);
            this._gbStatusVariables.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox _gbTransferSettings;
        private System.Windows.Forms.Button _btnPlcObjNameInputAssistant;
        private System.Windows.Forms.TextBox _tbPlcObjName;
        private System.Windows.Forms.Label _lbPlcObjectName;
        private System.Windows.Forms.ComboBox _cbTransferType;
        private System.Windows.Forms.Label _lbTransferType;
        private System.Windows.Forms.ComboBox _cbDirection;
        private System.Windows.Forms.Label _lbDirection;
        private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEdPlcObjName;
        private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEdTransferActiveVar;
        private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEdTransferSuccessfulVar;
        private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEdErrorCodeVar;
        private int _hProject;
        private System.Guid _gdObject;
        private ControlScalingUtils _scalingInfo;
        private System.Windows.Forms.GroupBox _gbStatusVariables;
        private System.Windows.Forms.Button _btnErrorCodeVarsInputAssistant;
        private System.Windows.Forms.TextBox _tbErrorCodeVar;
        private System.Windows.Forms.Label _lbErrorCodeVar;
        private System.Windows.Forms.Button _btnTransferSuccessfulVarsInputAssistant;
        private System.Windows.Forms.TextBox _tbTransferSuccessfulVar;
        private System.Windows.Forms.Label _lbTransferSuccessfulVar;
        private System.Windows.Forms.Button _btnTransferActiveVarsInputAssistant;
        private System.Windows.Forms.TextBox _tbTransferActiveVar;
        private System.Windows.Forms.Label _lbTransferActiveVar;

        private int _iFocus = 0;   // der Focus des einagebeanen Feldes 0=PlcObj, 1 TransferActiveVar , 2 = TransferSuccessfulVar, 3=ErrorCodeVar
    }
}
