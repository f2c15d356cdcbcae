/*
 * A single shared renderer for text columns that supplies tooltip text for parameter nodes. In the
 * allowed-value column the text lists the enum entries as "key: name" lines. In every other column
 * it is the node's own Tooltip.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	internal class TooltipTreeTableViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer2
	{
		private static TooltipTreeTableViewRenderer s_renderer = new TooltipTreeTableViewRenderer();
        private TooltipTreeTableViewRenderer() : base(false) { }

		/// <summary>
		/// Nodes that are not parameter nodes, such as groups, always report that they need a
		/// tooltip. The allowed-value column needs one only when the node has enum values.
		/// </summary>
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			if(node != null)
			{
				UsrPrmNode userProgramNode = node.View.GetModelNode(node) as UsrPrmNode;
				if (userProgramNode != null)
				{
					if(nColumnIndex == ColumnConfig.ALLOWEDVALUE)
						return userProgramNode.EnumValues.Count > 0;
					else
						return !String.IsNullOrEmpty(userProgramNode.Tooltip);
				}
				else
					return true;
			}
			return false;
		}

		public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if(node != null)
			{
				UsrPrmNode userProgramNode = node.View.GetModelNode(node) as UsrPrmNode;
				if (userProgramNode != null)
				{
					if (nColumnIndex == ColumnConfig.ALLOWEDVALUE)
					{
						string stTooltip = string.Empty;
						int nNumberOfEnums = 0;
						foreach (KeyValuePair<System.IConvertible, string> enumValue in userProgramNode.EnumValues)
						{
							stTooltip += String.Format("{0}: {1}\n", enumValue.Key, enumValue.Value);
							nNumberOfEnums++;
							// The check comes after the count goes up, so up to 11 entries are
							// listed. "..." is appended as soon as the 11th is added, even when
							// there are exactly 11.
							if (nNumberOfEnums > 10)
							{
								stTooltip += "...";
								break;
							}
						}
						return stTooltip;
					}
					else
						return userProgramNode.Tooltip;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the one instance created when the type loads. Every column using this renderer
		/// shares it.
		/// </summary>
		internal static ITreeTableViewRenderer GetInstance()
		{
			return s_renderer;
		}
	}
}
