/*
 * Hosts the call tree as a dockable view, with a tool strip above a read-only TreeTableView that a
 * CallTreeModel drives. The tool strip holds a search combo box, search and set-as-root buttons,
 * and a status label. Pressing Enter or the search button passes the typed name to the model. When
 * the model reports that construction is done or was cancelled, the view refreshes the table, sets
 * the status text and asks the frame to update its caption. Expanding a node loads its next child
 * level, and a double-click shows the source position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// The call tree view: a POU (or variable) and below it the POUs that call it, level by level as
	/// the rows are expanded. The names searched last are offered in the search box.
	/// </summary>
	public class CallTreeView : UserControl, IView
	{
		private readonly ToolStrip _toolStrip = new ToolStrip();
		private readonly ToolStripComboBox _searchBox = new ToolStripComboBox();
		private readonly ToolStripButton _searchButton = new ToolStripButton();
		private readonly ToolStripButton _setAsRootButton = new ToolStripButton();
		private readonly ToolStripLabel _statusLabel = new ToolStripLabel();
		private readonly TreeTableView _treeTableView = new TreeTableView();
		private readonly CallTreeModel _model;

		public CallTreeView()
		{
			// AutoSize must be off for the fixed width to take effect.
			_searchBox.AutoSize = false;
			_searchBox.Width = 250;
			_searchBox.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) ShowCallTree(_searchBox.Text); };
			// The recent names are read again each time the list opens, so names searched since
			// construction appear.
			_searchBox.DropDown += (sender, e) => FillRecentPOUs();
			_searchButton.Text = Strings.Search;
			_searchButton.Click += (sender, e) => ShowCallTree(_searchBox.Text);
			_setAsRootButton.Text = Strings.SetAsRoot;
			_setAsRootButton.Click += (sender, e) => _model.SetAsNewRoot();
			_toolStrip.Items.AddRange(new ToolStripItem[] { _searchBox, _searchButton, _setAsRootButton, new ToolStripSeparator(), _statusLabel });
			_toolStrip.Dock = DockStyle.Top;

			_treeTableView.Dock = DockStyle.Fill;
			_treeTableView.ReadOnly = true;
			// The model gets both the tree view and this view, and then becomes the tree view's
			// model.
			_model = new CallTreeModel(_treeTableView, this);
			_treeTableView.Model = _model;
			_treeTableView.DoubleClick += (sender, e) => _model.ShowSourceCodePosition();
			_treeTableView.AfterExpand += (sender, e) => _model.ExpandNextChildLevel(e.Node);
			_model.ConstructionDone += OnConstructionDone;
			// Cancelling takes the same path as completion, so a cancelled search still refreshes
			// the table and the status.
			_model.Cancelled += OnConstructionDone;

			// WinForms docks the control added last first, so the top-docked tool strip is placed
			// before the fill control takes the remaining space.
			Controls.Add(_treeTableView);
			Controls.Add(_toolStrip);
			FillRecentPOUs();
		}

		internal CallTreeModel Model
		{
			get { return _model; }
		}

		internal TreeTableView TreeTableView
		{
			get { return _treeTableView; }
		}

		internal string StatusText
		{
			get { return _statusLabel.Text; }
		}

		private void FillRecentPOUs()
		{
			_searchBox.Items.Clear();
			foreach (string stPou in CallTreeModel.GetRecentPOUs())
				_searchBox.Items.Add(stPou);
		}

		/// <summary>Builds the call tree of the POU of that name.</summary>
		internal void ShowCallTree(string stPou)
		{
			if (stPou == null)
				return;
			// A null name does nothing. The box shows the trimmed name, while the model receives
			// the name untrimmed.
			_searchBox.Text = stPou.Trim();
			_model.UpdateCallTree(stPou);
		}

		/// <summary>Builds the call tree of the symbols.</summary>
		internal void ShowCallTree(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
		{
			_model.UpdateCallTreeForSymbols(symbols);
		}

		private void OnConstructionDone()
		{
			_model.UpdateTableView();
			// The status is empty when items were found; otherwise it reports nothing found for
			// the text in the search box.
			_statusLabel.Text = _model.ItemsFound() ? string.Empty : string.Format(Strings.NothingFound, _searchBox.Text);
			// Without a frame, the caption is not refreshed.
			if (APEnvironment.Engine.Frame != null)
				APEnvironment.Engine.Frame.UpdateCaption(this);
		}

		#region IView

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return null; }
		}

		public string Caption
		{
			// Falls back to the fixed view caption while the model has no caption.
			get { return string.IsNullOrEmpty(_model.Caption) ? Strings.CallTreeViewCaption : _model.Caption; }
		}

		public string Description
		{
			get { return Strings.CallTreeViewDescription; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CallTreeSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Bottom; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Bottom; }
		}

		/// <summary>
		/// The view offers no standard commands, and executing one does nothing.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		#endregion
	}
}
