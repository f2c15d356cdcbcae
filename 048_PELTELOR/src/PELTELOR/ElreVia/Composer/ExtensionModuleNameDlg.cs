/*
 * Asks for an extension module name, starting from a given default. Each text change passes the
 * text to the caller's check function; its result becomes the error icon text, and OK is enabled
 * only while that result is an empty string. ExtModuleName returns the box's current text.
 */
namespace PELTELOR.ElreVia.Composer
{
	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Utilities;

	[AssociatedOnlineHelpTopicAttribute("core.ApplicationComposer.Composer.chm::/ac_create_extension_module.htm")]
	public class ExtensionModuleNameDlg : Form
	{
		Fun1<string, string> m_checkName;

		private System.ComponentModel.IContainer components;
		private Label m_lbName;
		private TextBox m_tbName;
		private Button m_btOK;
		private Button m_btCancel;
		private ErrorProvider m_errorProvider;
		
		public ExtensionModuleNameDlg(string stDefaultName, Fun1<string, string> checkName)
		{
			if (stDefaultName == null || checkName == null)
				throw new ArgumentNullException("ExtensionModuleName");
			InitializeComponent();
			// Assigned before the text is set, because setting the text can raise TextChanged,
			// which calls m_checkName.
			m_checkName = checkName;
			m_tbName.Text = stDefaultName;
		}

		void m_tbName_TextChanged(object sender, EventArgs e)
		{
			string stError = m_checkName(m_tbName.Text);
			m_errorProvider.SetError(m_tbName, stError);
			m_btOK.Enabled = (stError == "");
		}
		
		public string ExtModuleName { get { return m_tbName.Text; } }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtensionModuleNameDlg));
			m_lbName = new Label();
			m_tbName = new TextBox();
			m_btOK = new Button();
			m_btCancel = new Button();
			m_errorProvider = new ErrorProvider(components);
			((System.ComponentModel.ISupportInitialize)m_errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// m_lbName
			// 
			resources.ApplyResources(m_lbName, "m_lbName");
			m_lbName.Name = "m_lbName";
			// 
			// m_tbName
			// 
			resources.ApplyResources(m_tbName, "m_tbName");
			m_errorProvider.SetIconAlignment(m_tbName, (ErrorIconAlignment)resources.GetObject("m_tbName.IconAlignment"));
			m_tbName.Name = "m_tbName";
			m_tbName.TextChanged += new EventHandler(m_tbName_TextChanged);
			// 
			// m_btOK
			// 
			resources.ApplyResources(m_btOK, "m_btOK");
			m_btOK.DialogResult = DialogResult.OK;
			m_btOK.Name = "m_btOK";
			m_btOK.UseVisualStyleBackColor = true;
			// 
			// m_btCancel
			// 
			resources.ApplyResources(m_btCancel, "m_btCancel");
			m_btCancel.DialogResult = DialogResult.Cancel;
			m_btCancel.Name = "m_btCancel";
			m_btCancel.UseVisualStyleBackColor = true;
			// 
			// m_errorProvider
			// 
			m_errorProvider.ContainerControl = this;
			// 
			// ExtensionModuleNameDlg
			// 
			this.AcceptButton = m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = m_btCancel;
			this.Controls.Add(m_btCancel);
			this.Controls.Add(m_btOK);
			this.Controls.Add(m_tbName);
			this.Controls.Add(m_lbName);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExtensionModuleNameDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)m_errorProvider).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
