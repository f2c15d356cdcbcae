using System;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// A text cell of an IEC expression or name (an element's text, a pin's text, a type).
	/// </summary>
	class CFCSynEdTextCell : CFCTextCell
	{
		public CFCSynEdTextCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId)
		{
		}

		/// <summary>
		/// True while the text holds a name the auto declaration proposed and the user has not
		/// changed it yet.
		/// </summary>
		public bool AutoTextPrepared { get; set; }
	}
}
