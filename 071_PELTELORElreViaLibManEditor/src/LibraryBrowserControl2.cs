/*
 * Lets the user browse managed libraries in a tree-table view, controlled by a search box,
 * category and list view buttons, and an advanced toggle. Every tool strip change goes through
 * UpdateFromToolStrip. It syncs the button states with the OptionsHelper settings, builds a list,
 * category or full-text search model, and assigns that model to the view while keeping the column
 * widths. The filter and blacklist callbacks given to Initialize are passed to each model when it
 * is built. Timer ticks and Cancel are forwarded to the current model, and the view's selection
 * and double-click events are raised again by this control.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// User interface control allowing the user to browse managed libraries.
	/// </summary>
	public partial class LibraryBrowserControl2 : UserControl
	{
		#region Nested types

		/// <summary>
		/// Receives a library and the advanced flag; returning true keeps the library. The models
		/// treat a null callback as keeping every library.
		/// </summary>
		public delegate bool FilterCallback(IManagedLibrary library, bool advanced);

		/// <summary>
		/// Receives a reduced display name such as "Title, * (Company)" and then the resolved
		/// library's display name; returning true keeps the entry.
		/// </summary>
		public delegate bool BlacklistCallback(string stDisplayName);

		/// <summary>
		/// Tells UpdateFromToolStrip which control started the rebuild; None restores the stored
		/// options when the control loads.
		/// </summary>
		private enum ToolStripAction
		{
			None,
			FullTextSearch,
			CategoryView,
			ListView,
			Advanced,
		}

		#endregion

		#region Fields

		private FilterCallback _filterCallback;
		private BlacklistCallback _blacklistCallback;
		private ToolStripSpringTextBox _fullTextSearchTextBox;
		/// <summary>
		/// Re-entrancy guard: setting the search box text inside UpdateFromToolStrip raises
		/// TextChanged, and this flag makes that nested call return at once.
		/// </summary>
		private bool _updatingFromToolStrip;
		/// <summary>
		/// False until the first rebuild, which computes the starting column widths; later rebuilds
		/// keep whatever widths the user has set.
		/// </summary>
		private bool _adjustedColumnWidths;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="LibraryBrowserControl2"/> class.
		/// </summary>
		public LibraryBrowserControl2()
		{
			InitializeComponent();

			// Add a spring text box
			_fullTextSearchTextBox = new ToolStripSpringTextBox();
			_fullTextSearchTextBox.CueBannerText = Strings.SearchCue;
			_fullTextSearchTextBox.TextChanged += new EventHandler(OnFullTextSearchTextBoxTextChanged);
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
			// Inserted at index 0 so the search box comes before the buttons added by the
			// designer.
			_toolStrip.Items.Insert(0, _fullTextSearchTextBox);
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public void Initialize(FilterCallback filterCallback, BlacklistCallback blacklistCallback)
		{
			_filterCallback = filterCallback;
			_blacklistCallback = blacklistCallback;
		}

		/// <summary>
		/// Gets the currently selected library.
		/// </summary>
		/// <param name="libraryDisplayName">The selected libraries display name.</param>
		/// <param name="objectGuid">The GUID of the selected object (may be empty).</param>
		/// <returns><c>true</c> if a library is currently selected, <c>false</c> otherwise.</returns>
		public bool GetSelection(out string libraryDisplayName, out Guid objectGuid)
		{
			// Only a selection of exactly one node counts; the view allows multi-select, so two
			// selected nodes return false.
			TreeTableViewNode node = _resultView.SelectedNodes.Count == 1 ? _resultView.SelectedNodes[0] : null;
			AbstractLibraryBrowserTreeTableNode n = _resultView.GetModelNode(node) as AbstractLibraryBrowserTreeTableNode;
			if (n != null && n.LibraryDisplayName != null)
			{
				libraryDisplayName = n.LibraryDisplayName;
				objectGuid = n.ObjectGuid;
				return true;
			}
			else
			{
				libraryDisplayName = null;
				objectGuid = Guid.Empty;
				return false;
			}
		}

		/// <summary>
		/// Event indicating that the library selection has changed.
		/// </summary>
		public event EventHandler SelectionChanged;

		/// <summary>
		/// Event indicating that the user has double-clicked a node.
		/// </summary>
		public event EventHandler ItemDoubleClick;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Clears the search text, restores the button states from the options and builds the
			// first model.
			UpdateFromToolStrip(ToolStripAction.None);
		}

		private void UpdateFromToolStrip(ToolStripAction action)
		{
			if (_updatingFromToolStrip)
			{
				return;
			}

			// Prevents models from being built while the control is hosted in the designer.
			if (this.DesignMode)
			{ 
				return;
			}

			try
			{
				_updatingFromToolStrip = true;

				switch (action)
				{
					case ToolStripAction.None:
						_fullTextSearchTextBox.Text = String.Empty;
						_categoryViewButton.Checked = !OptionsHelper.LibraryBrowser2ListView;
						_listViewButton.Checked = OptionsHelper.LibraryBrowser2ListView;
						_advancedButton.Checked = OptionsHelper.LibraryBrowser2AdvancedLibraries;
						break;
					case ToolStripAction.FullTextSearch:
						// While the search text is not blank, neither view button is checked;
						// clearing the text checks again whichever view the options hold.
						_categoryViewButton.Checked = !OptionsHelper.LibraryBrowser2ListView && String.IsNullOrWhiteSpace(_fullTextSearchTextBox.Text);
						_listViewButton.Checked = OptionsHelper.LibraryBrowser2ListView && String.IsNullOrWhiteSpace(_fullTextSearchTextBox.Text);
						break;
					case ToolStripAction.CategoryView:
						_fullTextSearchTextBox.Text = String.Empty;
						OptionsHelper.LibraryBrowser2ListView = false;
						_categoryViewButton.Checked = true;
						_listViewButton.Checked = false;
						break;
					case ToolStripAction.ListView:
						_fullTextSearchTextBox.Text = String.Empty;
						OptionsHelper.LibraryBrowser2ListView = true;
						_categoryViewButton.Checked = false;
						_listViewButton.Checked = true;
						break;
					case ToolStripAction.Advanced:
						// The toggle is saved to the options at once, so the next load restores
						// it.
						OptionsHelper.LibraryBrowser2AdvancedLibraries = !OptionsHelper.LibraryBrowser2AdvancedLibraries;
						_advancedButton.Checked = OptionsHelper.LibraryBrowser2AdvancedLibraries;
						break;
				}
				// store column sizes because the rebuilding of the model could destroy them
				int width0;
				int width1;
				if (_adjustedColumnWidths)
				{
					width0 = _resultView.Columns[0].Width;
					width1 = _resultView.Columns[1].Width;
				}
				else
				{
					// Example: a view 400 wide with a 17-pixel scroll bar leaves 383, so the first
					// column gets 2*383/3-2 = 253 and the second gets 383/3-2 = 125.
					width0 = 2 * (_resultView.Width - SystemInformation.VerticalScrollBarWidth) / 3 - 2;
					width1 = (_resultView.Width - SystemInformation.VerticalScrollBarWidth) / 3 - 2;
					_adjustedColumnWidths = true;
				}
				try
				{
					this.Cursor = Cursors.WaitCursor;
					_resultView.BeginUpdate();
					AbstractLibraryBrowserTreeTableModel model;

					// Build new model
					if (String.IsNullOrWhiteSpace(_fullTextSearchTextBox.Text))
					{
						if (_listViewButton.Checked)
						{
							model = new ListViewLibraryBrowserTreeTableModel(_filterCallback, _blacklistCallback, _advancedButton.Checked,
								new Action(BeginUpdate), new Action(EndUpdate));
						}
						else
						{
							model = new CategoryViewLibraryBrowserTreeTableModel(_filterCallback, _blacklistCallback, _advancedButton.Checked,
								new Action(BeginUpdate), new Action(EndUpdate));
						}
					}
					else
					{
						FullTextSearchLibraryBrowserTreeTableModel fullTextModel = _resultView.Model as FullTextSearchLibraryBrowserTreeTableModel;
						// An existing search model is reused while the advanced flag is unchanged,
						// so typing only updates its search string and does not rebuild the model.
						if (fullTextModel == null || fullTextModel.Advanced != _advancedButton.Checked)
						{
							fullTextModel = new FullTextSearchLibraryBrowserTreeTableModel(_filterCallback, _blacklistCallback, _advancedButton.Checked,
								new Action(BeginUpdate), new Action(EndUpdate));
						}
						model = fullTextModel;
						fullTextModel.SetSearchString(_fullTextSearchTextBox.Text);
					}
					// Sets the highlight text on the column 0 renderer; it is empty whenever no
					// search is active.
					model.SetHighlightText(_fullTextSearchTextBox.Text);

					// Set new model
					_resultView.Model = model;
				}
				finally
				{
					// restore column widths
					_resultView.Columns[0].Width = width0;
					// Runs in finally, so the widths, the view update and the cursor are restored
					// even if building the model throws.
					_resultView.Columns[1].Width = width1;

					_resultView.EndUpdate();
					this.Cursor = Cursors.Default;
				}
			}
			finally
			{
				_updatingFromToolStrip = false;
			}
		}

		/// <summary>
		/// Passed to each model as a delegate, together with EndUpdate, so a model can wrap its own
		/// later changes in the same wait cursor and view suspension.
		/// </summary>
		private void BeginUpdate()
		{
			this.Cursor = Cursors.WaitCursor;
			_resultView.BeginUpdate();
		}

		private void EndUpdate()
		{
			_resultView.EndUpdate();
			this.Cursor = Cursors.Default;
		}

		private void OnFullTextSearchTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateFromToolStrip(ToolStripAction.FullTextSearch);
		}

		private void OnListViewButtonClick(object sender, EventArgs e)
		{
			UpdateFromToolStrip(ToolStripAction.ListView);
		}

		private void OnCategoryViewButtonClick(object sender, EventArgs e)
		{
			UpdateFromToolStrip(ToolStripAction.CategoryView);
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			// The designer enables the timer, and each tick is forwarded to the current model so
			// it can continue its own processing.
			AbstractLibraryBrowserTreeTableModel model = _resultView.Model as AbstractLibraryBrowserTreeTableModel;
			if (model != null)
			{
				model.HandleTimerTick();
			}
		}

		private void OnResultViewSelectionChanged(object sender, EventArgs e)
		{
			if (SelectionChanged != null)
			{ 
				// Raised with this control as sender, so handlers can call GetSelection on it.
				SelectionChanged(this, EventArgs.Empty);
			}
		}

		private void OnResultViewDoubleClick(object sender, EventArgs e)
		{
			if (ItemDoubleClick != null)
			{
				ItemDoubleClick(this, EventArgs.Empty);
			}
		}

		private void OnAdvancedButtonClick(object sender, EventArgs e)
		{
			UpdateFromToolStrip(ToolStripAction.Advanced);
		}

		internal void Cancel()
		{
			// Does nothing if the view has no model of the library browser type.
			AbstractLibraryBrowserTreeTableModel model = _resultView.Model as AbstractLibraryBrowserTreeTableModel;
			if (model != null)
			{ 
				model.Cancel();
			}
		}
	}
}
