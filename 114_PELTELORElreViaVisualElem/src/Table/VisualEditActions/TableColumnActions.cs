using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.VisualArea;


namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
	/// <summary>
	/// Abstract base class for Actions on columns
	/// </summary>
	internal abstract class AbstractTableColumnAction:IUndoableAction
	{
		/// <summary>
		/// VisualElem referenced through this action.
		/// </summary>
		protected GenericVisualElem _visualElem;

		#region Columnactions

		#region Redo
		/// <summary>
		/// Executes the column actions in a strict order
		/// </summary>
		/// <returns> IVisualElem</returns>
		public object Redo()
		{
			// Both arrays are filled by the derived action; the base-column array is walked
			// without a null check, so it must never come back empty or null. CreateArray returns
			// null for an empty list.
			IColumnAction[] columnActions=null;
			IColumnAction[] columnActionsTemplate=null;

			// The action arrays are built before anything changes, because the derived builders
			// read the current use-template flags to decide which template steps to emit.
			DetermineRedoActions(out columnActions, out columnActionsTemplate);

			int iFirstAffectedColumnIndex=0;
			int iLastAffectedColumnIndex=0;

			// Unchanged template subelements are those outside this range. The range must cover
			// every column index the actions touch, or stale templates for moved columns survive
			// the merge.
			DetermineAffectedColumnsRangeRedo(out iFirstAffectedColumnIndex, out iLastAffectedColumnIndex);

			ProcessColumns(columnActions, 
				columnActionsTemplate, 
				iFirstAffectedColumnIndex, 
				iLastAffectedColumnIndex, 
				true);

			return _visualElem;
		}
		#endregion //Redo

		#region Undo

		/// <summary>
		/// Undos the columnactions in a strict order
		/// </summary>
		/// <returns> IVisualElem</returns>
		public object Undo()
		{
			IColumnAction[] columnActions=null;
			IColumnAction[] columnActionsTemplate=null;

			// Undo runs the inverse action list against the state left by Redo, so Redo and Undo
			// must stay exact mirrors of each other.
			DetermineUndoActions(out columnActions, out columnActionsTemplate);

			int iFirstAffectedColumnIndex=0;
			int iLastAffectedColumnIndex=0;

			// The undo range can differ from the redo range, for example when the undo has to
			// cover a column that only exists after the redo.
			DetermineAffectedColumnsRangeUndo(out iFirstAffectedColumnIndex, out iLastAffectedColumnIndex);

			ProcessColumns(columnActions, 
				columnActionsTemplate, 
				iFirstAffectedColumnIndex, 
				iLastAffectedColumnIndex, 
				false);

			return _visualElem;
		}
		#endregion //Undo

		/// <summary>
		/// Description of the action, always empty.
		/// </summary>
		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Column actions are never merged.
		/// </summary>
		/// <param name="action">Action to merge.</param>
		/// <returns>Always false.</returns>
		public bool Merge(IUndoableAction action)
		{
			return false;
		}

		#region Abstract Undo/Redo helper methods
		/// <summary>
		/// Determines column range affected by the redo of the action.
		/// </summary>
		/// <param name="iFirstAffectedColumnIndex">Out, index of first affected column.</param>
		/// <param name="iLastAffectedColumnIndex">Out, index of last affected column.</param>
		internal abstract void DetermineAffectedColumnsRangeRedo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex);
		/// <summary>
		/// Determines column range affected by the undo of the action.
		/// </summary>
		/// <param name="iFirstAffectedColumnIndex">Out, index of first affected column.</param>
		/// <param name="iLastAffectedColumnIndex">Out, index of last affected column.</param>
		internal abstract void DetermineAffectedColumnsRangeUndo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex);
		/// <summary>
		/// Determines redo action arrays that modify the base column configuration or templates, according to the derived action.
		/// </summary>
		/// <param name="columnActions">Out, column action array that modifies the base columns configuration.</param>
		/// <param name="columnActionsTemplate">Out, column action array that modifies the column templates</param>
		internal abstract void DetermineRedoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate);
		/// <summary>
		/// Determines undo action arrays that modify the base column configuration or templates, according to the derived action.
		/// </summary>
		/// <param name="columnActions">Out, column action array that modifies the base columns configuration.</param>
		/// <param name="columnActionsTemplate">Out, column action array that modifies the column templates</param>
		internal abstract void DetermineUndoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate);
		#endregion //Abstract Undo/Redo helper methods

		#region Helper methods

		/// <summary>
		/// Checks if use-template is selected for column with the given index.
		/// </summary>
		/// <param name="iColIndex">Index of column.</param>
		/// <returns>Use-template flag.</returns>
		protected bool IsTemplateSelected(int iColIndex)
		{
			bool bUseTemplate = false;
			if(null != _visualElem)
			{
				string sPathToSelCol = string.Format("Columns.Column.[{0}].UseTemplate", iColIndex);
                IVisualElemMember member = _visualElem.GetVisualElemMember(sPathToSelCol);
                if (null != member && null != member.Value && member.Value is bool)
                {
                    bUseTemplate = (bool)member.Value;
                }
			}
			return bUseTemplate;
		}

		/// <summary>
		/// Gets the index of the column out of the template key.
		/// </summary>
		/// <param name="stTemplateKey">Dynamical template key.</param>
		/// <returns>Index of column.</returns>
		private int GetColumnIndex(string stTemplateKey)
		{
			int iIndex = -1;
			// A key such as "Col[3].X" splits into "Col", "3" and ".X", so the index is the second
			// part. If there are no brackets or the text is not a number, the result is -1.
			string[] splits = stTemplateKey.Split(new char[] { '[', ']' });
			if (splits.Length > 2)
			{
				try
				{
					iIndex = int.Parse(splits[1]);
				}
				catch
				{}
			}
			return iIndex;
		}

		/// <summary>
		/// Creates a column action array from a column action list.
		/// </summary>
		/// <param name="list">List of column actions.</param>
		/// <returns>Column action array.</returns>
		protected IColumnAction[] CreateArray(List<IColumnAction> list)
		{
			IColumnAction[] columnArray = null;
			if (list.Count > 0)
			{
				columnArray = new IColumnAction[list.Count];
				list.CopyTo(columnArray);
			}
			return columnArray;
		}
		#endregion Helper Methods

		/// <summary>
		/// Collects the template subelements whose key index lies outside the changed range; these
		/// are carried over untouched by MergeSubelements.
		/// </summary>
		private Hashtable GetUnchangedTemplateSubelements(int iFirstChangedColumnIndex, int iLastChangedColumnIndex)
		{
			Hashtable unchangedSubElements = new Hashtable();

			Hashtable subElements = _visualElem.GetSubElementsHashtable();

			string sKey = null;
			int iSubElemIndex = 0;

			// The bounds are normalised so that a move from a right column to a left one, which
			// passes the source above the target, still yields a valid range.
			int iFirst = Math.Min(iFirstChangedColumnIndex, iLastChangedColumnIndex);
			int iLast = Math.Max(iFirstChangedColumnIndex, iLastChangedColumnIndex);

			foreach(Object objKey in subElements.Keys)
			{
				if (objKey is string)
				{
					sKey = (string)objKey;
					iSubElemIndex = GetColumnIndex(sKey);
					// Keys without a bracketed index give -1. They fall below any non-negative
					// first index and are always kept.
					if ((iSubElemIndex < iFirst) || (iLast < iSubElemIndex))
					{
						unchangedSubElements.Add(objKey, subElements[objKey]);
					}
				}
			}
			return unchangedSubElements;
		}

		/// <summary>
		/// Rebuilds the subelement table in place: entries outside the changed range first, then
		/// the freshly produced ones. The table object itself is kept because the visual element
		/// holds the reference.
		/// </summary>
		protected void MergeSubelements(Hashtable newSubelements, int iFirstChangedColumnIndex, int iLastChangedColumnIndex)
		{
			Hashtable unchangedSubelements = GetUnchangedTemplateSubelements(iFirstChangedColumnIndex, iLastChangedColumnIndex);

			Hashtable subElements = _visualElem.GetSubElementsHashtable();

			subElements.Clear();

			if (null != unchangedSubelements)
			{
				foreach (Object objKey in unchangedSubelements.Keys)
				{
					subElements.Add(objKey, unchangedSubelements[objKey]);
				}
			}

			if (null != newSubelements)
			{
				foreach (Object objKey in newSubelements.Keys)
				{
					// If a key is already present, the unchanged entry wins over the new one,
					// because Hashtable.Add would throw on a duplicate key.
					if (!subElements.ContainsKey(objKey))
					{
						subElements.Add(objKey, newSubelements[objKey]);
					}
				}
			}
		}

		/// <summary>
		/// Executes the column actions.
		/// </summary>
		/// <param name="columnActions">Actions that modify the base column configuration.</param>
		/// <param name="columnActionsTemplate">Actions that modify the column templates.</param>
		/// <param name="iFirstAffectedColumnIndex">Index of first affected column.</param>
		/// <param name="iLastAffectedColumnIndex">Index of last affected column.</param>
		/// <param name="bRedo">Flag indicates redo execution.</param>
		protected virtual void ProcessColumns(
			IColumnAction[] columnActions, 
			IColumnAction[] columnActionsTemplate, 
			int iFirstAffectedColumnIndex, 
			int iLastAffectedColumnIndex, 
			bool bRedo)
		{
			ColumnConfiguration origConfig = null;

			// Each action receives the configuration returned by the previous one. This lets a
			// read action hand its column to a later write or append, so the order of the array is
			// significant.
			for (int i = 0; i < columnActions.Length; ++i)
			{
				origConfig = columnActions[i].Execute(_visualElem, origConfig, null);
			}

			if ((null != columnActionsTemplate) && (0 != columnActionsTemplate.Length))
			{
				Hashtable newSubelements = new Hashtable();

				// Template actions start a fresh chain. A configuration read by a base-column
				// action must not leak into the template chain.
				origConfig = null;

				for (int i = 0; i < columnActionsTemplate.Length; ++i)
				{
					// Template actions collect their results into newSubelements rather than
					// writing the table directly. The merge afterwards replaces the whole affected
					// range at once.
					origConfig = columnActionsTemplate[i].Execute(_visualElem, origConfig, newSubelements);
				}

				MergeSubelements(newSubelements, iFirstAffectedColumnIndex, iLastAffectedColumnIndex);
			}

			// Change notification and the property tree rebuild run once, after both base columns
			// and templates are final.
			_visualElem.OnElementChanged();
			_visualElem.CreatePropertyTree();
		}

		#endregion ColumnActions
	}

	/// <summary>
	/// Handles the delete column action.
	/// </summary>
	internal sealed class TableColumnDeleteAction : AbstractTableColumnAction
	{
		private int _iDeleteColIndex = 0;
		private int _iCountCols = 0;
		private ColumnConfiguration _deletedColumnConfiguration = null;
		private ColumnConfiguration _deletedColumnTemplateConfiguration = null;

		/// <summary>
		/// Constructor with delete context.
		/// </summary>
		/// <param name="visualElem">VisualElem referenced through this action.</param>
		/// <param name="iDeleteColIndex">Index of column to be deleted.</param>
		/// <param name="iCountCols">Column count before delete.</param>
		internal TableColumnDeleteAction(GenericVisualElem visualElem, int iDeleteColIndex, int iCountCols)
		{
			_visualElem = visualElem;
			_iDeleteColIndex = iDeleteColIndex;
			_iCountCols = iCountCols;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		protected override void ProcessColumns(IColumnAction[] columnActions, IColumnAction[] columnActionsTemplate, int iFirstAffectedColumnIndex, int iLastAffectedColumnIndex, bool bRedo)
		{
			// The deleted column is read before base processing, because the shift steps overwrite
			// it. Undo later writes this saved configuration back. This only happens on redo, so a
			// repeated redo refreshes it.
			if (bRedo)
			{
				IColumnAction readAction = new ColumnReadAction(_iDeleteColIndex);
				_deletedColumnConfiguration = readAction.Execute(_visualElem, null, null);
				// The template configuration is captured only when the column uses a template.
				// Otherwise it stays null and undo emits no template write.
				if (IsTemplateSelected(_iDeleteColIndex))
				{
					readAction = new ColumnTemplateReadAction(_iDeleteColIndex);
					_deletedColumnTemplateConfiguration = readAction.Execute(_visualElem, null, null);
				}
			}
			base.ProcessColumns(columnActions, columnActionsTemplate, iFirstAffectedColumnIndex, iLastAffectedColumnIndex, bRedo);
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeRedo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iDeleteColIndex;
			// Deleting shifts every column right of the deleted one, so the range runs to the old
			// last index. Example: 5 columns, delete index 1, range 1..4.
			iLastAffectedColumnIndex = _iCountCols-1;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeUndo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iDeleteColIndex;
			iLastAffectedColumnIndex = _iCountCols-1;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineRedoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActionsDelete();
			columnActionsTemplate = DetermineColumnActionsDeleteTemplate();
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineUndoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActionsInsert();
			columnActionsTemplate = DetermineColumnActionsInsertTemplate();
		}

		#region Private methods

		/// <summary>
		/// Determines the column actions to be executed at delete action. 
		/// </summary>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsDelete()
		{
			// Columns are shifted left by copying, not removed in the middle. Example: 5 columns,
			// delete 1: copy 2 to 1, 3 to 2, 4 to 3, then delete 4.
			List<IColumnAction> list= new List<IColumnAction>();

			int iLastColIndex=_iCountCols - 1;

			for (int iIndex = _iDeleteColIndex; iIndex < iLastColIndex; iIndex++)
			{
				// copy column on right to actual column
				list.Add(new ColumnCopyAction(iIndex+1, iIndex));
			}

			// Always one delete of the last column, so the list is never empty even when the last
			// column itself is deleted.
			list.Add(new ColumnDeleteAction(iLastColIndex));

			return CreateArray(list);
		}

		/// <summary>
		/// Determines the column template actions to be executed at delete action. 
		/// </summary>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsDeleteTemplate()
		{
			List<IColumnAction> columnActions = new List<IColumnAction>();

			int iLastColIndex = _iCountCols - 1;

			// Only columns that use a template have one to move. Columns without a template are
			// skipped, and their slot is left to the merge step.
			for (int iIndex = _iDeleteColIndex; iIndex < iLastColIndex; iIndex++)
			{
				// copy column configuration.
				if (IsTemplateSelected(iIndex+1))
				{
					// copy column on right to actual column
					columnActions.Add(new ColumnTemplateCopyAction(iIndex+1, iIndex));
				}
			}

			// remove column to actual position
			if (IsTemplateSelected(iLastColIndex))
			{
				columnActions.Add(new ColumnTemplateDeleteAction(iLastColIndex));
			}

			return CreateArray(columnActions);
		}

		/// <summary>
		/// Determines the column actions to be executed at undo of delete action (add column).
		/// </summary>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsInsert()
		{
			// This rebuilds the delete in reverse. The last column is read and appended at the old
			// count, the columns are shifted right, and then the saved column is written into the
			// freed slot.
			List<IColumnAction> list= new List<IColumnAction>();

			int iLastColIndex=_iCountCols - 1;

			// The read result is passed to the append through the configuration chain, so the new
			// last column starts as a copy of the current last one.
			list.Add(new ColumnReadAction(iLastColIndex));

			list.Add(new ColumnAppendAction(iLastColIndex+1));

			// Copying runs from right to left so that no column is overwritten before it has been
			// copied on. Example: count 5, deleted 1: append 4 as 5? No, indices 4, then copy 3 to
			// 4 and 2 to 3... down to 1 to 2, then write 1.
			for (int iIndex = iLastColIndex; iIndex > _iDeleteColIndex; iIndex--)
			{
				// copy rest of columns to right
				list.Add(new ColumnCopyAction(iIndex-1, iIndex));
			}

			list.Add(new ColumnWriteAction(_iDeleteColIndex, _deletedColumnConfiguration));

			return CreateArray(list);
		}

		/// <summary>
		/// Determines the column template actions to be executed at undo of delete action (add column). 
		/// </summary>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsInsertTemplate()
		{
			List<IColumnAction> columnActions = new List<IColumnAction>();
			int iLastColIndex=_iCountCols - 1;

			// insert column configuration.
			if (IsTemplateSelected(iLastColIndex))
			{
				columnActions.Add(new ColumnTemplateReadAction(iLastColIndex));
				columnActions.Add(new ColumnTemplateCreateAction(iLastColIndex + 1));
			}

			for (int iIndex = iLastColIndex; iIndex > _iDeleteColIndex; iIndex--)
			{
				// copy rest of columns to right
				if (IsTemplateSelected(iIndex - 1))
				{
					columnActions.Add(new ColumnTemplateCopyAction(iIndex-1, iIndex));
				}
			}

			// Null means the deleted column had no template, so there is nothing to restore.
			if (null != _deletedColumnTemplateConfiguration)
			{
				columnActions.Add(new ColumnTemplateWriteAction(_iDeleteColIndex, _deletedColumnTemplateConfiguration));
			}

			return CreateArray(columnActions);
		}
		#endregion Private methods
	}

	/// <summary>
	/// Base class for mouse handlers with the focus on column headers
	/// </summary>
	internal abstract class TableColumnHandler: AbstractTableEditHandler
	{

		#region Abstract members

		/// <summary>
		/// Check that neccessary modifier keys are pressed to start a column handling action.
		/// </summary>
		protected abstract bool NecessaryModifiersKeysPressed { get;}

		/// <summary>
		/// Get cursor to indicate actual column handling action state.
		/// </summary>
		/// <param name="x">Horizontal cursor position.</param>
        /// <param name="y">Vertical cursor position.</param>
		/// <returns>The adjusted cursor.</returns>
		protected abstract System.Windows.Forms.Cursor GetCursor(int x, int y); 
		#endregion Abstract members

		#region Members

		/// <summary>
		/// Flag indicates active column handling action.
		/// </summary>
		protected bool _bDuringColumnAction = false;

		/// <summary>
		/// Actual column index.
		/// </summary>
		protected int _iProcessingColumnIndex = 0;

		/// <summary>
		/// Width of actual column.
		/// </summary>
		private int _iProcessingColumnWidth = 0;
		
		/// <summary>
		/// Left margin of actual column.
		/// </summary>
		private int _iProcessingColumnLeftEdge = 0;

		/// <summary>
		/// Horizontal mouse position at mouse down.
		/// </summary>
		private int _iStartMouseX = 0;

		/// <summary>
		/// Flag indicates last occurred mouse move position, used to adjust relative column lines.
		/// </summary>
		protected int _iLastMouseX = 0;
		/// <summary>
		/// Last used cursor, resets it to default on process end.
		/// </summary>
		private System.Windows.Forms.Cursor _lastCursor = null;

		#endregion Members
		
		/// <summary>
		/// Initializes mouse handler action.
		/// </summary>
		/// <param name="owner">Dedicated VisualElem.</param>
		/// <param name="visualTableElem">Referenced table.</param>
		internal TableColumnHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
			:base(owner, visualTableElem)
		{}

		/// <summary>
		/// Adjusts flag to last mouse position.
		/// </summary>
		/// <param name="x">Horizontal mouse position</param>
		/// <param name="y">Vertical mouse position</param>
		protected void HandleMouseMove(int x, int y)
		{
			_iLastMouseX = x;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		public override System.Windows.Forms.Cursor GetCursor(int x, int y, ref CursorState csState)
		{
			// The last mouse x is updated even when no cursor is returned, so the drag outline
			// follows the mouse.
			HandleMouseMove(x, y);
			// During an action the special cursor is kept even outside the header, so the copy and
			// move handlers can show the "No" cursor there.
			if (NecessaryModifiersKeysPressed && 
				(_bDuringColumnAction || IsOverColumnHeader(x, y)))
			{
				return GetCursor(x, y);
			}
			return null;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		public override bool IsClickedToModify(int x, int y)
		{
			return IsOverColumnHeader(x, y);
		}

		/// <summary>
		/// Handles mouse down, if neccessary modifier keys pressed, determines actual column handling action.
		/// </summary>
		/// <param name="x">Horizontal cursor position.</param>
		/// <param name="y">Vertical cursor position.</param>
		/// <param name="bProcessed">Set to true if a column handling action has started.</param>
		/// <returns>Column action to be executed</returns>
		public override IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
		{
			if (NecessaryModifiersKeysPressed)
			{
				int iColWidth = 0;
				int iLeftMargin = 0;
				// Only a press on a visible column header starts an action. A press elsewhere
				// leaves the state unchanged.
				int iProcessingColumnIndex = GetColumnIndex(x, y, 
					ref iColWidth, ref iLeftMargin);

				if (0 <= iProcessingColumnIndex)
				{
					_bDuringColumnAction = true;
					_iProcessingColumnIndex = iProcessingColumnIndex;
					_iProcessingColumnWidth = iColWidth;
					_iProcessingColumnLeftEdge = iLeftMargin;
					_iStartMouseX = x;
					_iLastMouseX = x;
                    bProcessed = true;
				}
			}
			else
			{
				_bDuringColumnAction = false;
			}
            return null;
		}

		/// <summary>
		/// Sets cursor to suitable for this handler.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="modifiers"></param>
		/// <param name="iMouseX"></param>
		/// <param name="iMouseY"></param>
		/// <returns>True if cursor change required.</returns>
		public override bool HandleKeyDown(System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY)
		{
			// The previous cursor is saved only once, so repeated key-down events from auto-repeat
			// do not save the special cursor as the "previous" one.
			if (null == _lastCursor)
			{
				if ((NecessaryModifiersKeysPressed) && 
					(IsOverColumnHeader(iMouseX, iMouseY)))
				{
                    _lastCursor = System.Windows.Forms.Cursor.Current;
                    System.Windows.Forms.Cursor.Current = GetCursor(iMouseX, iMouseY);
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Restores cursor and ends active column handling action.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="modifiers"></param>
        /// <param name="iMouseX"></param>
        /// <param name="iMouseY"></param>
        /// <returns></returns>
		public override bool HandleKeyUp(System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY)
		{
            // Releasing any key while the special cursor is shown ends the action and restores the
            // cursor. The default cursor is used when the mouse has left the header.
            if (null != _lastCursor)
			{
                if (IsOverColumnHeader(iMouseX, iMouseY))
                {
                    System.Windows.Forms.Cursor.Current = _lastCursor;
                }
                else
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
                _lastCursor = null;
                _bDuringColumnAction = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		public override void DoAdditionalPainting(System.Drawing.Graphics graphics)
		{
			if (_bDuringColumnAction)
			{
				// The outline keeps the column width and moves with the horizontal drag distance
				// from the press position.
				int x = _iProcessingColumnLeftEdge + (_iLastMouseX-_iStartMouseX);
				System.Drawing.Rectangle rect = GetRect();
				int y = rect.Top;
				int height = rect.Height;
				graphics.DrawRectangle(GetDottedLinePen(), 
					x, y, _iProcessingColumnWidth, height);
			}
		}

		/// <summary>
		/// Tests column header.
		/// </summary>
		/// <param name="x">Horizontal screen position.</param>
		/// <param name="y">Vertical screen position.</param>
		/// <returns>True if is over a column header.</returns>
		protected bool IsOverColumnHeader(int x, int y)
		{
			int iDummy=0;
			int iIndex = GetColumnIndex(x,y, 
				ref iDummy, ref iDummy);

			return 0 <= iIndex;
		}

		/// <summary>
		/// Determines column index 
		/// </summary>
		/// <param name="x">Horizontal screen position.</param>
		/// <param name="y">Vertical screen position.</param>
		/// <param name="iColWidth">Out col width</param>
		/// <param name="iLeftMargin"> Out left margin of col</param>
		/// <returns></returns>
		protected int GetColumnIndex(int x, int y,
			ref int iColWidth, ref int iLeftMargin)
		{
			bool bFound = false;
			int iColIndex = -1;
			int iActualColWidth = 0;

			System.Drawing.Rectangle rect = GetRect();

			IVisualElemMember member = null;

			int rowHeight = 0;
			// Only the band between the top of the table and one row height counts as the header.
			// With no row-height path the height is 0, and nothing is ever hit.
			string rowHeightPath = _visualTableElem.PathRowHeight;
			if (!string.IsNullOrEmpty(rowHeightPath))
			{
				member = GetOwner().GetVisualElemMember(rowHeightPath);
				rowHeight = GetIntValue(member, 0);
			}

			//if in row
			if (rect.Top < y && y < rect.Top + rowHeight)
			{
				int iLeftMost = RowHeaderWidth;

				// headers
				//first column header starts after row header
				int iNextLeftMargin = rect.X + iLeftMost;
				iColIndex = 0;
				StringBuilder path = null;
				bool bPropExist = true;
				// The scan ends at the first missing column member, on a hit, or after 100
				// columns.
				while (bPropExist && !bFound && iColIndex < 100)
				{
					path = new StringBuilder();
					path.Append("Columns.Column.[").Append(iColIndex).Append("].Selected");
					member = GetOwner().GetVisualElemMember(path.ToString());
					if (null == member)
					{
						bPropExist = false;
					}
					else
					{
						if (null != member.Value)
						{
							if (member.Value is bool)
							{
								// column selected ?
								if ((bool)member.Value)
								{
									member = GetOwner().GetVisualElemMember(GetColumnWidthPath(iColIndex));
									iActualColWidth = GetIntValue(member, 0);
									iLeftMargin = iNextLeftMargin;
									iNextLeftMargin += iActualColWidth;
									bFound = (iLeftMargin < x) && (x < iNextLeftMargin);
								}
							}
						}
					}
					
					if (!bFound)
					{
						// Once x lies left of the current column's left edge, no later column can
						// contain it, so the scan stops as a miss. Points exactly on an edge are
						// misses too.
						if (x < iLeftMargin)
						{
							bPropExist = false;
						}
						else
						{
							iColIndex++;
						}
					}
				}
				
				if (!bPropExist)
				{
					iColIndex = -1;
				}
			}

            if (0 <= iColIndex)
            {
                iColWidth = iActualColWidth;
            }
			return iColIndex;
		}

		/// <summary>
		/// Returns number of columns.
		/// </summary>
		protected int CountColumns
		{
			get
			{
				int iCnt = 0;
				// The column count is read from the second child of the Columns node. Any other
				// shape yields 0.
				IVisualElemMember typeNodeColumnCount = GetOwner().GetVisualElemMember("Columns");
		 		if ((null != typeNodeColumnCount) && (typeNodeColumnCount.Value is ITypeNode))
				{
					ITypeNode col = (ITypeNode)typeNodeColumnCount.Value;

					if (2 == col.ChildCount)
					{
						col = col.GetChild(1);
						if (col is IBasicTypeNode)
						{
							IBasicTypeNode basicColumCount = (IBasicTypeNode)col;

							iCnt = Convert.ToInt32(basicColumCount.Value);
						}
					}
				}
				return iCnt;
			}
		}
	}

	/// <summary>
	/// Handles column deletion
	/// </summary>
	internal sealed class TableColumnDeleteHandler: TableColumnHandler
	{
		internal TableColumnDeleteHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
			: base(owner, visualTableElem)
		{ }

		/// <summary>
		/// Memorizes last down pos to avoid column deletion on mouse move
		/// </summary>
		private MousePosition _lastDownPosition = null;

		/// <summary>
		/// See base class.
		/// </summary>
		public override IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
		{
			_lastDownPosition = new MousePosition(x, y);
            return base.HandleMouseDown(x, y, ref bProcessed);
		}

		/// <summary>
		/// See base class.
		/// </summary>
        public override IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
		{
			HandleMouseMove(x, y);
			// Any movement away from the press position cancels the delete, so the action only
			// happens for a click without a drag.
			if (!(null != _lastDownPosition && x == _lastDownPosition.X && y == _lastDownPosition.Y))
			{
				_bDuringColumnAction = false;
			}
            else if (_bDuringColumnAction)
            {
                bProcessed = true;
            }
            return null;
		}

		/// <summary>
		/// Handles mouse up event.
		/// </summary>
		/// <param name="x">Horizontal mouse position</param>
		/// <param name="y">Vertical mouse position</param>
		/// <param name="bProcessed">True if process has changed visual element.</param>
		/// <returns>Column action that has been executed.</returns>
		public override IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
			_lastDownPosition = null;
            IUndoableAction[] undoables = null;
            if (_bDuringColumnAction)
			{
				try
				{
					ShowWaitCursor(true);
                    int iColCount = CountColumns;
					if (0 < iColCount)
					{
						// At least one column must remain, so deleting the only column is refused
						// with an error.
						if (1 == iColCount)
						{
							APEnvironment.MessageService.Error(Strings.DeleteLastColumn_Error);
						}
						else
						{
							//show delete columns prompt.
							if (PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.DeleteColumn_Message, PromptChoice.YesNo, PromptResult.No))
							{
                                TableColumnDeleteAction action = new TableColumnDeleteAction(GetOwner(), _iProcessingColumnIndex, iColCount);
                                // The action is executed here once. Its array is returned so that
                                // the caller can record it for undo.
                                undoables = new TableColumnDeleteAction[] { action };
								action.Redo();
								bProcessed = true;
							}
						}
					}
				}
				finally
				{
					ShowWaitCursor(false);
				}
			}

			_bDuringColumnAction = false;
			return undoables;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		protected override bool NecessaryModifiersKeysPressed
		{
			get
			{
				// Delete needs Ctrl+Shift. Reading the property also cancels a running delete once
				// either key is released.
				bool bNecessaryModifierKeysPressed = ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0) &&
					((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0);

				if (!bNecessaryModifierKeysPressed)
				{
					_bDuringColumnAction = false;
				}
				return bNecessaryModifierKeysPressed;
			}
		}

		/// <summary>
		/// See base class.
		/// </summary>
        protected override System.Windows.Forms.Cursor GetCursor(int x, int y)
		{
			return s_DeleteColumnCursor;
		}

		/// <summary>
		/// Delete column cursor initialization as static member.
		/// </summary>
		private static System.Windows.Forms.Cursor s_DeleteColumnCursor = APEnvironment.Engine.ResourceManager.GetCursor(typeof(TableColumnDeleteHandler),
			"PELTELOR.ElreVia.VisualElem.Resources.DeleteColumn.cur");
		
		/// <summary>
		/// Holds horizontal and vertical position of mouse
		/// </summary>
		private class MousePosition 
			{
				private int _x;
				private int _y;

				public MousePosition(int x, int y)
				{
					_x = x;
					_y = y;
				}

				public int X
				{
					get
					{
						return _x;
					}
				}

				public int Y
				{
					get
					{
						return _y;
					}
				}
			}
	}


	/// <summary>
	/// Handles column copy action.
	/// </summary>
	internal sealed class TableColumnCopyAction : AbstractTableColumnAction
	{
		private int _iSourceColIndex = 0;
		private int _iTargetColIndex = 0;
		private int _iCountCols = 0;

		/// <summary>
        /// Constructor with copy context.
		/// </summary>
		/// <param name="visualElem">VisualElem referenced through this action.</param>
		/// <param name="iSourceColIndex">Index of source column to be copied.</param>
		/// <param name="iTargetColIndex">Index of column to be new inserted.</param>
		/// <param name="iCountCols">Column count before copy.</param>
		internal TableColumnCopyAction(GenericVisualElem visualElem, int iSourceColIndex, int iTargetColIndex, int iCountCols)
		{
			_visualElem = visualElem;
			_iSourceColIndex = iSourceColIndex;
			_iTargetColIndex = iTargetColIndex;
			_iCountCols = iCountCols;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeRedo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iTargetColIndex;
			iLastAffectedColumnIndex = _iCountCols-1;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeUndo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iTargetColIndex;
			// After a copy the table has one more column, so undo has to reach the old count as an
			// index, which is the appended last column.
			iLastAffectedColumnIndex = _iCountCols; // old count undone!
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineRedoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActionsInsert(_iSourceColIndex, _iTargetColIndex);
			columnActionsTemplate = DetermineColumnActionsInsertTemplate(_iSourceColIndex, _iTargetColIndex);
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineUndoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			// undo of copy equals deleting the inserted column
			TableColumnDeleteAction action = new TableColumnDeleteAction(_visualElem, _iTargetColIndex, _iCountCols+1);
			action.DetermineRedoActions(out columnActions, out columnActionsTemplate);
		}

		#region Private methods
		
		/// <summary>
		/// Determines the column actions action. 
		/// </summary>
		/// <param name="iSourceColIndex">Index of source column to be copied.</param>
		/// <param name="iTargetColIndex">Index of column to be new inserted.</param>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsInsert(int iSourceColIndex, int iTargetColIndex)
		{
			List<IColumnAction> list= new List<IColumnAction>();

			// Same pattern as undoing a delete: duplicate the last column into an appended slot,
			// read the source, shift right down to the target, and write the source there.
			list.Add(new ColumnReadAction(_iCountCols-1));

			list.Add(new ColumnAppendAction(_iCountCols));

			// The source is read before the shift. A source at or right of the target would
			// otherwise already hold its neighbour's content when the write happens.
			list.Add(new ColumnReadAction(iSourceColIndex));

			int iCnt=_iCountCols - 1;
			while (iCnt > iTargetColIndex)
			{
				// copy column on right to actual column
				list.Add(new ColumnCopyAction(iCnt-1, iCnt));
				iCnt--;
			}

			list.Add(new ColumnWriteAction(iTargetColIndex));

			return CreateArray(list);
		}

		/// <summary>
		/// Determines the column template actions action. 
		/// </summary>
		/// <param name="iSourceColIndex">Index of source column to be copied.</param>
		/// <param name="iTargetColIndex">Index of column to be new inserted.</param>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsInsertTemplate(int iSourceColIndex, int iTargetColIndex)
		{
			List<IColumnAction> columnActions = new List<IColumnAction>();
			
			if (IsTemplateSelected(_iCountCols-1))
			{
				columnActions.Add(new ColumnTemplateReadAction(_iCountCols-1));
				columnActions.Add(new ColumnTemplateCreateAction(_iCountCols));
			}

			bool bUseTemplate = IsTemplateSelected(iSourceColIndex);
			if (bUseTemplate)
			{
				columnActions.Add(new ColumnTemplateReadAction(iSourceColIndex));
			}

			int iCnt=_iCountCols - 1;
			while (iCnt > iTargetColIndex)
			{
				// copy column template on right to actual column
				if (IsTemplateSelected(iCnt-1))
				{
					columnActions.Add(new ColumnTemplateCopyAction(iCnt-1, iCnt));
				}
				iCnt--;
			}

			// copy template
			if (bUseTemplate)
			{
				// When the source equals the target, the shift has already moved the source's
				// template one place to the right.
				if (iSourceColIndex != iTargetColIndex)
				{
					columnActions.Add(new ColumnTemplateWriteAction(iTargetColIndex));
				}
				// This runs after the write, so the target gets the copied template first.
				columnActions.Add(new ColumnTemplateCreateAction(iSourceColIndex)); // to ensure removing of template switch on the original column.
			}

			return CreateArray(columnActions);
		}

		/// <summary>
		/// Determines the column actions to be executed at undo of copy action (delete appended column). 
		/// </summary>
		/// <param name="iTargetColIndex">Index of column to be new inserted (equals the deleted column).</param>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsDelete(int iTargetColIndex)
		{
			List<IColumnAction> list= new List<IColumnAction>();

			// remove column to actual position
			for (int iCnt=iTargetColIndex; iCnt < (_iCountCols-1); iCnt++)
			{
				// copy column on right to actual column
				list.Add(new ColumnCopyAction(iCnt+1, iCnt));
			}

			list.Add(new ColumnDeleteAction(_iCountCols));

			return CreateArray(list);
		}

		/// <summary>
		/// Determines the column template actions to be executed at undo of copy action (delete appended column). 
		/// </summary>
		/// <param name="iTargetColIndex">Index of column to be new inserted (equals the deleted column).</param>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsDeleteTemplate(int iTargetColIndex)
		{
			List<IColumnAction> columnActions = new List<IColumnAction>();

			for (int iCnt=iTargetColIndex; iCnt < (_iCountCols-1); iCnt++)
			{
				// copy column configuration.
				if (IsTemplateSelected(iCnt+1))
				{
					// copy column on right to actual column
					columnActions.Add(new ColumnTemplateCopyAction(iCnt+1, iCnt));
				}
			}
			// remove column to actual position
			if (IsTemplateSelected(_iCountCols))
			{
				columnActions.Add(new ColumnTemplateDeleteAction(_iCountCols));
			}

			return CreateArray(columnActions);
		}
		#endregion Private methods
	}

	/// <summary>
	/// Handles column copy action.
	/// </summary>
	internal sealed class TableColumnCopyHandler: TableColumnMoveHandler
	{
		internal TableColumnCopyHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
			:base(owner, visualTableElem)
		{}

		/// <summary>
		/// See base class.
		/// </summary>
		public override IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
            IUndoableAction[] undoables = null;
            if (_bDuringColumnAction)
			{
				try
				{
					ShowWaitCursor(true);
					int iTargetColIndex = 0;
					int iTargetColIndex_ = GetColumnIndex(x, y, ref iTargetColIndex, ref iTargetColIndex);
					// Dropping on the source column itself is allowed. The copy is then inserted
					// at the source index.
					if (0 <= iTargetColIndex_)
					{
						int iCountCols = CountColumns;
						if (0 != iCountCols)
						{
                            TableColumnCopyAction action = new TableColumnCopyAction(GetOwner(), _iProcessingColumnIndex, iTargetColIndex_, iCountCols);
                            undoables = new TableColumnCopyAction[] { action };
							action.Redo();
							bProcessed = true;
						}
					}
				}
				finally
				{
					ShowWaitCursor(false);
				}
			}

			_bDuringColumnAction = false;
            return undoables;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		protected override bool NecessaryModifiersKeysPressed
		{
			get
			{
				// Copy needs Ctrl without Shift. Shift is excluded so that copy does not collide
				// with the delete gesture.
				bool bNecessaryModifierKeysPressed = ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0) &&
					((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == 0);

				if (!bNecessaryModifierKeysPressed)
				{
					_bDuringColumnAction = false;
				}
				return bNecessaryModifierKeysPressed;
			}
		}

		/// <summary>
		/// See base class.
		/// </summary>
        protected override System.Windows.Forms.Cursor GetCursor(int x, int y)
		{
			if (IsOverColumnHeader(x, y))
			{
				return s_CopyColumnCursor;
			}
			else
				return System.Windows.Forms.Cursors.No;
		}

		/// <summary>
		/// Copy column cursor initialization as static member.
		/// </summary>
		private static System.Windows.Forms.Cursor s_CopyColumnCursor = APEnvironment.Engine.ResourceManager.GetCursor(typeof(TableColumnCopyHandler),
			"PELTELOR.ElreVia.VisualElem.Resources.CopyColumn.cur");
	}

	/// <summary>
	/// Handles column move actions.
	/// </summary>
	internal sealed class TableColumnMoveAction:AbstractTableColumnAction
	{
		private int _iSourceColIndex = 0;
		private int _iTargetColIndex = 0;

		/// <summary>
		/// Constructor with move source and target column indices.
		/// </summary>
		/// <param name="visualElem">VisualElem referenced through this action.</param>
		/// <param name="iSourceColIndex">Index of source column to be moved.</param>
		/// <param name="iTargetColIndex">Index of target column which will be swapped with the source column.</param>
		internal TableColumnMoveAction(GenericVisualElem visualElem, int iSourceColIndex, int iTargetColIndex)
		{
			_visualElem = visualElem;
			_iSourceColIndex = iSourceColIndex;
			_iTargetColIndex = iTargetColIndex;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeRedo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			// A move only touches columns between source and target inclusive. The order of the
			// two does not matter, because the merge normalises the bounds.
			iFirstAffectedColumnIndex = _iSourceColIndex;
			iLastAffectedColumnIndex = _iTargetColIndex;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeUndo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iSourceColIndex;
			iLastAffectedColumnIndex = _iTargetColIndex;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineRedoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActions(_iSourceColIndex, _iTargetColIndex);
			columnActionsTemplate = DetermineColumnActionsTemplate(_iSourceColIndex, _iTargetColIndex);
		}

		/// <summary>
		/// See base class.
		/// </summary>
		internal override void DetermineUndoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			// Undo is the same move with source and target swapped.
			columnActions = DetermineColumnActions(_iTargetColIndex, _iSourceColIndex);
			columnActionsTemplate = DetermineColumnActionsTemplate(_iTargetColIndex, _iSourceColIndex);
		}

		#region Private methods
		
		/// <summary>
		/// Determines the column actions action. 
		/// </summary>
		/// <param name="iSourceColIndex">Source column index.</param>
		/// <param name="iTargetColIndex">Target column index.</param>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActions(int iSourceColIndex, int iTargetColIndex)
		{
			List<IColumnAction> list= new List<IColumnAction>();

			// The source is read first and written last. The columns in between slide one place
			// toward the source. Example: move 1 to 3: read 1, copy 2 to 1, copy 3 to 2, write 3.
			list.Add(new ColumnReadAction(iSourceColIndex));

			if (iSourceColIndex < iTargetColIndex)
			{
				for (int iCnt=iSourceColIndex; iCnt < iTargetColIndex; iCnt ++)
				{
					// copy column on right to actual column
					list.Add(new ColumnCopyAction(iCnt+1, iCnt));
				}
			}
			else
			{
				for (int iCnt=iSourceColIndex; iCnt > iTargetColIndex; iCnt--)
				{
					// copy column on left to actual column
					list.Add(new ColumnCopyAction(iCnt-1, iCnt));
				}
			}

			list.Add(new ColumnWriteAction(iTargetColIndex));

			return CreateArray(list);
		}

		/// <summary>
		/// Determines the column template actions action. 
		/// </summary>
		/// <param name="iSourceColIndex">Source column index.</param>
		/// <param name="iTargetColIndex">Target column index.</param>
		/// <returns>Column actions.</returns>
		private IColumnAction[] DetermineColumnActionsTemplate(int iSourceColIndex, int iTargetColIndex)
		{
			List<IColumnAction> list= new List<IColumnAction>();

			// The source flag is taken before any step runs, since the shift overwrites the source
			// slot.
			bool bUseTemplate = IsTemplateSelected(iSourceColIndex);
			if (bUseTemplate)
			{
				list.Add(new ColumnTemplateReadAction(iSourceColIndex));
			}

			if (iSourceColIndex < iTargetColIndex)
			{
				for (int iCnt=iSourceColIndex; iCnt < iTargetColIndex; iCnt ++)
				{
					// copy column on right to actual column
					if (IsTemplateSelected(iCnt+1))
					{
						list.Add(new ColumnTemplateCopyAction(iCnt+1, iCnt));
					}
				}
			}
			else
			{
				for (int iCnt=iSourceColIndex; iCnt > iTargetColIndex; iCnt--)
				{
					// copy column on left to actual column
					if (IsTemplateSelected(iCnt-1))
					{
						list.Add(new ColumnTemplateCopyAction(iCnt-1, iCnt));
					}
				}
			}
			if (bUseTemplate)
			{
				list.Add(new ColumnTemplateWriteAction(iTargetColIndex));
			}
			return CreateArray(list);
		}
		#endregion

	}

	/// <summary>
	/// Handles column move action.
	/// </summary>
	internal class TableColumnMoveHandler: TableColumnHandler
	{
		internal TableColumnMoveHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
			:base(owner, visualTableElem)
		{}

		/// <summary>
		/// See base class.
		/// </summary>
		public override IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
		{
			HandleMouseMove(x, y);
			if (_bDuringColumnAction)
			{
                bProcessed = true;
			}
            return null;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		public override IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
            IUndoableAction[] undoables = null;
            if (_bDuringColumnAction)
			{
				try
				{
					ShowWaitCursor(true);
					int iTargetColIndex=0;
					int iTargetColIndex_ = GetColumnIndex(x, y, ref iTargetColIndex, ref iTargetColIndex);
					// A drop outside the header or on the source column produces no action and
					// nothing to undo.
					if ((0 <= iTargetColIndex_) && (iTargetColIndex_ != _iProcessingColumnIndex))
					{
                        TableColumnMoveAction action = new TableColumnMoveAction(GetOwner(), _iProcessingColumnIndex, iTargetColIndex_);
                        undoables = new TableColumnMoveAction[] { action };
						action.Redo();
						bProcessed = true;
                    }
				}
				finally
				{
					ShowWaitCursor(false);
				}
			}

			_bDuringColumnAction = false;
			return undoables;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		protected override bool NecessaryModifiersKeysPressed
		{
			get
			{
				// Move needs Ctrl to be released, which separates it from the copy and delete
				// gestures. The copy handler inherits this method and overrides it.
				return ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == 0);
			}
		}

		/// <summary>
		/// See base class.
		/// </summary>
        protected override System.Windows.Forms.Cursor GetCursor(int x, int y)
		{
			if (IsOverColumnHeader(x, y))
			{
				return System.Windows.Forms.Cursors.SizeWE;
			}
			else
				return System.Windows.Forms.Cursors.No;
		}
	}
}
