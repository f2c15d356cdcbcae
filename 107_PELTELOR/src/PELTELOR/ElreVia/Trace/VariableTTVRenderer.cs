/*
 * Paints tree-table cells of the trace variable list in two forms, chosen by the cell's value. A
 * TraceSignal becomes a small color swatch followed by the signal's display name. An
 * FCursorsDrawInfo becomes the first cursor value, and, when there is a second cursor, a
 * separator, its value and a delta of their difference. GetPreferredWidth measures the cursor form
 * piece by piece. Display names come from GetDisplayName, which reads the hide-instance-paths flag
 * anew on every call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Trace
{
	public class VariableTTVRenderer : LabelTreeTableViewRenderer
	{

		/// <summary>
		/// Queried on each name lookup, so a changed setting applies at the next paint without a
		/// new renderer.
		/// </summary>
		Fun0<bool> m_getHideInstancePaths;

		#region LabelTreeTableViewRenderer overrides, public

		public VariableTTVRenderer( Fun0<bool> getHideInstancePaths ) : base(false)
		{
			m_getHideInstancePaths = getHideInstancePaths;

		}


		public override void DrawCell( TreeTableViewNode node, int nColumnIndex, Graphics g )
		{
			if( node == null )
				throw new ArgumentNullException( "node" );
			if( g == null )
				throw new ArgumentNullException( "g" );
			TreeTableView view = node.View;
			if( view == null )
				throw new ArgumentException( "The node is not associated with a view." );

			// Exactly one of these casts succeeds for a supported cell; if neither does, the cell
			// cannot be drawn and an ArgumentException is thrown.
			TraceSignal trsig = node.CellValues[nColumnIndex] as TraceSignal;
			FCursorsDrawInfo cursorsDrawInfo = node.CellValues[nColumnIndex] as FCursorsDrawInfo;
			if( trsig == null && cursorsDrawInfo == null )
				throw new ArgumentException( "No node data" );

			Rectangle bounds = node.GetBounds( nColumnIndex, CellBoundsPortion.TextArea );
			if( trsig != null )
				DrawVariables( node, nColumnIndex, g, view, trsig, bounds );
			else if( cursorsDrawInfo != null )
				DrawCursorValues( node, nColumnIndex, g, view, cursorsDrawInfo, bounds );
		}

		/// <summary>
		/// Each piece is measured, drawn, then bounds.X moves right and bounds.Width shrinks by its
		/// truncated width, so the next piece starts where the last ended. For example, with
		/// bounds.X 100, a 40-pixel first value and a 10-pixel separator, the second value starts
		/// at 152. A Selected cursor is drawn bold; separators use the node's font style.
		/// </summary>
		private void DrawCursorValues( TreeTableViewNode node, int nColumnIndex, Graphics g, TreeTableView view, FCursorsDrawInfo cursorsDrawInfo, Rectangle bounds )
		{
			StringFormat format = GetStringFormat( view, nColumnIndex );
			bounds.X += 2;
			bounds.Width -= 2;
			if( cursorsDrawInfo.FirstCursor != null )
			{
				string v1 = cursorsDrawInfo.FirstCursor.Value;
				using( Font font = new Font( view.Font, cursorsDrawInfo.FirstCursor.Selected ? FontStyle.Bold : FontStyle.Regular ) )
				{
					SizeF sizeTextV1 = g.MeasureString( v1, font, bounds.Width, format );
					using( Brush brush = GetForeColorBrush( node, nColumnIndex ) )
						g.DrawString( v1, font, brush, bounds, format );
					bounds.X += (int)sizeTextV1.Width;
					bounds.Width -= (int)sizeTextV1.Width;
				}
			}

			// Without a first cursor the line begins with the separator; the separator width is
			// measured once and reused for both separators.
			if( cursorsDrawInfo.SecondCursor != null )
			{
				string stSeparator = " | ";
				int nSepWidth = 0;
				using( Font fontSep = new Font( view.Font, GetFontStyle( node, nColumnIndex ) ) )
					nSepWidth = (int)g.MeasureString( stSeparator, fontSep, bounds.Width, format ).Width;
				using( Font fontSep = new Font( view.Font, GetFontStyle( node, nColumnIndex ) ) )
				using( Brush brush = GetForeColorBrush( node, nColumnIndex ) )
				{
					g.DrawString( stSeparator, fontSep, brush, bounds, format );
					bounds.X += nSepWidth;
					bounds.Width -= nSepWidth;
				}
				string v2 = cursorsDrawInfo.SecondCursor.Value;
				using( Font font = new Font( view.Font, cursorsDrawInfo.SecondCursor.Selected ? FontStyle.Bold : FontStyle.Regular ) )
				{
					SizeF sizeTestV2 = g.MeasureString( v2, font, bounds.Width, format );
					using( Brush brush = GetForeColorBrush( node, nColumnIndex ) )
						g.DrawString( v2, font, brush, bounds, format );
					bounds.X += (int)sizeTestV2.Width;
					bounds.Width -= (int)sizeTestV2.Width;
				}
				using( Font fontSep = new Font( view.Font, GetFontStyle( node, nColumnIndex ) ) )
				using( Brush brush = GetForeColorBrush( node, nColumnIndex ) )
				{
					g.DrawString( stSeparator, fontSep, brush, bounds, format );
					bounds.X += nSepWidth;
					bounds.Width -= nSepWidth;
					// The delta text comes last and gets whatever width remains.
					g.DrawString( "Δ" + cursorsDrawInfo.DiffString, fontSep, brush, bounds, format );
				}
			}
		}

		private void DrawVariables( TreeTableViewNode node, int nColumnIndex, Graphics g, TreeTableView view, TraceSignal ts, Rectangle bounds )
		{
			// The swatch is 16 by 6 pixels, 4 pixels in from the left and centred vertically: for
			// a 20-pixel-high cell its top is bounds.Top + 7.
			int cxGraphColorWidth = 16;
			int cyGraphColorHeight = 6;

			// Draw the little graph color rectangle
			Pen graphColorBorderPen = Pens.Gray;
			using( Brush graphColorBrush = new SolidBrush( Color.FromArgb( ts.nGraphColor ) ) )
			{
				Rectangle rcGraphColor = new Rectangle( bounds.Left + 4, bounds.Top + (bounds.Height / 2) - (cyGraphColorHeight / 2), cxGraphColorWidth, cyGraphColorHeight );
				// A hidden signal shows a white swatch, still with the gray border.
				Brush b = ts.Visible ? graphColorBrush : Brushes.White;
				g.FillRectangle( b, rcGraphColor );
				g.DrawRectangle( graphColorBorderPen, rcGraphColor );
			}

			bounds.Offset( cxGraphColorWidth, 0 );
			// The text area is moved past the swatch width, and the two leading spaces add a
			// further gap before the name.
			string stText = "  " + GetDisplayName( ts );
			StringFormat format = GetStringFormat( view, nColumnIndex );
			bounds.X += 2;
			bounds.Width -= 2;

			// The back color is filled before drawing, so the name sits on the node's background.
			using( Brush brush = GetBackColorBrush( node, nColumnIndex ) )
				g.FillRectangle( brush, bounds );

			using( Brush brush = GetForeColorBrush( node, nColumnIndex ) )
			using( Font font = new Font( view.Font, GetFontStyle( node, nColumnIndex ) ) )
				g.DrawString( stText, font, brush, bounds, format );
		}

		/// <summary>
		/// Cursor cells get their measured width; every other cell takes the base preferred width
		/// plus 15 pixels.
		/// </summary>
		public override int GetPreferredWidth( TreeTableViewNode node, int nColumnIndex, Graphics g )
		{
			FCursorsDrawInfo cursorsDrawInfo = node.CellValues[nColumnIndex] as FCursorsDrawInfo;
			if( cursorsDrawInfo != null )
				return MeasureCursorValueStringWidth( node, nColumnIndex, g, node.View, cursorsDrawInfo );
			else
				return base.GetPreferredWidth( node, nColumnIndex, g ) + 15;
		}

		/// <summary>
		/// Follows the piece order of DrawCursorValues but measures against int.MaxValue width so
		/// no piece wraps, summing each width truncated to int; returns 0 when neither cursor is
		/// set.
		/// </summary>
		private int MeasureCursorValueStringWidth( TreeTableViewNode node, int nColumnIndex, Graphics g, TreeTableView view, FCursorsDrawInfo cursorsDrawInfo )
		{
			int width = 0;
			StringFormat format = GetStringFormat( view, nColumnIndex );
			if( cursorsDrawInfo.FirstCursor != null )
			{
				string v1 = cursorsDrawInfo.FirstCursor.Value;
				using( Font font = new Font( view.Font, cursorsDrawInfo.FirstCursor.Selected ? FontStyle.Bold : FontStyle.Regular ) )
				{
					SizeF sizeTextV1 = g.MeasureString( v1, font, int.MaxValue, format );
					width += (int)sizeTextV1.Width;
				}
			}
			if( cursorsDrawInfo.SecondCursor != null )
			{
				using( Font fontSep = new Font( view.Font, GetFontStyle( node, nColumnIndex ) ) )
				{
					SizeF sizeTestStSeparator = g.MeasureString( " | ", fontSep, int.MaxValue, format );
					width += 2 * (int)sizeTestStSeparator.Width;
				}

				string v2 = cursorsDrawInfo.SecondCursor.Value;
				using( Font font = new Font( view.Font, cursorsDrawInfo.SecondCursor.Selected ? FontStyle.Bold : FontStyle.Regular ) )
				{
					SizeF sizeTestV2 = g.MeasureString( v2, font, int.MaxValue, format );
					width += (int)sizeTestV2.Width;
				}
				using( Font fontSep = new Font( view.Font, GetFontStyle( node, nColumnIndex ) ) )
				using( Brush brush = GetForeColorBrush( node, nColumnIndex ) )
				{
					SizeF sizeTestDiff = g.MeasureString( " | Δ" + cursorsDrawInfo.DiffString, fontSep, int.MaxValue, format );
					width += (int)sizeTestDiff.Width;
				}
			}
			return width;
		}

		/// <summary>
		/// Gives a signal's display name, passes a string through and returns null for any other
		/// value, which GetStringRepresentation turns into an empty string.
		/// </summary>
		protected override string ConvertToString( object value )
		{
			TraceSignal ts = value as TraceSignal;
			string st = value as string;
			if( ts != null )
				return GetDisplayName( ts );
			else if( st != null )
				return st;
			return null;
		}


		/// <summary>
		/// The whole text area of the cell counts as editable; g is not used.
		/// </summary>
		public override Rectangle GetEditableArea( TreeTableViewNode node, int nColumnIndex, Graphics g )
		{
			if( node == null )
				throw new ArgumentNullException( "node" );

			return node.GetBounds( nColumnIndex, CellBoundsPortion.TextArea );
		}


		public override string GetStringRepresentation( TreeTableViewNode node, int nColumnIndex )
		{
			string result = ConvertToString( node.CellValues[nColumnIndex] );
			if( result == null )
				return "";
			return result;
		}



		private string GetDisplayName( TraceSignal ts )
		{
			bool bHide = m_getHideInstancePaths();
			return PH.DisplayName( ts, bHide );
		}

		#endregion

	}
}
