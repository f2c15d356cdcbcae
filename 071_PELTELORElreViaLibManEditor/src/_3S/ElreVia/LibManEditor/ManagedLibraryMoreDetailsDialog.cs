/*
 * Shows file-system facts about a managed library's file and lists its project info properties in
 * a tree table. Initialize only stores the repository and library, and OnLoad does all the work.
 * OnLoad resolves the file path the same way SynthesizedLibManItem.Load does. It fills size, times
 * and attributes, or writes Strings.NotApplicable into all five boxes when no path is known, then
 * builds a PropertiesModel from the library's project info.
 */
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
	public class ManagedLibraryMoreDetailsDialog : System.Windows.Forms.Form
	{
		#region -- Construction ----------------------------------------------

		public ManagedLibraryMoreDetailsDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region -- Public and Internal methods -------------------------------

		/// <summary>
		/// Stores both references without null checks. OnLoad later dereferences the library.
		/// </summary>
		internal void Initialize(PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository,
			PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibrary)
		{
			_repository = repository;
			_managedLibrary = managedLibrary;
		}

		#endregion

		#region -- Form overrides --------------------------------------------

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			string filePath;
			// A repository implementing IManagedLibraryRepository2 resolves the path itself. Any
			// other repository falls back to the global managed library manager.
			if (_repository is PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository2)
				filePath = ((PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository2)_repository).GetFilePath(_managedLibrary);
			else
				filePath = APEnvironment.ManagedLibraryMgr.GetFilePath(_managedLibrary);
			if (filePath != null)
			{
				System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);

				_sizeTextBox.Text = GetFileSizeText(fileInfo.Length);
				// "F" is the full date and long time pattern of the current culture.
				_createdTextBox.Text = fileInfo.CreationTime.ToString("F");
				_changedTextBox.Text = fileInfo.LastWriteTime.ToString("F");
				_lastAccessTextBox.Text = fileInfo.LastAccessTime.ToString("F");
				
				// Letters are appended in the fixed order R, H, A, S. For example, a read-only
				// file with the archive bit shows "RA", and a file with none of the four
				// attributes shows an empty box.
				PELTELOR.ElreVia.Utilities.LStringBuilder builder = new PELTELOR.ElreVia.Utilities.LStringBuilder(4);
				if ((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0)
					builder.Append('R');
				if ((fileInfo.Attributes & System.IO.FileAttributes.Hidden) != 0)
					builder.Append('H');
				if ((fileInfo.Attributes & System.IO.FileAttributes.Archive) != 0)
					builder.Append('A');
				if ((fileInfo.Attributes & System.IO.FileAttributes.System) != 0)
					builder.Append('S');
				_attributesTextBox.Text = builder.ToString();
			}
			else
			{
				_sizeTextBox.Text = Strings.NotApplicable;
				_createdTextBox.Text = Strings.NotApplicable;
				_changedTextBox.Text = Strings.NotApplicable;
				_lastAccessTextBox.Text = Strings.NotApplicable;
				_attributesTextBox.Text = Strings.NotApplicable;
			}

			// The property list is built whether or not a file path was found.
			_propertiesTreeTableView.Model = new PropertiesModel(_managedLibrary.ProjectInfo);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region -- Private methods -------------------------------------------

		/// <summary>
		/// The size is scaled with float division by powers of 1024, and the exact byte count is
		/// passed as well in every case except the bytes case. For example, 1536 is not below 1024
		/// but is below 1048576, so the KB pattern gets 1.5 and 1536. Sizes of 1073741824 bytes and
		/// above use the GB pattern.
		/// </summary>
		private static string GetFileSizeText(long fileSize)
		{
			if (fileSize < 1024)
				return string.Format(Strings.B_Pattern, fileSize);
			else if (fileSize < 1024 * 1024)
				return string.Format(Strings.KB_Pattern, fileSize / 1024.0f, fileSize);
			else if (fileSize < 1024 * 1024 * 1024)
				return string.Format(Strings.MB_Pattern, fileSize / (1024.0f * 1024.0f), fileSize);
			else
				return string.Format(Strings.GB_Pattern, fileSize / (1024.0f * 1024.0f * 1024.0f), fileSize);
		}

		/// <summary>
		/// Designer layout. The tree view is set up as a flat list with no lines, plus/minus signs
		/// or root lines, and the close button is both AcceptButton and CancelButton and returns
		/// OK.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(ManagedLibraryMoreDetailsDialog));
			this._fileInformationGroupBox = new System.Windows.Forms.GroupBox();
			this._attributesLabel = new System.Windows.Forms.Label();
			this._attributesTextBox = new System.Windows.Forms.TextBox();
			this._lastAccessLabel = new System.Windows.Forms.Label();
			this._lastAccessTextBox = new System.Windows.Forms.TextBox();
			this._changedLabel = new System.Windows.Forms.Label();
			this._changedTextBox = new System.Windows.Forms.TextBox();
			this._createdLabel = new System.Windows.Forms.Label();
			this._createdTextBox = new System.Windows.Forms.TextBox();
			this._sizeLabel = new System.Windows.Forms.Label();
			this._sizeTextBox = new System.Windows.Forms.TextBox();
			this._propertiesGroupBox = new System.Windows.Forms.GroupBox();
			this._propertiesTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._closeButton = new System.Windows.Forms.Button();
			this._fileInformationGroupBox.SuspendLayout();
			this._propertiesGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _fileInformationGroupBox
			// 
			resources.ApplyResources(this._fileInformationGroupBox, "_fileInformationGroupBox");
			this._fileInformationGroupBox.Controls.Add(this._attributesLabel);
			this._fileInformationGroupBox.Controls.Add(this._attributesTextBox);
			this._fileInformationGroupBox.Controls.Add(this._lastAccessLabel);
			this._fileInformationGroupBox.Controls.Add(this._lastAccessTextBox);
			this._fileInformationGroupBox.Controls.Add(this._changedLabel);
			this._fileInformationGroupBox.Controls.Add(this._changedTextBox);
			this._fileInformationGroupBox.Controls.Add(this._createdLabel);
			this._fileInformationGroupBox.Controls.Add(this._createdTextBox);
			this._fileInformationGroupBox.Controls.Add(this._sizeLabel);
			this._fileInformationGroupBox.Controls.Add(this._sizeTextBox);
			this._fileInformationGroupBox.Name = "_fileInformationGroupBox";
			this._fileInformationGroupBox.TabStop = false;
			// 
			// _attributesLabel
			// 
			resources.ApplyResources(this._attributesLabel, "_attributesLabel");
			this._attributesLabel.Name = "_attributesLabel";
			// 
			// _attributesTextBox
			// 
			resources.ApplyResources(this._attributesTextBox, "_attributesTextBox");
			this._attributesTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._attributesTextBox.Name = "_attributesTextBox";
			this._attributesTextBox.ReadOnly = true;
			// 
			// _lastAccessLabel
			// 
			resources.ApplyResources(this._lastAccessLabel, "_lastAccessLabel");
			this._lastAccessLabel.Name = "_lastAccessLabel";
			// 
			// _lastAccessTextBox
			// 
			resources.ApplyResources(this._lastAccessTextBox, "_lastAccessTextBox");
			this._lastAccessTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._lastAccessTextBox.Name = "_lastAccessTextBox";
			this._lastAccessTextBox.ReadOnly = true;
			// 
			// _changedLabel
			// 
			resources.ApplyResources(this._changedLabel, "_changedLabel");
			this._changedLabel.Name = "_changedLabel";
			// 
			// _changedTextBox
			// 
			resources.ApplyResources(this._changedTextBox, "_changedTextBox");
			this._changedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._changedTextBox.Name = "_changedTextBox";
			this._changedTextBox.ReadOnly = true;
			// 
			// _createdLabel
			// 
			resources.ApplyResources(this._createdLabel, "_createdLabel");
			this._createdLabel.Name = "_createdLabel";
			// 
			// _createdTextBox
			// 
			resources.ApplyResources(this._createdTextBox, "_createdTextBox");
			this._createdTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._createdTextBox.Name = "_createdTextBox";
			this._createdTextBox.ReadOnly = true;
			// 
			// _sizeLabel
			// 
			resources.ApplyResources(this._sizeLabel, "_sizeLabel");
			this._sizeLabel.Name = "_sizeLabel";
			// 
			// _sizeTextBox
			// 
			resources.ApplyResources(this._sizeTextBox, "_sizeTextBox");
			this._sizeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._sizeTextBox.Name = "_sizeTextBox";
			this._sizeTextBox.ReadOnly = true;
			// 
			// _propertiesGroupBox
			// 
			resources.ApplyResources(this._propertiesGroupBox, "_propertiesGroupBox");
			this._propertiesGroupBox.Controls.Add(this._propertiesTreeTableView);
			this._propertiesGroupBox.Name = "_propertiesGroupBox";
			this._propertiesGroupBox.TabStop = false;
			// 
			// _propertiesTreeTableView
			// 
			this._propertiesTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._propertiesTreeTableView, "_propertiesTreeTableView");
			this._propertiesTreeTableView.AutoRestoreSelection = false;
			((System.Windows.Forms.Control)this._propertiesTreeTableView).BackColor = System.Drawing.SystemColors.Window;
			this._propertiesTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._propertiesTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._propertiesTreeTableView.ForceFocusOnClick = false;
			this._propertiesTreeTableView.GridLines = false;
			this._propertiesTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._propertiesTreeTableView.HideSelection = false;
			this._propertiesTreeTableView.ImmediateEdit = false;
			this._propertiesTreeTableView.Indent = 20;
			this._propertiesTreeTableView.KeepColumnWidthsAdjusted = true;
			this._propertiesTreeTableView.Model = null;
			this._propertiesTreeTableView.MultiSelect = true;
			((System.Windows.Forms.Control)this._propertiesTreeTableView).Name = "_propertiesTreeTableView";
			this._propertiesTreeTableView.NoSearchStrings = false;
			this._propertiesTreeTableView.OnlyWhenFocused = false;
			this._propertiesTreeTableView.OpenEditOnDblClk = false;
			this._propertiesTreeTableView.ReadOnly = false;
			this._propertiesTreeTableView.Scrollable = true;
			this._propertiesTreeTableView.ShowLines = false;
			this._propertiesTreeTableView.ShowPlusMinus = false;
			this._propertiesTreeTableView.ShowRootLines = false;
			this._propertiesTreeTableView.ToggleOnDblClk = false;
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			this._closeButton.UseVisualStyleBackColor = true;
			// 
			// ManagedLibraryMoreDetailsDialog
			// 
			this.AcceptButton = this._closeButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._propertiesGroupBox);
			this.Controls.Add(this._fileInformationGroupBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManagedLibraryMoreDetailsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._fileInformationGroupBox.ResumeLayout(false);
			this._fileInformationGroupBox.PerformLayout();
			this._propertiesGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region -- Private and protected fields --

		private PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository _repository;
		private PELTELOR.ElreVia.LibManObject.IManagedLibrary _managedLibrary;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox _fileInformationGroupBox;
		private System.Windows.Forms.Label _attributesLabel;
		private System.Windows.Forms.TextBox _attributesTextBox;
		private System.Windows.Forms.Label _lastAccessLabel;
		private System.Windows.Forms.TextBox _lastAccessTextBox;
		private System.Windows.Forms.Label _changedLabel;
		private System.Windows.Forms.TextBox _changedTextBox;
		private System.Windows.Forms.Label _createdLabel;
		private System.Windows.Forms.TextBox _createdTextBox;
		private System.Windows.Forms.Label _sizeLabel;
		private System.Windows.Forms.TextBox _sizeTextBox;
		private System.Windows.Forms.GroupBox _propertiesGroupBox;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _propertiesTreeTableView;
		private System.Windows.Forms.Button _closeButton;
		
		#endregion
	}
}
