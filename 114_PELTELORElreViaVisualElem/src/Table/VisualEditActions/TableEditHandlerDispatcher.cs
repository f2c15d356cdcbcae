/*
 * Supplies the edit handlers for a table element: column resize, delete, copy and move, each bound
 * to the same owner element and table.
 */
using PELTELOR.ElreVia.VisualElem.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
	internal sealed class TableEditHandlerDispatcher : VisualElemEditHandlerDispatcher
	{
		private GenericVisualElem _owner;
		private GenericVisualElem.VisualTableElem _visualTableElem;

		internal TableEditHandlerDispatcher(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
		{
			_owner = owner;
			_visualTableElem = visualTableElem;
		}

		/// <summary>
		/// Creates a new set of handler instances on every call, listed with resize first, so
		/// handler state such as an active drag lives only in the instances that were returned.
		/// </summary>
		override protected IVisualElemEditHandler[] GetVisualElemEditHandler()
		{
			return new IVisualElemEditHandler[]
                   {
                       new TableColumnResizeHandler(_owner, _visualTableElem), 
                       new TableColumnDeleteHandler(_owner, _visualTableElem), 
                       new TableColumnCopyHandler(_owner, _visualTableElem),
                       new TableColumnMoveHandler(_owner, _visualTableElem)
                   };
		}
	}
}
