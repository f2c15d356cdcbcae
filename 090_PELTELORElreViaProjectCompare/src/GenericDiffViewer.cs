/*
 * Implements an embedded diff viewer for any two objects by comparing the lines ObjectContent
 * makes of them. Initialize stores the two project handles, object GUIDs, labels and the
 * whitespace option, then runs a first comparison; UpdateContents compares again and fills the
 * two-column list. Navigation moves the list selection between runs of differing rows. Accepting
 * is all or nothing: AcceptBlock toggles a flag that greys the differing rows, and Finish with
 * commit copies the right object's content into the left one through the object manager, then
 * compares again.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Shows the lines of the archived values of two objects side by side, marked where they
	/// differ. The difference is accepted as a whole: committing gives the left object the values
	/// of the right one.
	/// </summary>
	internal class GenericDiffViewer : UserControl, IEmbeddedDiffViewer
	{
		private readonly ListView _list = new ListView();
		private int _nLeftProjectHandle;
		private Guid _leftObjectGuid;
		private int _nRightProjectHandle;
		private Guid _rightObjectGuid;
		private bool _bIgnoreWhitespace;
		private string _stLeftLabel;
		private string _stRightLabel;
		/// <summary>
		/// Starts empty, so the counts, navigation and CanAcceptBlock work before Initialize.
		/// </summary>
		private IDiffItem[] _diffItems = new IDiffItem[0];
		/// <summary>
		/// This is the pending acceptance: what IsDirty reports and what Finish commits.
		/// </summary>
		private bool _bAccepted;

		public GenericDiffViewer()
		{
			_list.View = View.Details;
			_list.FullRowSelect = true;
			_list.HideSelection = false;
			_list.MultiSelect = false;
			// Two columns, one for the left text and one for the right, with no header text.
			_list.Columns.Add(string.Empty, 400);
			_list.Columns.Add(string.Empty, 400);
			_list.Dock = DockStyle.Fill;
			Controls.Add(_list);
		}

		internal void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, string stLeftLabel, string stRightLabel)
		{
			_nLeftProjectHandle = nLeftProjectHandle;
			_leftObjectGuid = leftObjectGuid;
			_nRightProjectHandle = nRightProjectHandle;
			_rightObjectGuid = rightObjectGuid;
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_stLeftLabel = stLeftLabel;
			_stRightLabel = stRightLabel;
			// Initialize only compares; the list stays empty until UpdateContents or Finish fills
			// it.
			Compare(false);
		}

		internal IDiffItem[] DiffItems
		{
			get { return _diffItems; }
		}

		private void Compare(bool bOpposeChanges)
		{
			string[] left = ObjectContent.GetLines(APEnvironment.ObjectMgr.GetObjectToRead(_nLeftProjectHandle, _leftObjectGuid).Object);
			string[] right = ObjectContent.GetLines(APEnvironment.ObjectMgr.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid).Object);
			// The engine gets both line arrays, the whitespace option stored at Initialize and the
			// caller's bOpposeChanges; the two false arguments are always passed as they are.
			_diffItems = new DiffEngine().Compare(left, right, LineComparer.Singleton, _bIgnoreWhitespace, false, false, bOpposeChanges);
		}

		private void FillList()
		{
			_list.BeginUpdate();
			_list.Items.Clear();
			foreach (IDiffItem item in _diffItems)
			{
				// A missing line (null) shows as an empty cell.
				ListViewItem row = new ListViewItem(new[] { (string)item.LeftItem ?? string.Empty, (string)item.RightItem ?? string.Empty });
				// Green marks rows only on the left, blue rows only on the right and red changed
				// rows; equal rows keep the normal text colour.
				row.ForeColor = item.DiffState == DiffState.LeftOnly ? Color.Green
					: item.DiffState == DiffState.RightOnly ? Color.Blue
					: item.DiffState == DiffState.Different ? Color.Red
					: SystemColors.WindowText;
				// While the whole difference is accepted, every differing row is greyed.
				if (_bAccepted && item.DiffState != DiffState.Equal)
					row.BackColor = Color.LightGray;
				_list.Items.Add(row);
			}
			_list.EndUpdate();
		}

		public Control EmbeddedControl
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return null; }
		}

		public void UpdateContents(bool bOpposeChanges)
		{
			Compare(bOpposeChanges);
			FillList();
		}

		public void Finish(bool bCommit)
		{
			// Only an accepted difference is written. Finish without commit, or with nothing
			// accepted, just drops the acceptance and repaints.
			if (bCommit && _bAccepted)
			{
				IObjectManager om = APEnvironment.ObjectMgr;
				IMetaObject right = om.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid);
				// The right object is only read. The left one is taken for modification and is
				// handed back with SetObject on both success and failure.
				IMetaObject left = om.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
				try
				{
					ObjectContent.CopyContent(left.Object, right.Object);
					// Passing true keeps the copied content; on failure the catch hands the object
					// back with false instead and rethrows the exception.
					om.SetObject(left, true);
				}
				catch
				{
					om.SetObject(left, false);
					throw;
				}
			}
			_bAccepted = false;
			// After a commit the left object has changed, so the rows are computed again before
			// repainting; without a commit, the old rows are repainted.
			if (bCommit)
				Compare(false);
			FillList();
		}

		public bool IsDirty()
		{
			return _bAccepted;
		}

		private int SelectedIndex
		{
			// -1 stands for no selection.
			get { return _list.SelectedIndices.Count == 0 ? -1 : _list.SelectedIndices[0]; }
			set
			{
				_list.SelectedIndices.Clear();
				// Out-of-range values, including -1, just clear the selection.
				if (value >= 0 && value < _list.Items.Count)
				{
					_list.SelectedIndices.Add(value);
					_list.EnsureVisible(value);
				}
			}
		}

		/// <summary>The first row of the next (or previous) run of differing rows, -1 when there is none.</summary>
		private int NextDifference(int nDirection)
		{
			// With no selection, i is -1. Forward then starts at row 0, and backward starts after
			// the last row.
			int i = SelectedIndex;
			if (nDirection > 0)
			{
				// Moving forward first skips the rest of the run the selection is in, so the
				// selected run is never returned again. For example, with rows E D D E D E and row
				// 1 selected, rows 1 and 2 are skipped and row 4 is returned.
				while (i >= 0 && i < _diffItems.Length && _diffItems[i].DiffState != DiffState.Equal)
					i++;
				for (i = Math.Max(i, 0); i < _diffItems.Length; i++)
				{
					if (_diffItems[i].DiffState != DiffState.Equal)
						return i;
				}
				return -1;
			}
			// Backward, a row counts only where its run starts (the first row, or a row after an
			// equal one). For example, with rows E D D E D E and row 4 selected, rows 3 and 2 fail
			// and row 1 is returned. With row 2 selected, row 1 is returned.
			for (i = (i < 0 ? _diffItems.Length : i) - 1; i >= 0; i--)
			{
				if (_diffItems[i].DiffState != DiffState.Equal && (i == 0 || _diffItems[i - 1].DiffState == DiffState.Equal))
					return i;
			}
			return -1;
		}

		public bool CanNextDiff
		{
			// Each check runs the search again from the current selection.
			get { return NextDifference(1) >= 0; }
		}

		public void NextDiff()
		{
			SelectedIndex = NextDifference(1);
		}

		public bool CanPreviousDiff
		{
			get { return NextDifference(-1) >= 0; }
		}

		public void PreviousDiff()
		{
			SelectedIndex = NextDifference(-1);
		}

		public bool CanAcceptBlock
		{
			get { return _diffItems.Any(i => i.DiffState != DiffState.Equal); }
		}

		/// <summary>Accepts the right object as a whole (or takes that back).</summary>
		public void AcceptBlock()
		{
			// A second call takes the acceptance back; with no differing rows the flag stays
			// false.
			_bAccepted = !_bAccepted && CanAcceptBlock;
			FillList();
		}

		public bool CanAcceptSingle
		{
			// Single-row and property acceptance are not offered; the whole object is the unit of
			// acceptance.
			get { return false; }
		}

		public void AcceptSingle()
		{
		}

		public bool CanAcceptProperties
		{
			get { return false; }
		}

		public void AcceptProperties()
		{
		}

		public bool CanOpposeChanges
		{
			// Opposing changes is always offered; the flag reaches the engine through
			// UpdateContents.
			get { return true; }
		}

		public string LeftLabel
		{
			get { return _stLeftLabel; }
		}

		public string RightLabel
		{
			get { return _stRightLabel; }
		}

		public bool CanHandleIgnoreWhitespace
		{
			// Whitespace can be ignored because the option is passed to the engine; comments and
			// properties cannot be ignored.
			get { return true; }
		}

		public bool CanHandleIgnoreComments
		{
			get { return false; }
		}

		public bool CanHandleIgnoreProperties
		{
			get { return false; }
		}

		public int AdditionsCount
		{
			// The counts come from the rows of the last comparison: left-only rows count as
			// additions, right-only rows as deletions and differing rows as changes.
			get { return _diffItems.Count(i => i.DiffState == DiffState.LeftOnly); }
		}

		public int DeletionsCount
		{
			get { return _diffItems.Count(i => i.DiffState == DiffState.RightOnly); }
		}

		public int ChangesCount
		{
			get { return _diffItems.Count(i => i.DiffState == DiffState.Different); }
		}
	}
}
