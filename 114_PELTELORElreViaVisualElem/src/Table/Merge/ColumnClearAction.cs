/*
 * Deletes one column's existing configuration from the owner element when executed, and always
 * returns null instead of a configuration.
 */
using System.Collections;

using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
	internal sealed class ColumnClearAction : AbstractColumnAction
	{
		private int _iColumnIndex = 0;

		internal ColumnClearAction(int iColumnIndex) 
		{
			_iColumnIndex = iColumnIndex;
		}

		public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration, Hashtable newSubelements)
		{
			// Only the index given to the constructor is used here; the passed configuration and
			// subelement table play no part.
			DeleteExistingConfiguration(owner, _iColumnIndex);
			return null;
		}

		public override string ToString()
		{
			return string.Format("ColumnClearAction: Clear column {0}",_iColumnIndex);
		}
	}
}
