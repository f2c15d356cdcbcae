using System;

using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys {
	
	/// <summary>
	/// Provides information about the columns for hotkeys, i.e. about which columns
	/// exist in respect to the current settings for hotkeys.
	/// </summary>
	internal class HotkeysColumnsCalculator{
		#region Column consts

		private const Int32 COLUMN_KEY = 0;
		private const Int32 COLUMN_REACTTODOWN = 1;
		/// <summary>
		/// The modifier columns follow this index; with Shift and Alt available, Shift is at 2 and
		/// Alt at 3.
		/// </summary>
		private const Int32 COLUMN_LASTFIXEDINDEX = 1;

		//from now on, the columns may vary...
		private const Int32 COLUMN_REST_ACTIONTYPE = 2;
		/// <summary>
		/// These values are positions with no modifiers available; the available modifiers shift
		/// each of them by one.
		/// </summary>
		private const Int32 COLUMN_REST_ACTION = 3;
		private const Int32 COLUMN_REST_ELEMENT = 4;
		private const Int32 COLUMN_ACCESS_RIGHTS = 5;

		#endregion Column consts

		#region fields

		private IAvailableHotkeysProvider _provider;
		private IVisualElementForHotkeysProvider _optElementProvider;

		#endregion fields


		/// <summary>
		/// Creates a new instance for calculating columns.
		/// </summary>
		/// <param name="provider">The Hotkeys provider; may not be null.</param>
		/// <param name="optElementProvider">An optional element provider. Can be null</param>
		/// <exception cref="ArgumentNullException">Thrown when provider is null.</exception>
		public HotkeysColumnsCalculator(IAvailableHotkeysProvider provider, IVisualElementForHotkeysProvider optElementProvider) {
			if(provider == null) {
				throw new ArgumentNullException("provider");
			}
			_provider = provider;
			_optElementProvider = optElementProvider;
		}

		/// <summary>
		/// Returns the logical columns at the given index (irrespective of which columns
		/// are available, i.e. withdepending on the current settings).
		/// </summary>
		/// <param name="nColumnIndex">The index of the logical column</param>
		/// <returns>The element of the logical column</returns>
		/// <exception cref="ArgumentOutOfRangeException">if the column index is out of range.</exception>
		public HotkeysModelLogicalColumn GetLogicalColumn(Int32 nColumnIndex) {

			//the fixed columns
			if(nColumnIndex == COLUMN_KEY) {
				return HotkeysModelLogicalColumn.Key;
			}
			if(nColumnIndex == COLUMN_REACTTODOWN) {
				return HotkeysModelLogicalColumn.ReactToKeyDown;
			}
			//WARNING at this point the columns may vary

			if((_provider.AvailableModifiers & HotkeyModifiers.Shift) != HotkeyModifiers.None) {
				//currently 4 columns w/o Shift
				nColumnIndex--;
				// After each decrement, a match with index 1 means the column sits right after
				// ReactToKeyDown in the current layout. With Shift and Ctrl, index 3 is
				// decremented to 1 at Ctrl.
				if(nColumnIndex == COLUMN_REACTTODOWN) {
					return HotkeysModelLogicalColumn.Shift;
				}
			}
			if((_provider.AvailableModifiers & HotkeyModifiers.Control) != HotkeyModifiers.None) {
				//currently 3 columns w/o Ctrl
				nColumnIndex--;
				if(nColumnIndex == COLUMN_REACTTODOWN) {
					return HotkeysModelLogicalColumn.Ctrl;
				}
			}
			if((_provider.AvailableModifiers & HotkeyModifiers.Alt) != HotkeyModifiers.None) {
				//currently 2 columns w/o Alt
				nColumnIndex--;
				if(nColumnIndex == COLUMN_REACTTODOWN) {
					return HotkeysModelLogicalColumn.Alt;
				}
			}

			//the rest:
			switch(nColumnIndex) {
					case COLUMN_REST_ACTIONTYPE: {
						return HotkeysModelLogicalColumn.ActionType;
					}
					case COLUMN_REST_ACTION: {
						return HotkeysModelLogicalColumn.Action;
					}
					case COLUMN_REST_ELEMENT: {
						if(_optElementProvider == null) {
							// Without an element provider the element slot is taken by access
							// rights.
							return HotkeysModelLogicalColumn.AccessRight;
						}
						return HotkeysModelLogicalColumn.Element;
					}
					case COLUMN_ACCESS_RIGHTS: {
						return HotkeysModelLogicalColumn.AccessRight;
					}
			}
			// Also thrown for index 5 only when no element provider exists would be fine, but
			// larger indexes always land here.
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		/// <summary>
		/// Returns the index of a column from the HotkeyModelLogicalColumn-enum in regard
		/// of the current settings, i.e. the current availability of all logical columns.
		/// </summary>
		/// <param name="column">The column whose current index shall be returned</param>
		/// <returns>The index of the column</returns>
		public Int32 GetColumnIndex(HotkeysModelLogicalColumn column) {

			if(column == HotkeysModelLogicalColumn.Key) {
				return COLUMN_KEY;
			}

			if(column == HotkeysModelLogicalColumn.ReactToKeyDown) {
				return COLUMN_REACTTODOWN;
			}

			Int32 offset = 0;
			//as the following columns are currently available, we search for 'column', first:
			if(IsModifierColumn(HotkeyModifiers.Shift, column, 
					HotkeysModelLogicalColumn.Shift, ref offset)) {
				// The offset counts available modifiers up to and including the match, so the
				// first available one maps to index 2.
				return COLUMN_LASTFIXEDINDEX + offset;
			}
			if(IsModifierColumn(HotkeyModifiers.Control, column, 
					HotkeysModelLogicalColumn.Ctrl, ref offset)) {
				return COLUMN_LASTFIXEDINDEX + offset;
			}
			if(IsModifierColumn(HotkeyModifiers.Alt, column, 
					HotkeysModelLogicalColumn.Alt, ref offset)) {
				// When no modifier matched, offset now equals the count of available modifiers,
				// which shifts the remaining columns.
				return COLUMN_LASTFIXEDINDEX + offset;
			}


			//and the rest
			switch(column) {
				case HotkeysModelLogicalColumn.ActionType: {
					return offset + COLUMN_REST_ACTIONTYPE;
				}
				case HotkeysModelLogicalColumn.Action: {
					return offset + COLUMN_REST_ACTION;
				}
				case HotkeysModelLogicalColumn.Element: {
					return offset + COLUMN_REST_ELEMENT;
				}
				case HotkeysModelLogicalColumn.AccessRight: {
					if(_optElementProvider == null) {
						// Access rights move into the element slot when there is no element
						// column, matching GetLogicalColumn.
						return offset + COLUMN_REST_ELEMENT;
					}
					return offset + COLUMN_ACCESS_RIGHTS;
				}
			}

			throw new ArgumentException("column");
		}

		/// <summary>
		/// Checks if a certain modifier key is available and if so checks if it is the searched for column.
		/// </summary>
		/// <param name="modifier">The modifier key whose existance shall be checked.</param>
		/// <param name="columnToCheck">The column to check.</param>
		/// <param name="columnToCheckFor">Which column is to search for.</param>
		/// <param name="iColumnOffset">A parameter counting the number of modifier keys available.</param>
		/// <returns>Returns a value indicating whether or not the currently checked column is the one searched for.</returns>
		private Boolean IsModifierColumn(HotkeyModifiers modifier,
				HotkeysModelLogicalColumn columnToCheck,
				HotkeysModelLogicalColumn columnToCheckFor, ref Int32 iColumnOffset) {
			if((_provider.AvailableModifiers & modifier) != HotkeyModifiers.None) {
				// Counted even when this is not the searched column, so later columns see all
				// preceding modifiers.
				iColumnOffset = iColumnOffset + 1;
				if(columnToCheck == columnToCheckFor) {
					return true;
				}
			}
			return false;
		}
	}
}
