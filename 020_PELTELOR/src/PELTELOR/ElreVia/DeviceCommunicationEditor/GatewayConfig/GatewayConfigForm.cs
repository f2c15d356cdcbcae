/*
 * Dialog that edits a gateway's configuration through one GatewayController, which it shares with
 * its router page and driver page. Callers must call Initialize before the form loads, because
 * Load passes the stored gateway node to the controller when the controller is not yet
 * initialized. If that fails, the form shows an error and closes. OK checks the configuration for
 * errors and, if any are found, asks whether to save anyway. Closing always stores the window size
 * in OptionsHelper.
 */
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_connect_to_local_gateway.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/connect_to_local_gateway.htm")]
	public class GatewayConfigForm : Form
	{
		private Button _okButton;
		private Button _cancelButton;
		private ErrorProvider _errorProvider;
		private IContainer components;
		/// <summary>
		/// A controller is created per form, and both pages receive this same instance, so edits on
		/// either tab reach one shared state.
		/// </summary>
		private GatewayController gatewayController=new GatewayController();
		private NetworkModel _networkModel;
		private GatewayNetworkNode _gatewayNetworkNode;
		private TabControl _tabControl;
		private TabPage _routerTabPage;
		private RouterPage _routerPage;
		private TabPage _driverTabPage;
		private BlockDriverPage _driverPage;

		public GatewayConfigForm()
		{
			InitializeComponent();
			// The pages get the controller before Load initializes it, so they must not expect its
			// data at this point.
			_driverPage.Initialize(gatewayController);
			_routerPage.Initialize(gatewayController);
		}

		public void Initialize(NetworkModel networkModel, GatewayNetworkNode gatewayNetworkNode)
		{
			_networkModel = networkModel;
			_gatewayNetworkNode = gatewayNetworkNode;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

		}

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        
            // Runs for every close, including Cancel and a failed load, so the size is stored in
            // each case.
            OptionsHelper.GatewaySize = this.Size;
            base.OnClosing(e);
        }
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatewayConfigForm));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._driverTabPage = new System.Windows.Forms.TabPage();
            this._driverPage = new PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.BlockDriverPage();
            this._routerTabPage = new System.Windows.Forms.TabPage();
            this._routerPage = new PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.RouterPage();
            this._tabControl = new System.Windows.Forms.TabControl();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._driverTabPage.SuspendLayout();
            this._routerTabPage.SuspendLayout();
            this._tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // _driverTabPage
            // 
            this._driverTabPage.Controls.Add(this._driverPage);
            resources.ApplyResources(this._driverTabPage, "_driverTabPage");
            this._driverTabPage.Name = "_driverTabPage";
            this._driverTabPage.UseVisualStyleBackColor = true;
            // 
            // _driverPage
            // 
            resources.ApplyResources(this._driverPage, "_driverPage");
            this._driverPage.Name = "_driverPage";
            // 
            // _routerTabPage
            // 
            this._routerTabPage.Controls.Add(this._routerPage);
            resources.ApplyResources(this._routerTabPage, "_routerTabPage");
            this._routerTabPage.Name = "_routerTabPage";
            this._routerTabPage.UseVisualStyleBackColor = true;
            // 
            // _routerPage
            // 
            resources.ApplyResources(this._routerPage, "_routerPage");
            this._routerPage.Name = "_routerPage";
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._routerTabPage);
            this._tabControl.Controls.Add(this._driverTabPage);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Selecting);
            // 
            // GatewayConfigForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GatewayConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.GatewayConfigForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._driverTabPage.ResumeLayout(false);
            this._routerTabPage.ResumeLayout(false);
            this._routerTabPage.PerformLayout();
            this._tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        private void _okButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Starts as Yes, so a configuration without errors is saved with no prompt.
				PromptResult promptResult=PromptResult.Yes;
                string message = "";

                // True means errors were found; the user then chooses Yes to save anyway or No to
                // keep editing.
                if (gatewayController.CheckErrors(out message))
                    promptResult=APEnvironment.MessageService.Prompt(
						Res.ErrorGatewayConfig, PromptChoice.YesNo,PromptResult.Yes,
						"Prompt_ErrorgatewayConfig");

				if( promptResult==PromptResult.Yes )
				{
					// Save runs before DialogResult is set, so a save that throws leaves the
					// dialog open and shows the communication error below.
					gatewayController.Save();
					DialogResult=DialogResult.OK;
				}
			}
			catch(Exception)
			{
				APEnvironment.MessageService.Error(Strings.CommunicationError,"Error_CommunicationError");
			}
		}
		
		private void _cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
		{
		}

		private void GatewayConfigForm_Load(object sender, EventArgs e)
		{
			// The IsInitialized guard keeps a second Load from initializing the controller again.
			if (!gatewayController.IsInitialized)
			{
				Cursor=Cursors.WaitCursor;

				try
				{
					gatewayController.Initialize(_gatewayNetworkNode);
				}
				catch
				{
					APEnvironment.MessageService.Error(Strings.CommunicationError,"CommunicationError");
					Close();
				}
				finally
				{
					// The cursor is reset whether initialization succeeded or failed.
					Cursor=Cursors.Default;
				}
			}
		}
	}
}
