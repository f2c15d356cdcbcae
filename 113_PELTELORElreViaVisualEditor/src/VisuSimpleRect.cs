using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Interface Representation of a Range
	/// </summary> 
	public class VisuSimpleRect
	{
		///<summary>top left corner</summary>
		public UInt16	ptTlX;
		///<summary>top left corner</summary>
		public UInt16	ptTlY;
		///<summary>bottom right corner</summary>
		public UInt16	ptBrX;
		///<summary>bottom right corner</summary>
		public UInt16	ptBrY;

		/// <summary>
		/// Spans from the origin to the size.
		/// </summary>
		public VisuSimpleRect(Size sz)
		{
			ptTlX = 0;
			ptTlY = 0;
			ptBrX = (UInt16) sz.Width;
			ptBrY = (UInt16) sz.Height;
		}

		/// <summary>
		/// Creates a new SimpleRect instance for the given origin and size.
		/// </summary>
		public VisuSimpleRect(Rectangle rect)
		{
			// Casts are unchecked: negative or over 65535 coordinates wrap, e.g. -1 becomes 65535.
			ptTlX = (UInt16) rect.X;
			ptTlY = (UInt16) rect.Y;
			ptBrX = (UInt16) rect.Right;
			ptBrY = (UInt16) rect.Bottom;
		}
	}
}
