/*
 * Shows a modal dialog with the full dependency tree of one managed library. Initialize must be
 * called before the dialog is shown, because it adds the library's name to the caption and sets
 * the tree model. OnLoad then expands every node. Each selection change resolves the selected name
 * again to decide whether Details is enabled. Details opens ManagedLibraryDetailsDialog for that
 * library and its repository.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// 
	///		<para>Provides functionality for the dialog 'Dependencies of Managed Library'.</para>
	/// </summary>
	/// <remarks>
	/// 	<tags type="Level3" />
	/// </remarks>
	/// 
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_library_repository.htm"),
	AssociatedOnlineHelpTopicAttribute("core.LibManObject.Installation.chm::/library_repository.htm")]
	public class ManagedLibraryDependenciesDialog: Form
	{
		private TreeTableView _libraryListView;
		private Label _libraryListLabel;
		private Button _closeButton;
		private Label _divider;
		private Button _detailsButton;

		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// 
		///		<para>Attribute initializes a new instance of class 
		///		<see cref="ManagedLibraryDependenciesDialog"/>.</para>
		/// </summary>
		/// 
		public ManagedLibraryDependenciesDialog()
		{
			// Builds the controls; the model stays null until Initialize is called.
			InitializeComponent();
		}
		
		/// <summary>
		/// 
		///		<para>Attribute initializes the dialog.</para>
		/// </summary>
		/// 
		public void Initialize(IManagedLibrary managedLibrary)
		{
			if(managedLibrary == null) throw new ArgumentNullException("managedLibrary");
			// Appends to the caption loaded from resources, so each extra call adds the name once
			// more.
			this.Text = string.Format("{0} - {1}", this.Text, managedLibrary.DisplayName);
			_libraryListView.Model = new ManagedLibraryDepModel(managedLibrary);
		}
		
		/// <summary>
		/// 
		///		<para>Attribute releases the resources used by this form.</para>
		/// </summary>
		/// 
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// 
		///		<para>Attribute raises the <see cref="E:System.Windows.Forms.Control.Load"/>
		///		event.</para>
		/// </summary>
		/// 
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs after the base load, and needs the model that Initialize set, so every node is
			// visible when the dialog appears.
			_libraryListView.ExpandAll();
		}

		/// <summary>
		/// Finds the library again by the node's display name instead of reading it from the node.
		/// An empty selection or a '#' placeholder yields two nulls; with MultiSelect off, the
		/// count is 0 or 1.
		/// </summary>
		private void GetSelection(out IManagedLibrary library,
			out IManagedLibraryRepository repos)
		{
			if(_libraryListView.SelectedNodes.Count == 1)
			{
				ManagedLibraryDepNode node = _libraryListView.GetModelNode(_libraryListView.SelectedNodes[0])
					as ManagedLibraryDepNode;
				Debug.Assert(node != null);
				if(!node.DisplayName.StartsWith("#"))
					library = APEnvironment.ManagedLibraryMgr.FindLibrary(node.DisplayName, out repos);
				else
				{
					library = null;
					repos = null;
				}
			}
			else
			{
				library = null;
				repos = null;
			}
		}

		/// <summary>
		/// The close button is both the accept and the cancel button and returns DialogResult.OK.
		/// Texts and layout come from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagedLibraryDependenciesDialog));
			this._libraryListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._libraryListLabel = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._divider = new System.Windows.Forms.Label();
			this._detailsButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _libraryListView
			// 
			this._libraryListView.AccessibleDescription = null;
			this._libraryListView.AccessibleName = null;
			resources.ApplyResources(this._libraryListView, "_libraryListView");
			this._libraryListView.BackColor = System.Drawing.SystemColors.Window;
			this._libraryListView.BackgroundImage = null;
			this._libraryListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._libraryListView.DoNotShrinkColumnsAutomatically = false;
			this._libraryListView.Font = null;
			this._libraryListView.GridLines = false;
			this._libraryListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._libraryListView.HideSelection = false;
			this._libraryListView.ImmediateEdit = false;
			this._libraryListView.Indent = 20;
			this._libraryListView.KeepColumnWidthsAdjusted = true;
			this._libraryListView.Model = null;
			this._libraryListView.MultiSelect = false;
			this._libraryListView.Name = "_libraryListView";
			this._libraryListView.OpenEditOnDblClk = false;
			this._libraryListView.Scrollable = true;
			this._libraryListView.ShowLines = true;
			this._libraryListView.ShowPlusMinus = true;
			this._libraryListView.ShowRootLines = true;
			this._libraryListView.SelectionChanged += new System.EventHandler(this.OnLibraryListViewSelectionChanged);
			// 
			// _libraryListLabel
			// 
			this._libraryListLabel.AccessibleDescription = null;
			this._libraryListLabel.AccessibleName = null;
			resources.ApplyResources(this._libraryListLabel, "_libraryListLabel");
			this._libraryListLabel.Font = null;
			this._libraryListLabel.Name = "_libraryListLabel";
			// 
			// _closeButton
			// 
			this._closeButton.AccessibleDescription = null;
			this._closeButton.AccessibleName = null;
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.BackgroundImage = null;
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Font = null;
			this._closeButton.Name = "_closeButton";
			// 
			// _divider
			// 
			this._divider.AccessibleDescription = null;
			this._divider.AccessibleName = null;
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider.Font = null;
			this._divider.Name = "_divider";
			// 
			// _detailsButton
			// 
			this._detailsButton.AccessibleDescription = null;
			this._detailsButton.AccessibleName = null;
			resources.ApplyResources(this._detailsButton, "_detailsButton");
			this._detailsButton.BackgroundImage = null;
			this._detailsButton.Font = null;
			this._detailsButton.Name = "_detailsButton";
			this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
			// 
			// ManagedLibraryDependenciesDialog
			// 
			this.AcceptButton = this._closeButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._detailsButton);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._libraryListView);
			this.Controls.Add(this._libraryListLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManagedLibraryDependenciesDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		
		#region Event handling
		
		private void OnDetailsButtonClick(object sender, EventArgs e)
		{
			IManagedLibrary library;
			IManagedLibraryRepository repos;
			// Depends on the Details button being enabled only when both values were found, which
			// the selection handler ensures.
			this.GetSelection(out library, out repos);
			
			Debug.Assert(library != null);
			Debug.Assert(repos != null);
			ManagedLibraryDetailsDialog dlg = new ManagedLibraryDetailsDialog();
			dlg.Initialize(library, repos, Guid.Empty);
			dlg.ShowDialog(this);
		}
		
		private void OnLibraryListViewSelectionChanged(object sender, EventArgs e)
		{
			IManagedLibrary library;
			IManagedLibraryRepository repos;
			this.GetSelection(out library, out repos);
			// Details is enabled only for one selected node whose name resolves to a library and a
			// repository.
			_detailsButton.Enabled = library != null && repos != null;
		}
		
		#endregion
	}
}
