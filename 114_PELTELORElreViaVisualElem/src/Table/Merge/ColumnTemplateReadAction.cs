/*
 * Builds a new configuration for the source column by reading from every type node in the owner's
 * description tree, and returns it as the action's result.
 */
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
	internal sealed class ColumnTemplateReadAction : AbstractColumnAction
	{
		int _iSourceIndex = 0;

		internal ColumnTemplateReadAction(int iSourceIndex) 
		{
			_iSourceIndex = iSourceIndex;
		}

		public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration, Hashtable newSubelements)
		{
			// A fresh configuration is built from _iSourceIndex on every call; the
			// columnConfiguration argument is ignored.
			ColumnConfiguration resultCfg = new ColumnConfiguration(_iSourceIndex);
			ITypeNode[] columns = owner.DescriptionTree.TypeNodes;
			// A null or empty node array leaves the new configuration unfilled, and it is returned
			// as is.
			if (columns != null && columns.Length != 0)
			{
				for (int i = 0; i < columns.Length;i++)
				{
					ReadConfiguration(columns[i], owner, resultCfg, 0);
				}
			}
			return resultCfg;
		}

		public override string ToString()
		{
			return "ColumnTemplateReadAction";
		}
	}
}
