/*
 * Read-only panel showing one module's qualified name, description, source, version, provider,
 * category and large icon. FillInfo reads these from the module and from the project that declares
 * it, through LibH and GenH, and writes them into text boxes the designer code marks read-only.
 * ClearInfo empties everything again. The child controls are the only state, so the two methods
 * can be called in any order and as often as needed.
 */
namespace PELTELOR.ElreVia.Composer.Dialogs
{
	using System;
	using System.Windows.Forms;

	using System.Drawing;
	using System.ComponentModel;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Object;
	using PELTELOR.ElreVia.Core.Platform;

	public class ModuleInfoCtrl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox m_tbCategory;
		private System.Windows.Forms.TextBox m_tbProvider;
		private System.Windows.Forms.TextBox m_tbVersion;
		private System.Windows.Forms.TextBox m_tbDesc;
		private System.Windows.Forms.TextBox m_tbMName;
		private System.Windows.Forms.Label m_lbProvider;
		private System.Windows.Forms.Label m_lbDesc;
		private System.Windows.Forms.Label m_lbCategory;
		private System.Windows.Forms.Label m_lbVersion;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label m_lbIcon;
		private System.Windows.Forms.Label m_lbSource;
		private System.Windows.Forms.TextBox m_tbSource;
		/// <summary>
		/// Shows the large icon; it sits inside m_panel, which supplies the single-line border
		/// around it.
		/// </summary>
		private System.Windows.Forms.PictureBox m_pb;
		private System.Windows.Forms.Panel m_panel;

		public ModuleInfoCtrl()
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Chained assignment gives all six text boxes the same empty string, and the picture box
		/// is left with no image.
		/// </summary>
		public void ClearInfo()
		{
			m_tbMName.Text =
			m_tbDesc.Text =
			m_tbSource.Text =
			m_tbVersion.Text =
			m_tbProvider.Text =
			m_tbCategory.Text = "";
			m_pb.Image	= null;
		}

		public void FillInfo(IModule md)
		{
			int			prjHandle;
			int			idxHandle;
			IProject	prj;
			string		source;
			Version		version;
			string		provider;

			// The name is qualified relative to the primary project. Source, version and provider
			// come from the project whose handle is stored in the module's declaration position.
			prjHandle 	= Common.PrimaryProject().Handle;
			idxHandle	= md.Declaration.DeclSyn.Pos.ProjectHandle;
			prj = LibH.GetProjectFromHandle(idxHandle);
			// Source reads "Project" when the declaring project is the primary one and its Id for
			// any other project. It stays blank when the handle resolves to no project; version
			// and provider fall back to null and "" in that case too.
			source = prj == null ? "" : prj.Primary ? "Project" : prj.Id;
			version= prj == null ? null : LibH.GetLibVersion(prj);
			provider = prj == null ? "" : LibH.GetLibCompany(prj);
			m_tbMName.Text	= GenH.GetQualifiedModulePath(prjHandle, md);
			m_tbDesc.Text	= md.MetaData.Description;
			m_tbSource.Text	= source;
			m_tbVersion.Text= version == null ? "" : version.ToString();
			m_tbProvider.Text= provider;
			m_tbCategory.Text= md.MetaData.Category;
			m_pb.Image		= md.MetaData.LargeIcon.ToBitmap();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ElreVia.Composer.Dialogs.ModuleInfoCtrl));
            this.m_tbCategory = new System.Windows.Forms.TextBox();
            this.m_tbProvider = new System.Windows.Forms.TextBox();
            this.m_tbVersion = new System.Windows.Forms.TextBox();
            this.m_tbDesc = new System.Windows.Forms.TextBox();
            this.m_tbMName = new System.Windows.Forms.TextBox();
            this.m_lbProvider = new System.Windows.Forms.Label();
            this.m_lbDesc = new System.Windows.Forms.Label();
            this.m_lbCategory = new System.Windows.Forms.Label();
            this.m_lbVersion = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_lbIcon = new System.Windows.Forms.Label();
            this.m_lbSource = new System.Windows.Forms.Label();
            this.m_tbSource = new System.Windows.Forms.TextBox();
            this.m_pb = new System.Windows.Forms.PictureBox();
            this.m_panel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_pb)).BeginInit();
            this.m_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tbCategory
            // 
            resources.ApplyResources(this.m_tbCategory, "m_tbCategory");
            this.m_tbCategory.Name = "m_tbCategory";
            this.m_tbCategory.ReadOnly = true;
            // 
            // m_tbProvider
            // 
            resources.ApplyResources(this.m_tbProvider, "m_tbProvider");
            this.m_tbProvider.Name = "m_tbProvider";
            this.m_tbProvider.ReadOnly = true;
            // 
            // m_tbVersion
            // 
            resources.ApplyResources(this.m_tbVersion, "m_tbVersion");
            this.m_tbVersion.Name = "m_tbVersion";
            this.m_tbVersion.ReadOnly = true;
            // 
            // m_tbDesc
            // 
            resources.ApplyResources(this.m_tbDesc, "m_tbDesc");
            this.m_tbDesc.Name = "m_tbDesc";
            this.m_tbDesc.ReadOnly = true;
            // 
            // m_tbMName
            // 
            resources.ApplyResources(this.m_tbMName, "m_tbMName");
            this.m_tbMName.Name = "m_tbMName";
            this.m_tbMName.ReadOnly = true;
            // 
            // m_lbProvider
            // 
            resources.ApplyResources(this.m_lbProvider, "m_lbProvider");
            this.m_lbProvider.Name = "m_lbProvider";
            // 
            // m_lbDesc
            // 
            resources.ApplyResources(this.m_lbDesc, "m_lbDesc");
            this.m_lbDesc.Name = "m_lbDesc";
            // 
            // m_lbCategory
            // 
            resources.ApplyResources(this.m_lbCategory, "m_lbCategory");
            this.m_lbCategory.Name = "m_lbCategory";
            // 
            // m_lbVersion
            // 
            resources.ApplyResources(this.m_lbVersion, "m_lbVersion");
            this.m_lbVersion.Name = "m_lbVersion";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_lbIcon
            // 
            resources.ApplyResources(this.m_lbIcon, "m_lbIcon");
            this.m_lbIcon.Name = "m_lbIcon";
            // 
            // m_lbSource
            // 
            resources.ApplyResources(this.m_lbSource, "m_lbSource");
            this.m_lbSource.Name = "m_lbSource";
            // 
            // m_tbSource
            // 
            resources.ApplyResources(this.m_tbSource, "m_tbSource");
            this.m_tbSource.Name = "m_tbSource";
            this.m_tbSource.ReadOnly = true;
            // 
            // m_pb
            // 
            resources.ApplyResources(this.m_pb, "m_pb");
            this.m_pb.Name = "m_pb";
            this.m_pb.TabStop = false;
            // 
            // m_panel
            // 
            this.m_panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_panel.Controls.Add(this.m_pb);
            resources.ApplyResources(this.m_panel, "m_panel");
            this.m_panel.Name = "m_panel";
            // 
            // ModuleInfoCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_panel);
            this.Controls.Add(this.m_tbSource);
            this.Controls.Add(this.m_lbSource);
            this.Controls.Add(this.m_lbIcon);
            this.Controls.Add(this.m_tbCategory);
            this.Controls.Add(this.m_tbProvider);
            this.Controls.Add(this.m_tbVersion);
            this.Controls.Add(this.m_tbDesc);
            this.Controls.Add(this.m_tbMName);
            this.Controls.Add(this.m_lbProvider);
            this.Controls.Add(this.m_lbDesc);
            this.Controls.Add(this.m_lbCategory);
            this.Controls.Add(this.m_lbVersion);
            this.Controls.Add(this.label1);
            this.Name = "ModuleInfoCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.m_pb)).EndInit();
            this.m_panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
