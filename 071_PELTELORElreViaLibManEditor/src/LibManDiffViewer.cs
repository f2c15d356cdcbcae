/*
 * Hosts the library comparison inside the embedded diff viewer framework. The factory accepts
 * library manager objects without embedded objects and creates a viewer that only stores the
 * project handles, object GUIDs and labels. UpdateContents then reads both objects, builds a
 * LibManDiffModel and shows it. The user steps between differing rows, toggles accept states on
 * selected rows or opens a modal property comparison for changed rows, and Finish writes the
 * decided rows into the left object. Blocks, property acceptance and the ignore options are
 * reported as unsupported.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.LibManEditor
{
	public class LibManDiffViewer : UserControl, IEmbeddedDiffViewer2
	{
		private LibManDiffModel _diffModel;

		public LibManDiffViewer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only stores the arguments; nothing is read until UpdateContents is called.
		/// </summary>
		internal void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, string stLeftLabel, string stRightLabel)
		{
			_nLeftProjectHandle = nLeftProjectHandle;
			_leftObjectGuid = leftObjectGuid;
			_nRightProjectHandle = nRightProjectHandle;
			_rightObjectGuid = rightObjectGuid;
			_stLeftLabel = stLeftLabel;
			_stRightLabel = stRightLabel;
		}

		/// <summary>
		/// Rebuilds the model from freshly read objects each time, discarding accept states set on
		/// the previous model. The first row is selected and focused so diff navigation has a
		/// starting point.
		/// </summary>
		public void UpdateContents(bool bOpposeChanges)
		{
			ILibManObject lmoLeft = APEnvironment.ObjectMgr.GetObjectToRead(_nLeftProjectHandle, _leftObjectGuid).Object as ILibManObject;
			ILibManObject lmoRight = APEnvironment.ObjectMgr.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid).Object as ILibManObject;

			_diffModel = new LibManDiffModel(lmoLeft, lmoRight);
			_diffView.Model = _diffModel;
			UpdateColumnWidths();

			_diffView.Focus();
			if (_diffView.Nodes.Count > 0)
			{
				_diffView.Nodes[0].Selected = true;
				_diffView.Nodes[0].Focus(0);
			}
		}

		/// <summary>
		/// Changes the stored left object only when committing with at least one decided row.
		/// SetObject sits in finally so the object fetched for modifying is handed back even if
		/// applying throws.
		/// </summary>
		public void Finish(bool bCommit)
		{
			if (bCommit && IsDirty())
			{
				IMetaObject mob = null;

				try
				{
					mob = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
					ILibManObject lmo = mob.Object as ILibManObject;

					_diffModel.ApplyAcceptions(lmo);
				}
				finally
				{
					if (mob != null)
						APEnvironment.ObjectMgr.SetObject(mob, true, null);
				}
			}
		}


		#region IEmbeddedDiffViewer Members

		public Control EmbeddedControl
		{
			get
			{
				return this;
			}
		}

		public Control[] Panes
		{
			get
			{
				return new Control[] { _diffView };
			}
		}

		/// <summary>
		/// Needs exactly one selected row; with none or several it reports false.
		/// </summary>
		public bool CanNextDiff
		{
			get
			{
				if (_diffModel == null)
					return false;

				LibManDiffNode node = SingleSelectedNode;
				return node != null && _diffModel.GetNextDiff(node) != null;
			}
		}

		public void NextDiff()
		{
			// When no further diff exists, the setter receives null and the selection stays as it
			// was.
			if (_diffModel != null)
				SingleSelectedNode = _diffModel.GetNextDiff(SingleSelectedNode);
		}

		public bool CanPreviousDiff
		{
			get
			{
				if (_diffModel == null)
					return false;

				LibManDiffNode node = SingleSelectedNode;
				return node != null && _diffModel.GetPreviousDiff(node) != null;
			}
		}

		public void PreviousDiff()
		{
			if (_diffModel != null)
				SingleSelectedNode = _diffModel.GetPreviousDiff(SingleSelectedNode);
		}

		public bool CanAcceptBlock
		{
			get
			{
				return false;
			}
		}

		public void AcceptBlock()
		{
			// NOOP
		}

		/// <summary>
		/// True if any selected row is an Addition, Deletion or Change; Equal rows cannot be
		/// accepted.
		/// </summary>
		public bool CanAcceptSingle
		{
			get
			{
				foreach (TreeTableViewNode tableViewNode in _diffView.SelectedNodes)
				{
					LibManDiffNode node = _diffView.GetModelNode(tableViewNode) as LibManDiffNode;
					if (node != null)
					{
						if (node.DiffState == DiffState.Addition || node.DiffState == DiffState.Deletion || node.DiffState == DiffState.Change)
							return true;
					}
				}

				return false;
			}
		}
		
		/// <summary>
		/// Toggles each selected non-Equal row between Accepted and Undecided; any state other than
		/// Accepted becomes Accepted.
		/// </summary>
		public void AcceptSingle()
		{
			foreach (TreeTableViewNode tableViewNode in _diffView.SelectedNodes)
			{
				LibManDiffNode node = _diffView.GetModelNode(tableViewNode) as LibManDiffNode;
				if (node != null)
				{
					if (node.DiffState == DiffState.Addition || node.DiffState == DiffState.Deletion || node.DiffState == DiffState.Change)
					{
						if (node.AcceptState == AcceptState.Accepted)
							node.AcceptState = AcceptState.Undecided;
						else
							node.AcceptState = AcceptState.Accepted;
					}
				}
			}
		}

		public bool CanAcceptProperties
		{
			get
			{
				return false;
			}
		}
		
		public void AcceptProperties()
		{
			// NOOP
		}

		public bool CanOpposeChanges
		{
			get
			{
				return false;
			}
		}
		
		public string LeftLabel
		{
			get
			{
				return _stLeftLabel;
			}
		}

		public string RightLabel
		{
			get
			{
				return _stRightLabel;
			}
		}

		public bool CanHandleIgnoreWhitespace
		{
			get
			{
				return false;
			}
		}

		public bool CanHandleIgnoreComments
		{
			get
			{
				return false;
			}
		}

		public bool CanHandleIgnoreProperties
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		/// Counts come from the model built by the last UpdateContents and read 0 before the first
		/// one.
		/// </summary>
		public int AdditionsCount
		{
			get
			{
				return _diffModel == null ? 0 : _diffModel.AdditionsCount;
			}
		}

		public int DeletionsCount
		{
			get
			{
				return _diffModel == null ? 0 : _diffModel.DeletionsCount;
			}
		}

		public int ChangesCount
		{
			get
			{
				return _diffModel == null ? 0 : _diffModel.ChangesCount;
			}
		}

		public bool IsDirty()
		{
			return _diffModel != null && _diffModel.IsDirty();
		}

		#endregion

		/// <summary>
		/// Loads the system information icon into the info panel once the control is loaded.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_infoPictureBox.Image = Bitmap.FromHicon(SystemIcons.Information.Handle);
		}

		/// <summary>
		/// In two-column mode each column gets half the width, and the right one also loses the
		/// border, the vertical scrollbar and 4 more pixels. For example, a 600 px view with a 1 px
		/// border and a 17 px scrollbar gives 300 and 278.
		/// </summary>
		private void UpdateColumnWidths()
		{
			if (_diffView.Columns.Count == 2)
			{
				_diffView.Columns[0].Width = _diffView.Width / 2;
				_diffView.Columns[1].Width = _diffView.Width / 2 - SystemInformation.BorderSize.Width -
					SystemInformation.VerticalScrollBarWidth - 4;
			}
			else if (_diffView.Columns.Count == 1)
			{
				_diffView.Columns[0].Width = _diffView.Width - SystemInformation.BorderSize.Width -
					SystemInformation.VerticalScrollBarWidth - 4;
			}
		}

		/// <summary>
		/// Recomputes the widths on every resize of the view.
		/// </summary>
		private void _diffView_SizeChanged(object sender, EventArgs e)
		{
			UpdateColumnWidths();
		}

		/// <summary>
		/// The getter yields the model row only when exactly one row is selected. The setter
		/// ignores null and rows without a view node; otherwise it selects, focuses and scrolls to
		/// the row.
		/// </summary>
		private LibManDiffNode SingleSelectedNode
		{
			get
			{
				return _diffView.SelectedNodes.Count == 1 ?
						_diffView.GetModelNode(_diffView.SelectedNodes[0]) as LibManDiffNode :
						null;
			}
			set
			{
				if (value != null)
				{
					TreeTableViewNode viewNode = _diffView.GetViewNode(value);
					if (viewNode != null)
					{
						viewNode.Selected = true;
						viewNode.Focus(0);
						viewNode.EnsureVisible(0);
					}
				}
			}
		}

		private void _diffView_DoubleClick(object sender, EventArgs e)
		{
			MaybeDisplayProperties();
		}

		private void _diffView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				MaybeDisplayProperties();
		}

		/// <summary>
		/// Opens a modal dialog comparing the two items' properties, only for a single selected
		/// Change row, the only kind that has both items.
		/// </summary>
		private void MaybeDisplayProperties()
		{
			if (SingleSelectedNode == null || SingleSelectedNode.DiffState != DiffState.Change)
				return;

			LibManPropertiesDiffViewer viewer = new LibManPropertiesDiffViewer();
			viewer.Initialize(SingleSelectedNode.LeftItem, _stLeftLabel, SingleSelectedNode.RightItem, _stRightLabel);
			viewer.ShowDialog(this);
		}


		#region IEmbeddedDiffViewer2 Members

		/// <summary>
		/// Unlike the members above, this and SingleColumnDisplay and IsEverythingAccepted assume
		/// UpdateContents has already built the model.
		/// </summary>
		public void SetAllAcceptStates(AcceptState acceptState)
		{
			_diffModel.SetAllAccepted(acceptState);
		}

		public bool SingleColumnDisplay
		{
			get
			{
				return _diffModel.SingleColumnDisplay;
			}
			set
			{
				_diffModel.SingleColumnDisplay = value;
			}
		}

		public AcceptState? CurrentAcceptState
		{
			get
			{
				if (_diffModel == null)
					return null;

				LibManDiffNode node = SingleSelectedNode;
				if (node == null)
					return null;

				return node.AcceptState;
			}
		}

		public DiffState? CurrentDiffState
		{
			get
			{
				if (_diffModel == null)
					return null;

				LibManDiffNode node = SingleSelectedNode;
				if (node == null)
					return null;

				return node.DiffState;
			}
		}

		public bool IsEverythingAccepted()
		{
			return _diffModel.IsEverythingAccepted();
		}

		public void SetBlockAcceptState(AcceptState state)
		{
			// no blocks
		}


		/// <summary>
		/// Only Undecided and Accepted are valid here; selected Equal rows are left alone.
		/// </summary>
		public void SetSingleAcceptState(AcceptState state)
		{
			if (state != AcceptState.Undecided && state != AcceptState.Accepted)
				throw new ArgumentException("state");

			foreach (TreeTableViewNode tableViewNode in _diffView.SelectedNodes)
			{
				LibManDiffNode node = _diffView.GetModelNode(tableViewNode) as LibManDiffNode;
				if (node != null)
				{
					if (node.DiffState == DiffState.Addition || node.DiffState == DiffState.Deletion || node.DiffState == DiffState.Change)
						node.AcceptState = state;
				}
			}
		}

		/// <summary>
		/// Two columns are reported as Unified, and so is the state before any model exists.
		/// </summary>
		public DiffDisplayMode CurrentDisplayMode
		{
			get
			{
				if (_diffModel == null)
					return DiffDisplayMode.Unified;

				return _diffModel.SingleColumnDisplay ? DiffDisplayMode.SingleColumn : DiffDisplayMode.Unified;
			}
		}

		public DiffDisplayMode SupportedDisplayModes
		{
			get
			{
				return DiffDisplayMode.SingleColumn | DiffDisplayMode.Unified;
			}
		}

		/// <summary>
		/// If both flags are set, single-column wins.
		/// </summary>
		public void SetDisplayMode(DiffDisplayMode mode)
		{
			if (_diffModel == null)
				return;

			_diffModel.SingleColumnDisplay = mode.HasFlag(DiffDisplayMode.SingleColumn);
		}

		/// <summary>
		/// Returns how many rows of that diff state are still undecided, or null before a model
		/// exists.
		/// </summary>
		public int? GetAcceptionCount(DiffState state)
		{
			if (_diffModel == null)
				return null;

			return _diffModel.GetAcceptionCount(state);
		}

		#endregion





		#region body

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Designer-generated layout; sizes and positions come from the resources, and the resize,
		/// double-click and key handlers are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibManDiffViewer));
			this._infoPanel = new System.Windows.Forms.Panel();
			this._infoLabel = new System.Windows.Forms.Label();
			this._infoPictureBox = new System.Windows.Forms.PictureBox();
			this._diffView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._infoPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._infoPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _infoPanel
			// 
			this._infoPanel.Controls.Add(this._infoLabel);
			this._infoPanel.Controls.Add(this._infoPictureBox);
			resources.ApplyResources(this._infoPanel, "_infoPanel");
			this._infoPanel.Name = "_infoPanel";
			// 
			// _infoLabel
			// 
			resources.ApplyResources(this._infoLabel, "_infoLabel");
			this._infoLabel.Name = "_infoLabel";
			// 
			// _infoPictureBox
			// 
			resources.ApplyResources(this._infoPictureBox, "_infoPictureBox");
			this._infoPictureBox.Name = "_infoPictureBox";
			this._infoPictureBox.TabStop = false;
			// 
			// _diffView
			// 
			this._diffView.BackColor = System.Drawing.SystemColors.Window;
			this._diffView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._diffView, "_diffView");
			this._diffView.DoNotShrinkColumnsAutomatically = false;
			this._diffView.GridLines = false;
			this._diffView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._diffView.HideSelection = false;
			this._diffView.ImmediateEdit = false;
			this._diffView.Indent = 20;
			this._diffView.KeepColumnWidthsAdjusted = false;
			this._diffView.Model = null;
			this._diffView.MultiSelect = false;
			this._diffView.Name = "_diffView";
			this._diffView.OpenEditOnDblClk = false;
			this._diffView.ReadOnly = false;
			this._diffView.Scrollable = true;
			this._diffView.ShowLines = false;
			this._diffView.ShowPlusMinus = false;
			this._diffView.ShowRootLines = false;
			this._diffView.SizeChanged += new System.EventHandler(this._diffView_SizeChanged);
			this._diffView.DoubleClick += new System.EventHandler(this._diffView_DoubleClick);
			this._diffView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._diffView_KeyDown);
			// 
			// LibManDiffViewer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._diffView);
			this.Controls.Add(this._infoPanel);
			this.Name = "LibManDiffViewer";
			this._infoPanel.ResumeLayout(false);
			this._infoPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._infoPictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region members

		/// <summary>
		/// Set by Initialize and read by UpdateContents, Finish and the label properties.
		/// </summary>
		private int _nLeftProjectHandle;
		private Guid _leftObjectGuid;
		private int _nRightProjectHandle;
		private Guid _rightObjectGuid;
		private string _stLeftLabel;
		private string _stRightLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel _infoPanel;
		private System.Windows.Forms.Label _infoLabel;
		private System.Windows.Forms.PictureBox _infoPictureBox;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _diffView;

		#endregion
		#endregion



	}


	[TypeGuid("{36704421-46FA-44ad-917C-C3F8DBFA580A}")]
	public class LibManDiffViewerFactory : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		/// <summary>
		/// Takes any type implementing ILibManObject, but only when no embedded object types are
		/// given.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return objectType != null && typeof(ILibManObject).IsAssignableFrom(objectType) &&
				(embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
		}

		/// <summary>
		/// The viewer comes back empty; the caller still has to call UpdateContents before it shows
		/// anything.
		/// </summary>
		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid,
		                                           int nRightProjectHandle, Guid rightObjectGuid,
		                                           bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
		                                           string stLeftLabel, string stRightLabel)
		{
			LibManDiffViewer viewer = new LibManDiffViewer();
			viewer.Initialize(nLeftProjectHandle, leftObjectGuid,
				nRightProjectHandle, rightObjectGuid,
				stLeftLabel, stRightLabel);
			return viewer;
		}

		#endregion
	}
}
