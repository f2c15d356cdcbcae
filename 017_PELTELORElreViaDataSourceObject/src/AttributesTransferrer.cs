/*
 * Copies named attributes onto a data source item from a signature, a variable or another item,
 * never overwriting a name the target already has. Each overload reads the source's attribute
 * names, fetches each value and adds it only when the target lacks that name, so values already on
 * the target win.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
	static internal class AttributesTransferrer
	{
		internal static void CopyAttributes(DataSourceItemBase itemTarget, ISignature signSource)
		{
			// A null name array means there is nothing to copy, and the target is left unchanged.
			string[] arrAttr = signSource.Attributes;
			if (arrAttr != null)
			{
				foreach (string stCurAttrName in arrAttr)
				{
					string stAttrValue = signSource.GetAttributeValue(stCurAttrName);
					// First value wins: an attribute already present on the target keeps its
					// current value.
					if (!itemTarget.HasAttribute(stCurAttrName))
						itemTarget.AddAttribute(stCurAttrName, stAttrValue);
				}
			}
		}
		internal static void CopyAttributes(DataSourceItemBase itemTarget, IVariable varSource)
		{
			// As with signatures, a null name array leaves the target unchanged.
			string[] arrAttr = varSource.Attributes;
			if (arrAttr != null)
			{
				foreach (string stCurAttrName in arrAttr)
				{
					string stAttrValue = varSource.GetAttributeValue(stCurAttrName);
					if (!itemTarget.HasAttribute(stCurAttrName))
						itemTarget.AddAttribute(stCurAttrName, stAttrValue);
				}
			}
		}
		internal static void CopyAttributes(DataSourceItemBase itemTarget, DataSourceItemBase itemSource)
		{
			// Names arrive as objects here; any entry that is not a string is skipped.
			foreach (object objAttrName in itemSource.Attributes)
			{
				string stAttrName = objAttrName as string;
				if (stAttrName != null)
				{
					string stAttrValue = itemSource.GetAttributeValue(stAttrName);
					if (!itemTarget.HasAttribute(stAttrName))
						itemTarget.AddAttribute(stAttrName, stAttrValue);
				}
			}
		}
	}
}
