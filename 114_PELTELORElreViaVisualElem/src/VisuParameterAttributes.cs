using System;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The pragma attributes of a visualization's parameter (an interface variable): 'hide' keeps the
	/// parameter from the user; the others (the range attributes among them) go to its type node.
	/// </summary>
	internal static class VisuParameterAttributes
	{
		private const string HIDE = "hide";

		internal static bool IsHidingAttribute(string stAttribute, string stValue)
		{
			return string.Equals(stAttribute, HIDE, StringComparison.OrdinalIgnoreCase);
		}

		internal static bool CopyAttributeToNode(string stAttribute, string stValue)
		{
			return !IsHidingAttribute(stAttribute, stValue);
		}
	}
}
