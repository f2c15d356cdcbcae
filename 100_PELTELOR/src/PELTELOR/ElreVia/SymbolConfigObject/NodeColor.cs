using System.Drawing;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>The text colors of the symbol configuration editor's rows.</summary>
	internal static class NodeColor
	{
		internal static readonly Color Normal = SystemColors.WindowText;

		/// <summary>Exported, but unknown to the compiler or beyond its maximal access.</summary>
		internal static readonly Color Invalid = Color.Red;

		/// <summary>Stored for another library version than the compiler's.</summary>
		internal static readonly Color Outdated = Color.DarkOrange;

		/// <summary>Exported by an attribute in the code, not by the configuration.</summary>
		internal static readonly Color Attribute = Color.Blue;
	}
}
