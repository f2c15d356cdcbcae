using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
	/// <summary>
	/// The editor view is required, so the constructor rejects null.
	/// </summary>
	internal class PositionDataComparer : IComparer
	{
		private IEditorView _editorView;
		
		internal PositionDataComparer(IEditorView editorView)
		{
			if (editorView == null)
			{
				throw new ArgumentNullException("editorView");
			}
			this._editorView = editorView;
		}
		
		#region IComparer Member
		
		/// <summary>
		/// Vergleicht zwei Objekte miteinander.
		/// </summary>
		/// <param name="x">Erstes Objekt.</param>
		/// <param name="y">Zweites Objekt.</param>
		/// <returns>-1, falls x vor y angezeigt, 1 falls es umgekehrte Reihenfolge und 0 falls x = y.</returns>
		public int Compare( Object x, Object y)
		{
			// Direct casts throw InvalidCastException for any element that is not PositionData.
			PositionData positionDataX = (PositionData)x;
			PositionData positionDataY = (PositionData)y;
			
			var posX = positionDataX.Position;
			var posY = positionDataY.Position;		
			
			// Ordering is delegated entirely to the editor view, so the sort order of breakpoint
			// entries follows however the open editor ranks positions.
			return this._editorView.ComparePositions( posX, posY );
		}
		#endregion
	}
}
