namespace PELTELOR.ElreVia.TaskConfigEditor
{
	partial class MonitorWindow
	{
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorWindow));
			this._listView = new System.Windows.Forms.ListView();
			this.chTaskName = new System.Windows.Forms.ColumnHeader();
			this.chTaskStatus = new System.Windows.Forms.ColumnHeader();
			this.chIECCycleCount = new System.Windows.Forms.ColumnHeader();
			this.chCycleCount = new System.Windows.Forms.ColumnHeader();
			this.chLastCycleTime = new System.Windows.Forms.ColumnHeader();
			this.chAverageCycleTime = new System.Windows.Forms.ColumnHeader();
			this.chMaxCycleTime = new System.Windows.Forms.ColumnHeader();
			this.chMinCycleTime = new System.Windows.Forms.ColumnHeader();
			this.chJitter = new System.Windows.Forms.ColumnHeader();
			this.chJitterMin = new System.Windows.Forms.ColumnHeader();
			this.chJitterMax = new System.Windows.Forms.ColumnHeader();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this.chCore = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// _listView
			// 
			this._listView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chTaskName,
            this.chTaskStatus,
            this.chIECCycleCount,
            this.chCycleCount,
            this.chLastCycleTime,
            this.chAverageCycleTime,
            this.chMaxCycleTime,
            this.chMinCycleTime,
            this.chJitter,
            this.chJitterMin,
            this.chJitterMax,
            this.chCore});
			resources.ApplyResources(this._listView, "_listView");
			this._listView.FullRowSelect = true;
			this._listView.GridLines = true;
			this._listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._listView.Name = "_listView";
			this._listView.SmallImageList = this._imageList;
			this._listView.UseCompatibleStateImageBehavior = false;
			this._listView.View = System.Windows.Forms.View.Details;
			// 
			// chTaskName
			// 
			resources.ApplyResources(this.chTaskName, "chTaskName");
			// 
			// chTaskStatus
			// 
			resources.ApplyResources(this.chTaskStatus, "chTaskStatus");
			// 
			// chIECCycleCount
			// 
			resources.ApplyResources(this.chIECCycleCount, "chIECCycleCount");
			// 
			// chCycleCount
			// 
			resources.ApplyResources(this.chCycleCount, "chCycleCount");
			// 
			// chLastCycleTime
			// 
			resources.ApplyResources(this.chLastCycleTime, "chLastCycleTime");
			// 
			// chAverageCycleTime
			// 
			resources.ApplyResources(this.chAverageCycleTime, "chAverageCycleTime");
			// 
			// chMaxCycleTime
			// 
			resources.ApplyResources(this.chMaxCycleTime, "chMaxCycleTime");
			// 
			// chMinCycleTime
			// 
			resources.ApplyResources(this.chMinCycleTime, "chMinCycleTime");
			// 
			// chJitter
			// 
			resources.ApplyResources(this.chJitter, "chJitter");
			// 
			// chJitterMin
			// 
			resources.ApplyResources(this.chJitterMin, "chJitterMin");
			// 
			// chJitterMax
			// 
			resources.ApplyResources(this.chJitterMax, "chJitterMax");
			// 
			// _imageList
			// 
			this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this._imageList, "_imageList");
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// chCore
			// 
			resources.ApplyResources(this.chCore, "chCore");
			// 
			// MonitorWindow
			// 
			this.Controls.Add(this._listView);
			this.Name = "MonitorWindow";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.ColumnHeader chTaskName;
		private System.Windows.Forms.ColumnHeader chTaskStatus;
		private System.Windows.Forms.ColumnHeader chIECCycleCount;
		private System.Windows.Forms.ColumnHeader chCycleCount;
		private System.Windows.Forms.ColumnHeader chLastCycleTime;
		private System.Windows.Forms.ColumnHeader chAverageCycleTime;
		private System.Windows.Forms.ColumnHeader chMaxCycleTime;
		private System.Windows.Forms.ColumnHeader chMinCycleTime;
		private System.Windows.Forms.ColumnHeader chJitter;
		private System.Windows.Forms.ColumnHeader chJitterMin;
		private System.Windows.Forms.ColumnHeader chJitterMax;
		private System.Windows.Forms.ColumnHeader chCore;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList _imageList;
		private System.Windows.Forms.ListView _listView;
	}
}
