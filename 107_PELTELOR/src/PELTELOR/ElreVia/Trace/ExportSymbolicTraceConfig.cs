/*
 * A fixed dialog with a read-only text box and Export and Cancel buttons. Export closes it with
 * DialogResult.OK and Cancel with DialogResult.Cancel, so callers decide by the result of
 * ShowDialog; texts, sizes and positions come from the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Trace
{
	[AssociatedOnlineHelpTopic( "elrevia.chm::/_cds_cmd_trace_export_symbolic_configuration.htm" )]
	[AssociatedOnlineHelpTopic( "core.TraceEditor.Trace.chm::/export_symbolic_trace_config.htm" )]
	public class ExportSymbolicTraceConfig : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btExport;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.TextBox textBox1;

		public ExportSymbolicTraceConfig()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Export is the AcceptButton and Cancel the CancelButton, so Enter and Escape trigger
		/// them.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ExportSymbolicTraceConfig ) );
			this.m_btExport = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_btExport
			// 
			resources.ApplyResources( this.m_btExport, "m_btExport" );
			this.m_btExport.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btExport.Name = "m_btExport";
			this.m_btExport.UseVisualStyleBackColor = true;
			// 
			// m_btCancel
			// 
			resources.ApplyResources( this.m_btCancel, "m_btCancel" );
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btCancel.Name = "m_btCancel";
			this.m_btCancel.UseVisualStyleBackColor = true;
			// 
			// textBox1
			// 
			resources.ApplyResources( this.textBox1, "textBox1" );
			this.textBox1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			// 
			// ExportSymbolicTraceConfig
			// 
			this.AcceptButton = this.m_btExport;
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btCancel;
			this.Controls.Add( this.textBox1 );
			this.Controls.Add( this.m_btCancel );
			this.Controls.Add( this.m_btExport );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportSymbolicTraceConfig";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout( false );
			this.PerformLayout();

		}
	}
}
