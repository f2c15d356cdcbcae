/*
 * Lets the user enter a module declaration name, an implementing function block and a toplevel
 * flag. The name is checked on every edit, where a failing check shows an error icon beside the
 * box, and again when the host calls Validate. The host reads the entered values through the three
 * public properties.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Internal class, not for public usage.
	/// </summary>
	public class MDeclWizard : System.Windows.Forms.UserControl, PELTELOR.ElreVia.Core.Views.IValidateableControl
	{
		private System.ComponentModel.IContainer components;
		private TextBox m_tbName;
		private Label m_lbName;
		private Label m_lbImplementedBy;
		private TextBox m_tbImplBy;
		private CheckBox m_cbToplevel;
		private ErrorProvider m_errorProv;

		public MDeclWizard()
		{
			InitializeComponent();
		}

		public TextBox NameControl
		{
			get { return m_tbName; }
		}

		public TextBox ImplByControl
		{
			get { return m_tbImplBy; }
		}

		public bool Toplevel
		{
			get { return m_cbToplevel.Checked; }
		}

		private void m_tbName_TextChanged(object sender, EventArgs e)
		{
			if (!MDeclObject.CheckMDeclName(m_tbName.Text)) {
				m_errorProv.SetError(m_tbName, Strings.ObjMDecl_NoValidName);
				return;
			}
			// An empty message makes the ErrorProvider remove the icon once the name passes again.
			m_errorProv.SetError(m_tbName, "");
		}

		#region IValidateableControl Members

		/// <summary>
		/// Only the name is checked, so the implemented-by text and the checkbox always pass; the
		/// ref arguments are left untouched on success.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			if (!MDeclObject.CheckMDeclName(m_tbName.Text)) {
				stMessage = Strings.ObjMDecl_NoValidName;
				failedControl = m_tbName;
				return false;
			}
			return true;
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The ErrorProvider was created inside components, so disposing that container also
			// releases it.
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_tbName = new TextBox();
			this.m_lbName = new Label();
			this.m_lbImplementedBy = new Label();
			this.m_tbImplBy = new TextBox();
			this.m_cbToplevel = new CheckBox();
			this.m_errorProv = new ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProv)).BeginInit();
			this.SuspendLayout();
			// 
			// m_errorProv
			// 
			this.m_errorProv.SetIconPadding(this.m_tbName, -10);
			// 
			// m_tbName
			// 
			this.m_tbName.Location = new System.Drawing.Point(3, 19);
			this.m_tbName.Name = "m_tbName";
			this.m_tbName.Size = new System.Drawing.Size(311, 20);
			this.m_tbName.TabIndex = 2;
			this.m_tbName.TextChanged += new System.EventHandler(this.m_tbName_TextChanged);
			// 
			// m_lbName
			// 
			this.m_lbName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_lbName.Location = new System.Drawing.Point(3, 0);
			this.m_lbName.Name = "m_lbName";
			this.m_lbName.Size = new System.Drawing.Size(40, 16);
			this.m_lbName.TabIndex = 1;
			this.m_lbName.Text = "Name: ";
			// 
			// m_lbImplementedBy
			// 
			this.m_lbImplementedBy.AutoSize = true;
			this.m_lbImplementedBy.Location = new System.Drawing.Point(3, 42);
			this.m_lbImplementedBy.Name = "m_lbImplementedBy";
			this.m_lbImplementedBy.Size = new System.Drawing.Size(154, 13);
			this.m_lbImplementedBy.TabIndex = 3;
			this.m_lbImplementedBy.Text = "Implemented by function block:";
			// 
			// m_tbImplBy
			// 
			this.m_tbImplBy.Location = new System.Drawing.Point(3, 58);
			this.m_tbImplBy.Name = "m_tbImplBy";
			this.m_tbImplBy.Size = new System.Drawing.Size(311, 20);
			this.m_tbImplBy.TabIndex = 4;
			// 
			// m_cbToplevel
			// 
			this.m_cbToplevel.AutoSize = true;
			this.m_cbToplevel.Location = new System.Drawing.Point(6, 84);
			this.m_cbToplevel.Name = "m_cbToplevel";
			this.m_cbToplevel.Size = new System.Drawing.Size(104, 17);
			this.m_cbToplevel.TabIndex = 5;
			this.m_cbToplevel.Text = "Toplevel module";
			this.m_cbToplevel.UseVisualStyleBackColor = true;
			// 
			// MDeclWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_cbToplevel);
			this.Controls.Add(this.m_tbImplBy);
			this.Controls.Add(this.m_lbImplementedBy);
			this.Controls.Add(this.m_tbName);
			this.Controls.Add(this.m_lbName);
			this.Name = "MDeclWizard";
			this.Size = new System.Drawing.Size(320, 120);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProv)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
