using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem.VisualArea;

namespace PELTELOR.ElreVia.VisualElem.VisualEditActions
{
	/// <summary>
	/// Composite handler: each call is forwarded to the handlers in array order. For most calls the
	/// first handler that handles it stops the search, so earlier handlers take priority.
	/// </summary>
	abstract class VisualElemEditHandlerDispatcher:IVisualElemEditHandler
	{
		#region Fields
		/// <summary>
		/// Handler for element editing
		/// </summary>
		private IVisualElemEditHandler[] _visualElemEditHandlers = null;
		#endregion Fields

		#region Methods

		/// <summary>
		/// Returns all element handlers. A derived class must override these method.
		/// It is called once.
		/// </summary>
		/// <returns></returns>
		protected abstract IVisualElemEditHandler[] GetVisualElemEditHandler();

		/// <summary>
		/// Calls abstract method GetVisualElemEditHandlers and stores its result.
		/// </summary>
		private void GetVisualElemEditHandlers()
		{
			if (null == _visualElemEditHandlers)
			{
				// Handlers are fetched lazily on first use and kept from then on. A null result is
				// fetched again next time, but then the Length access that follows throws.
				_visualElemEditHandlers = this.GetVisualElemEditHandler();
			}
		}
		/// <summary>
		/// Return whether a (visual)element is clicked to be modified
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public bool IsClickedToModify(int x, int y)
		{
			GetVisualElemEditHandlers();

			bool bProcessed = false;
			int iCount = 0;

			// Stops at the first handler that reports a click. With no handlers the result is
			// false.
			while (!bProcessed && (iCount < _visualElemEditHandlers.Length))
			{
				bProcessed=_visualElemEditHandlers[iCount].IsClickedToModify(x,y);
				
				if (!bProcessed) 
				{
					iCount++;
				}
			}
			return bProcessed;
		}

		/// <summary>
		/// Return the cursor that is set while moving the mouse
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="csState"></param>
		/// <returns></returns>
		public Cursor GetCursor(int x, int y, ref CursorState csState)
		{
			GetVisualElemEditHandlers();

			Cursor retCursor = null;
			bool bProcessed = false;
			int iCount = 0;

			while (!bProcessed && (iCount < _visualElemEditHandlers.Length))
			{
				// The first non-null cursor wins. Handlers after it are not asked, but earlier
				// handlers may already have changed csState by ref.
				retCursor=_visualElemEditHandlers[iCount].GetCursor(x,y, ref csState);
				
				if (null == retCursor) 
				{
					iCount++;
				}
				else
				{
					bProcessed=true;
				}
			}
			return retCursor;
		}

		/// <summary>
		/// Called when mouse button is pressed.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="bProcessed"></param>
		/// <returns></returns>
		public IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
		{
			GetVisualElemEditHandlers();

			IUndoableAction[] undoableActions = null;
			int iCount = 0;

			// If the caller passes bProcessed already true, no handler runs and null is returned.
			while (!bProcessed && (iCount < _visualElemEditHandlers.Length))
			{
				// Only the actions of the handler that set bProcessed are returned. When no
				// handler claims the event, the actions of the last handler asked are returned,
				// which may be non-null.
				undoableActions=_visualElemEditHandlers[iCount].HandleMouseDown(x,y, ref bProcessed);
				if (!bProcessed) 
				{
					iCount++;
				}
			}
			return undoableActions;
		}

		/// <summary>
		/// Called when mouse is moved.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="bProcessed"></param>
		/// <returns></returns>
		public IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
		{
			GetVisualElemEditHandlers();

			IUndoableAction[] undoableActions = null;
			int iCount = 0;

			while (!bProcessed && (iCount < _visualElemEditHandlers.Length))
			{
				// Same rule as HandleMouseDown: a caller's true skips all handlers.
				undoableActions=_visualElemEditHandlers[iCount].HandleMouseMove(x,y, ref bProcessed);
				if (!bProcessed) 
				{
					iCount++;
				}
			}
			return undoableActions;
		}

		/// <summary>
		/// Called when mouse button is released.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="bProcessed"></param>
		/// <returns></returns>
		public IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
			GetVisualElemEditHandlers();

			IUndoableAction[] undoableActions = null;
			int iCount = 0;

			while (!bProcessed && (iCount < _visualElemEditHandlers.Length))
			{
				// Same rule as HandleMouseDown.
				undoableActions=_visualElemEditHandlers[iCount].HandleMouseUp(x,y, ref bProcessed);
				if (!bProcessed) 
				{
					iCount++;
				}
			}
			return undoableActions;
		}

		/// <summary>
		/// handle keydown related events - react on key and modifier keys
		/// </summary>
		/// <param name="key"></param>
		/// <param name="modifiers"></param>
		public bool HandleKeyDown(Keys key, Keys modifiers, int iMouseX, int iMouseY)
		{
			GetVisualElemEditHandlers();

			bool bResult = false;
			int iCount = 0;

			// The first handler that returns true consumes the key. With no handlers the result is
			// false.
			while (false == bResult && (iCount < _visualElemEditHandlers.Length))
			{
				if (true == _visualElemEditHandlers[iCount].HandleKeyDown(key, modifiers, iMouseX, iMouseY))
				{
					bResult = true;
				}
				else
				{
					iCount++;
				}
			}

			return bResult;
		}

		/// <summary>
		/// handle keyup related events - react on key and modifier keys
		/// </summary>
		/// <param name="key"></param>
		/// <param name="modifiers"></param>
		public bool HandleKeyUp(Keys key, Keys modifiers, int iMouseX, int iMouseY)
		{
			GetVisualElemEditHandlers();

			bool bResult = false;
			int iCount = 0;

			// The first handler that returns true consumes the key.
			while (false == bResult && (iCount < _visualElemEditHandlers.Length))
			{
				if (true == _visualElemEditHandlers[iCount].HandleKeyUp(key, modifiers, iMouseX, iMouseY))
				{
					bResult = true;
				}
				else
				{
					iCount++;
				}
			}

			return bResult;
		}

		/// <summary>
		/// Do additional painting in layer above.
		/// </summary>
		/// <param name="graphics"></param>
		public void DoAdditionalPainting(Graphics graphics)
		{
			GetVisualElemEditHandlers();

			// Unlike the other calls, every handler paints, in array order, so later handlers draw
			// on top.
			for (int i = 0; i < _visualElemEditHandlers.Length; i++)
			{
				_visualElemEditHandlers[i].DoAdditionalPainting(graphics);
			}
		}
		#endregion Methods
	}
}
