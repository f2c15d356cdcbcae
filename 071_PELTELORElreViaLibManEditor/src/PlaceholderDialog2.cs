using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// This dialog is used for changing the resolution of placeholders.
	/// </summary>
	public class PlaceholderDialog2 : Form
	{
		/// <summary>
		/// Set on mouse down when the clicked Library cell was already selected, and consumed by
		/// the next left mouse up.
		/// </summary>
		private bool _lookingForwardForContextMenu;
		/// <summary>
		/// Blocks a second context menu while one is being built.
		/// </summary>
		private bool _inContextMenu;
    
		#region Initialization

		/// <summary>
		/// Create a new placeholder dialog.
		/// </summary>
		public PlaceholderDialog2()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initialize the dialog.
		/// </summary>
		/// <param name="control">the library manager</param>
		internal void Initialize(LibManControl control)
		{
			if (null == control)
				throw new ArgumentNullException("control");

			// Remember the control that is being edited.
			Control = control;

			// Fill the TreeTable.
			ILibManObject5 lmo = control.GetLibManObject(false) as ILibManObject5;
			// Debug.Assert checks only in debug builds; a null object still fails in the
			// PlaceholderModel2 constructor with ArgumentNullException.
			System.Diagnostics.Debug.Assert(lmo != null);
			Model = new PlaceholderModel2(lmo);
			// A changed redirection alters the Library and Info texts, so widths are refit on
			// every model change.
			Model.Changed += OnModelChanged;
			_treeTableView.Model = Model;

			// Select the first item.
			if (_treeTableView.Nodes.Count > 0)
			{
				// Selection and focus are set only when the model produced at least one row.
				_treeTableView.Nodes[0].Selected = true;
				_treeTableView.Nodes[0].Focus(0);
			}

			UpdateColumnWidths();
		}

		#endregion

		#region Model

		/// <summary>
		/// Remember the library manager being edited.
		/// </summary>
		private LibManControl Control { get; set; }

		/// <summary>
		/// The model shown in the TreeTableView.
		/// </summary>
		private PlaceholderModel2 Model { get; set; }

		/// <summary>
		/// The names of the placeholders that the user changed.
		/// </summary>
		internal IEnumerable<string> ChangedPlaceholders { get; private set; }

		#endregion
		
		#region Events

		/// <summary>
		/// Event handler for the model.
		/// </summary>
		private void OnModelChanged(object sender, TreeTableModelEventArgs e)
		{
			UpdateColumnWidths();
		}

		#region Dialog Buttons

		/// <summary>
		/// Enumerate all nodes in the TreeTableView for which the user made a change.
		/// </summary>
		private IEnumerable<PlaceholderNode2> ChangedPlaceholderNodes()
		{
			// Only root nodes are walked, because the model adds every placeholder at root level.
			// The enumeration is lazy and runs anew on each foreach.
			for (int i = 0 ; i < Model.Sentinel.ChildCount ; ++i)
			{
				PlaceholderNode2 model = Model.Sentinel.GetChild(i) as PlaceholderNode2;
				if (model == null)
					continue;
				if (!model.Changed)
					continue;
				yield return model;
			}
		}

		/// <summary>
		/// The user made some changes and wants to keep them.
		/// </summary>
		private void OnOkButtonClick(object sender, System.EventArgs e)
		{
			List<string> changedPlaceholders = new List<string>();
			// ChangedPlaceholders is assigned in finally, so it is set on every exit, including
			// early returns. After a validation failure it holds the names collected up to the
			// invalid entry.
			try
			{
				// Make sure all changes can be accepted.
				foreach (PlaceholderNode2 model in ChangedPlaceholderNodes())
				{
					changedPlaceholders.Add(model.Name);
					string display = model.CurrentRedirection;
					string stName;
					AbstractVersion range;
					string stCompany;
					// A null redirection needs no parsing; only non-null text that fails to parse
					// blocks the commit.
					if (display != null && !Common.ParseDisplayName(display, out stName, out range, out stCompany))
					{
						string st = string.Format(
							Strings.InvalidPlaceholderResolution,
							model.Name,
							display);
						APEnvironment.MessageService.Error(st, "InvalidPlaceholderResolution");
						// The OK button's DialogResult would close the form; None keeps it open so
						// the user can correct the entry.
						DialogResult = DialogResult.None;
						return;
					}
				}
				// With nothing changed, the dialog closes as OK and GetLibManObject is never
				// called with true.
				if (changedPlaceholders.Count == 0)
					return;

				// Apply all changes to the library manager.
				ILibManObject5 lmo = Control.GetLibManObject(true) as ILibManObject5;
				// If that object cannot be obtained, the dialog stays open and nothing is written.
				if (null == lmo)
				{
					DialogResult = DialogResult.None;
					return;
				}
				IPlaceholderRedirection placeholder = lmo.PlaceholderRedirection;
				System.Diagnostics.Debug.Assert(placeholder != null);
				// Every entry was validated before the first write, so an invalid entry never
				// leaves earlier ones applied.
				foreach (PlaceholderNode2 model in ChangedPlaceholderNodes())
				{
					// A null CurrentRedirection, set by ResetRedirection, is passed on as it is.
					placeholder.SetRedirectedPlaceholderResolution(
						model.Name,
						model.CurrentRedirection);
				}
			}
			finally
			{
				ChangedPlaceholders = changedPlaceholders;
			}
		}

		#endregion

		/// <summary>
		/// Event handler for the TreeTableView's mouse down event.
		/// </summary>
		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			// Ignore non-primary mouse clicks.
			_lookingForwardForContextMenu = false;
			if (e.Button != MouseButtons.Left)
				return;

			// Which cell was clicked?
			int nColumn;
			TreeTableViewNode node = _treeTableView.GetNodeAt(e.X, e.Y, out nColumn);
			// Only the Library column, index 1, opens the menu.
			if (node == null || nColumn != 1)
				return;

			// Open the context menu only if the node was selected before the
			// mouse down. We need to remember this now and test this later in
			// the mouse up event handler because the mouse down event itself
			// changes the selection.
			_lookingForwardForContextMenu = node.Selected;
		}

		/// <summary>
		/// Event handler for the TreeTableView's mouse up event.
		/// </summary>
		private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
    {
      // Ignore non-primary mouse clicks.
      if (e.Button != MouseButtons.Left)
        return;

      // Are we looking for a forward mouse click?
      if (!_lookingForwardForContextMenu)
        return;

      // We aren't expecting any more mouse clicks.
      _lookingForwardForContextMenu = false;

      // Is there a node at that position, and is it currently selected, and is it in the right cell?
      int nColumn;
      TreeTableViewNode node = _treeTableView.GetNodeAt(e.X, e.Y, out nColumn);
      // Mouse up must land in the Library column of a node that is still selected; releasing
      // elsewhere opens nothing.
      if (node == null || !node.Selected || nColumn != 1)
        return;

      // Is there a PlaceholderNode at that position?
      PlaceholderNode2 model = _treeTableView.GetModelNode(node) as PlaceholderNode2;
      if (model == null)
        return;

      // Is there a context menu?
      PlaceholderNode2Actions actions = model.GetActions();
      if (actions == null)
        return;

      // Don't handle nested mouse downs.
      if (_inContextMenu)
        return;

      // Show the context menu.
      try
      {
        Font fontBoldUnderline = new Font(Font, FontStyle.Bold | FontStyle.Underline);
        {
          _inContextMenu = true;

          // Items are added in order: reset, other versions of the same library, candidates, and
          // the other-library entry always last.
          ContextMenuStrip cms = new ContextMenuStrip();
          cms.Closed += delegate(object s, ToolStripDropDownClosedEventArgs ea) { fontBoldUnderline.Dispose(); };

          if (actions.Reset != null)
          {
            string stText = string.Format(Strings.ResetToDefault, actions.Reset);
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = stText;
            item.Click += delegate(object s, EventArgs ea) { model.ResetRedirection(); };
            cms.Items.Add(item);
            ToolStripSeparator separator = new ToolStripSeparator();
            cms.Items.Add(separator);
          }

          if (actions.OtherVersions != null && actions.OtherVersions.Length > 0)
          {
            ToolStripMenuItem heading = new ToolStripMenuItem();
            heading.Text = string.Format(Strings.OtherVersionsOf, actions.Title);
            heading.Font = fontBoldUnderline;
            // Disabled headings act as non-clickable section titles in the bold underlined font.
            heading.Enabled = false;
            cms.Items.Add(heading);
            foreach (Version otherVersion in actions.OtherVersions)
            {
              ToolStripMenuItem item = new ToolStripMenuItem();
              item.Text = otherVersion.ToString();
              // The version is kept in Tag and read back from the sender inside the handler.
              item.Tag = otherVersion;
              item.Click += delegate(object s, EventArgs ea)
              {
                ToolStripMenuItem si = s as ToolStripMenuItem;
                Version verChange = si != null ? si.Tag as Version : null;
                if (verChange != null)
                {
                  string display = string.Format("{0}, {1} ({2})", actions.Title, verChange, actions.Company);
                  model.SetRedirection(display);
                }
              };
              cms.Items.Add(item);
            }
            {
              ToolStripSeparator separator = new ToolStripSeparator();
              cms.Items.Add(separator);
            }
          }

          // Candidates appear only when the displayed text was blank, since GetActions fills
          // either OtherVersions or Candidates.
          if (actions.Candidates != null && actions.Candidates.Length > 0)
          {
            ToolStripMenuItem heading = new ToolStripMenuItem();
            heading.Text = string.Format(Strings.PossibleResolutionsFor, model.Name);
            heading.Font = fontBoldUnderline;
            heading.Enabled = false;
            cms.Items.Add(heading);
            foreach (string candidate in actions.Candidates)
            {
              ToolStripMenuItem item = new ToolStripMenuItem();
              item.Text = candidate;
              item.Tag = candidate;
              item.Click += delegate(object s, EventArgs ea) 
              { 
                ToolStripMenuItem si = s as ToolStripMenuItem;
                string display = si != null ? si.Tag as string : null;
                if (display != null)
                  model.SetRedirection(display);
              };
              cms.Items.Add(item);
            }
          }

          {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = Strings.OtherLibrary;
            item.Click += delegate(object s, EventArgs ea) 
            {
              AddManagedLibraryDialog dialog = new AddManagedLibraryDialog();
              dialog.Initialize(Strings.BrowseResolutionCaption, Strings.BrowseResolutionDescription, false, -1, Guid.Empty); 
              if (dialog.ShowDialog(this) == DialogResult.OK)
              {
                // check, if the placeholder name of the selected library is different from the placeholder name of the current node
                IManagedLibraryRepository repository;
                // Only the first selected library is used.
                IManagedLibrary selectedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(dialog.SelectedLibraries[0], out repository);

                // show warning message, if names are different
                bool differentPlaceholderName = false;
                if (selectedLibrary != null && selectedLibrary.ProjectInfo != null)
                {
                  string selectedPlaceholderName = selectedLibrary.ProjectInfo.GetValue("Placeholder") as string;
                  // The names are compared case-sensitively. A library without project info or
                  // without a "Placeholder" value is applied without a warning.
                  if (selectedPlaceholderName != null && selectedPlaceholderName != model.Name)
                  {
                    // we have different placeholder names
                    differentPlaceholderName = true;
                  }
                }

                // in case of differend names, prompt the user
                if (differentPlaceholderName == true)
                {
                  string message = string.Format(Strings.WarnPlaceholderMismatch, model.Name);
                  // Choosing Cancel leaves the redirection unchanged.
                  if (APEnvironment.MessageService.Prompt(message, PromptChoice.OkCancel, PromptResult.Cancel, "WarnPlaceholderMismatch", model.Name) == PromptResult.Cancel)
                  {
                    return;
                  }
                }

                // apply the selected library
			          model.SetRedirection(dialog.SelectedLibraries[0]);
              }
            };
            cms.Items.Add(item);
          }

          // The menu opens just below the clicked value cell, one pixel under its bottom edge.
          Rectangle rc = node.GetBounds(nColumn, CellBoundsPortion.Value);
          cms.Renderer = new PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer();
          cms.Show(_treeTableView, new Point(rc.Left, rc.Bottom+1));
        }
      }
      finally
      {
        // Cleared even if building the menu throws, so later clicks can still open menus.
        _inContextMenu = false;
      }
    }
    
			#endregion

		#region Column Widths

		/// <summary>
		/// Resize the TreeTableView's columns so they don't take up more space than
		/// is available.
		/// </summary>
		private void UpdateColumnWidths()
		{
			// Adjusts every column, from the last to the first.
			for (int i = _treeTableView.Columns.Count - 1 ; i >= 0 ; --i)
				_treeTableView.AdjustColumnWidth(i, true);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private Button _okButton;
		private Button _cancelButton;
		private TreeTableView _treeTableView;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PlaceholderDialog2));
			this._okButton = new Button();
			this._cancelButton = new Button();
			this._treeTableView = new TreeTableView();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new EventHandler(this.OnOkButtonClick);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _treeTableView
			// 
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.BackColor = SystemColors.Window;
			this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = false;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.MouseDown += new MouseEventHandler(this.OnTreeTableViewMouseDown);
			this._treeTableView.MouseUp += new MouseEventHandler(this.OnTreeTableViewMouseUp);
			// 
			// PlaceholderDialog2
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PlaceholderDialog2";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

		#endregion
	}
}
