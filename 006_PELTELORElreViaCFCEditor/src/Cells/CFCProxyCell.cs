using System;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Stands in for a cell while it is dragged: it has the cell's size and the offset to the
	/// pointer as its bounds.
	/// </summary>
	class CFCProxyCell : GfxCell
	{
		public CFCProxyCell(CFCCell cell)
		{
			Cell = cell;
			Size = cell.Size;
		}

		/// <summary>
		/// The dragged cell.
		/// </summary>
		public CFCCell Cell { get; private set; }
	}
}
