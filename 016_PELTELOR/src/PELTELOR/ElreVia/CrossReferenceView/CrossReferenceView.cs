using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// The cross reference view: a name (or an access path, an address "%...", a pattern with "*"
	/// and "?") to search for, and the accesses found, grouped by symbol. Double-clicking an access
	/// opens its object at its position.
	/// </summary>
	public class CrossReferenceView : UserControl, IView, ICrossReferenceView
	{
		private readonly ToolStrip _toolStrip = new ToolStrip();
		private readonly ToolStripComboBox _searchBox = new ToolStripComboBox();
		private readonly ToolStripButton _searchButton = new ToolStripButton();
		private readonly ToolStripButton _previousButton = new ToolStripButton();
		private readonly ToolStripButton _nextButton = new ToolStripButton();
		private readonly ToolStripLabel _statusLabel = new ToolStripLabel();
		private readonly TreeTableView _treeTableView = new TreeTableView();
		private readonly CrossReferenceModel _model;

		public CrossReferenceView()
		{
			_searchBox.AutoSize = false;
			_searchBox.Width = 250;
			_searchBox.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) ShowCrossReferences(_searchBox.Text); };
			_searchButton.Text = Strings.Search;
			_searchButton.Click += (sender, e) => ShowCrossReferences(_searchBox.Text);
			_previousButton.Text = Strings.Previous;
			_previousButton.Click += (sender, e) => _model.ShowNext(true);
			_nextButton.Text = Strings.Next;
			_nextButton.Click += (sender, e) => _model.ShowNext(false);
			_toolStrip.Items.AddRange(new ToolStripItem[] { _searchBox, _searchButton, new ToolStripSeparator(), _previousButton, _nextButton, new ToolStripSeparator(), _statusLabel });
			_toolStrip.Dock = DockStyle.Top;

			_treeTableView.Dock = DockStyle.Fill;
			_treeTableView.ReadOnly = true;
			_treeTableView.MultiSelect = true;
			_model = new CrossReferenceModel(_treeTableView, this);
			_treeTableView.Model = _model;
			_treeTableView.DoubleClick += (sender, e) => _model.ShowSourceCodePosition();
			_treeTableView.ColumnClick += (sender, e) => _model.SortByColumn(e.Column, true);
			_model.SearchDone += OnSearchDone;
			_model.ProgressUpdated += OnProgressUpdated;

			Controls.Add(_treeTableView);
			Controls.Add(_toolStrip);
		}

		internal CrossReferenceModel Model
		{
			get { return _model; }
		}

		internal TreeTableView TreeTableView
		{
			get { return _treeTableView; }
		}

		/// <summary>The text of the status field: the progress while searching, else what was found.</summary>
		internal string StatusText
		{
			get { return _statusLabel.Text; }
		}

		/// <summary>Searches the cross references of the text.</summary>
		internal void ShowCrossReferences(string stSearch)
		{
			if (string.IsNullOrWhiteSpace(stSearch))
				return;
			_searchBox.Text = stSearch.Trim();
			_model.UpdateCrossReferences(stSearch);
		}

		/// <summary>Searches the cross references of the symbol (as other parts ask the opened view).</summary>
		public void PerformSearchForSymbol(string stVariable)
		{
			ShowCrossReferences(stVariable);
		}

		/// <summary>Searches the cross references of the symbols.</summary>
		internal void ShowCrossReferences(IEnumerable<SearchEntry> entries)
		{
			_model.UpdateCrossReferencesForSymbols(entries);
			_searchBox.Text = _model.Symbol;
		}

		/// <summary>The search ends on a background thread: the table is updated on the view's thread.</summary>
		private void OnSearchDone()
		{
			if (IsHandleCreated && InvokeRequired)
			{
				BeginInvoke(OnSearchDone);
				return;
			}
			_model.UpdateTableView(true);
			_statusLabel.Text = _model.ItemsFound() ? string.Empty : string.Format(Strings.NothingFound, _model.Symbol);
			UpdateCaption();
		}

		/// <summary>Shows the progress while searching; the end of the search shows its result (OnSearchDone).</summary>
		private void OnProgressUpdated()
		{
			Progress progress = _model.Progress;
			if (!progress.IsRunning)
				return;
			string stText = string.Format(Strings.Searching, progress.Percent);
			if (IsHandleCreated && InvokeRequired)
				BeginInvoke((Action)(() => _statusLabel.Text = stText));
			else
				_statusLabel.Text = stText;
		}

		private void UpdateCaption()
		{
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
			get { return string.IsNullOrEmpty(_model.Symbol) ? Strings.CrossReferenceViewCaption : _model.Caption; }
		}

		public string Description
		{
			get { return Strings.CrossReferenceViewDescription; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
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

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_model.Cancel();
			base.Dispose(disposing);
		}
	}
}
