namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	partial class UserParameterControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserParameterControl));
            this.btnRead = new System.Windows.Forms.Button();
            this.btnSetDefaults = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this._userParameterTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiName = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiValue = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDatatype = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiByteOffset = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiBitOffset = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiBitLength = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAllowedValue = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDescription = new System.Windows.Forms.ToolStripMenuItem();
            this.readMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setDefaultMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._symbolicValues = new System.Windows.Forms.CheckBox();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRead
            // 
            this.btnRead.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnRead.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.btnRead.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.btnRead.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = false;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // btnSetDefaults
            // 
            this.btnSetDefaults.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnSetDefaults.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.btnSetDefaults.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.btnSetDefaults.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this.btnSetDefaults, "btnSetDefaults");
            this.btnSetDefaults.Name = "btnSetDefaults";
            this.btnSetDefaults.UseVisualStyleBackColor = false;
            this.btnSetDefaults.Click += new System.EventHandler(this.btnSetDefaults_Click);
            // 
            // btnWrite
            // 
            this.btnWrite.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnWrite.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.btnWrite.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.btnWrite.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this.btnWrite, "btnWrite");
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.UseVisualStyleBackColor = false;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // _userParameterTree
            // 
            resources.ApplyResources(this._userParameterTree, "_userParameterTree");
            this._userParameterTree.BackColor = System.Drawing.SystemColors.Window;
            this._userParameterTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._userParameterTree.ContextMenuStrip = this.contextMenu;
            this._userParameterTree.DoNotShrinkColumnsAutomatically = true;
            this._userParameterTree.ForceFocusOnClick = false;
            this._userParameterTree.GridLines = true;
            this._userParameterTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._userParameterTree.HideSelection = false;
            this._userParameterTree.ImmediateEdit = true;
            this._userParameterTree.Indent = 20;
            this._userParameterTree.KeepColumnWidthsAdjusted = true;
            this._userParameterTree.Model = null;
            this._userParameterTree.MultiSelect = true;
            this._userParameterTree.Name = "_userParameterTree";
            this._userParameterTree.NoSearchStrings = false;
            this._userParameterTree.OpenEditOnDblClk = true;
            this._userParameterTree.ReadOnly = false;
            this._userParameterTree.Scrollable = true;
            this._userParameterTree.ShowLines = false;
            this._userParameterTree.ShowPlusMinus = false;
            this._userParameterTree.ShowRootLines = false;
            this._userParameterTree.ToggleOnDblClk = false;
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiName,
            this.tsmiValue,
            this.tsmiDatatype,
            this.tsmiByteOffset,
            this.tsmiBitOffset,
            this.tsmiBitLength,
            this.tsmiDefault,
            this.tsmiAllowedValue,
            this.tsmiDescription,
            this.readMenuItem,
            this.writeMenuItem,
            this.setDefaultMenuItem});
            this.contextMenu.Name = "ColumChangeMenu";
            resources.ApplyResources(this.contextMenu, "contextMenu");
            // 
            // tsmiName
            // 
            resources.ApplyResources(this.tsmiName, "tsmiName");
            this.tsmiName.Name = "tsmiName";
            // 
            // tsmiValue
            // 
            resources.ApplyResources(this.tsmiValue, "tsmiValue");
            this.tsmiValue.Name = "tsmiValue";
            this.tsmiValue.Click += new System.EventHandler(this.ChangeColumnState_Click);
            // 
            // tsmiDatatype
            // 
            this.tsmiDatatype.Name = "tsmiDatatype";
            resources.ApplyResources(this.tsmiDatatype, "tsmiDatatype");
            this.tsmiDatatype.Click += new System.EventHandler(this.ChangeColumnState_Click);
            // 
            // tsmiByteOffset
            // 
            this.tsmiByteOffset.Name = "tsmiByteOffset";
            resources.ApplyResources(this.tsmiByteOffset, "tsmiByteOffset");
            this.tsmiByteOffset.Click += new System.EventHandler(this.ChangeColumnState_Click);
            // 
            // tsmiBitOffset
            // 
            this.tsmiBitOffset.Name = "tsmiBitOffset";
            resources.ApplyResources(this.tsmiBitOffset, "tsmiBitOffset");
            this.tsmiBitOffset.Click += new System.EventHandler(this.ChangeColumnState_Click);
            // 
            // tsmiBitLength
            // 
            this.tsmiBitLength.Name = "tsmiBitLength";
            resources.ApplyResources(this.tsmiBitLength, "tsmiBitLength");
            this.tsmiBitLength.Click += new System.EventHandler(this.ChangeColumnState_Click);
            // 
            // tsmiDefault
            // 
            this.tsmiDefault.Name = "tsmiDefault";
            resources.ApplyResources(this.tsmiDefault, "tsmiDefault");
            this.tsmiDefault.Click += new System.EventHandler(this.ChangeColumnState_Click);
            // 
            // tsmiAllowedValue
            // 
            this.tsmiAllowedValue.Name = "tsmiAllowedValue";
            resources.ApplyResources(this.tsmiAllowedValue, "tsmiAllowedValue");
            this.tsmiAllowedValue.Click += new System.EventHandler(this.ChangeColumnState_Click);
            // 
            // tsmiDescription
            // 
            this.tsmiDescription.Name = "tsmiDescription";
            resources.ApplyResources(this.tsmiDescription, "tsmiDescription");
            this.tsmiDescription.Click += new System.EventHandler(this.ChangeColumnState_Click);
            // 
            // readMenuItem
            // 
            resources.ApplyResources(this.readMenuItem, "readMenuItem");
            this.readMenuItem.Name = "readMenuItem";
            this.readMenuItem.Click += new System.EventHandler(this.readMenuItem_Click);
            // 
            // writeMenuItem
            // 
            resources.ApplyResources(this.writeMenuItem, "writeMenuItem");
            this.writeMenuItem.Name = "writeMenuItem";
            this.writeMenuItem.Click += new System.EventHandler(this.writeMenuItem_Click);
            // 
            // setDefaultMenuItem
            // 
            resources.ApplyResources(this.setDefaultMenuItem, "setDefaultMenuItem");
            this.setDefaultMenuItem.Name = "setDefaultMenuItem";
            this.setDefaultMenuItem.Click += new System.EventHandler(this.setDefaultMenuItem_Click);
            // 
            // _symbolicValues
            // 
            this._symbolicValues.Checked = true;
            this._symbolicValues.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this._symbolicValues, "_symbolicValues");
            this._symbolicValues.Name = "_symbolicValues";
            this._symbolicValues.CheckedChanged += new System.EventHandler(this._symbolicValues_CheckedChanged);
            // 
            // UserParameterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.btnSetDefaults);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this._userParameterTree);
            this.Controls.Add(this._symbolicValues);
            this.Name = "UserParameterControl";
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _userParameterTree;
        private System.Windows.Forms.CheckBox _symbolicValues;
        public System.Windows.Forms.Button btnRead;
        public System.Windows.Forms.Button btnSetDefaults;
        public System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiName;
        private System.Windows.Forms.ToolStripMenuItem tsmiValue;
        private System.Windows.Forms.ToolStripMenuItem tsmiDefault;
        private System.Windows.Forms.ToolStripMenuItem tsmiDescription;
        private System.Windows.Forms.ToolStripMenuItem tsmiByteOffset;
        private System.Windows.Forms.ToolStripMenuItem tsmiDatatype;
        private System.Windows.Forms.ToolStripMenuItem tsmiBitOffset;
        private System.Windows.Forms.ToolStripMenuItem tsmiBitLength;
        private System.Windows.Forms.ToolStripMenuItem tsmiAllowedValue;
        private System.Windows.Forms.ToolStripMenuItem readMenuItem;
        private System.Windows.Forms.ToolStripMenuItem writeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setDefaultMenuItem;
		#endregion
	}
}
