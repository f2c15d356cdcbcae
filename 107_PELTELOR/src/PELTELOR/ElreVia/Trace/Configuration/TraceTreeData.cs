using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Trace.Configuration
{
	/// <summary>
	/// instance of this handles data for node in TraceListEditor
	///</summary>
	public class TraceTreeData
	{
		/// <summary>
		/// Only this constructor turns the colour swatch on; the text-only constructor leaves it
		/// off.
		/// </summary>
		public TraceTreeData(Color color, string stText, bool bVisible, bool bEnabled)
		{
			_bColor = true;
			_color = color;
			_stText = stText;
			_bVisible = bVisible;
			_bEnabled = bEnabled;
		}

		/// <summary>
		/// Text-only node: no swatch, and it stays visible and enabled by default.
		/// </summary>
		public TraceTreeData(string stText)
		{
			_stText = stText;
		}


		bool _bColor = false;

		Color _color = Color.Black;
		string _stText = string.Empty;
		bool _bVisible = true;
		bool _bEnabled = true;

		#region public properties

		/// <summary>
		/// retrun wether a color must be shown
		///</summary>
		public bool ShowColor
		{
			get
			{
				return _bColor;
			}
		}

		/// <summary>
		/// return the color
		///</summary>
		public Color GetColor()
		{
			return _color;
		}


		/// <summary>
		/// return the text
		///</summary>
		public string Text
		{
			get
			{
				return _stText;
			}
		}


		public bool Visible
		{
			get
			{
				return _bVisible;
			}
			set
			{
				_bVisible = value;
			}
		}

		internal bool Enabled
		{
			get
			{
				return _bEnabled;
			}
		}


		#endregion


	}



	/// <summary>
	/// Renders TraceTreeData in TraceListEditor
	///</summary>
	internal sealed class TraceTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// One shared renderer instance serves every TraceListEditor cell.
		/// </summary>
		static ITreeTableViewRenderer s_renderer = new TraceTreeTableViewRenderer();



		public static ITreeTableViewRenderer Renderer
		{
			get
			{
				return s_renderer;
			}
		}


		public TraceTreeTableViewRenderer()
			: base(false)
		{
		}


		/// <summary>
		/// Static brush shared by all draws; callers must not dispose it.
		/// </summary>
		static Brush s_brushInvisible = new SolidBrush(Color.White);


		/// <summary>
		/// Draw the cell
		///</summary>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Every cell this renderer draws must hold TraceTreeData, otherwise drawing throws.
			TraceTreeData oTraceTreeData = node.CellValues[nColumnIndex] as TraceTreeData;
			if (oTraceTreeData == null)
				throw new ArgumentException("No node data");

			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Contents);


			if (oTraceTreeData.ShowColor == true)
			{
				int width = 16;
				int height = 6;

				// A disabled node always gets a white swatch, whatever its colour.
				using (Brush myBrush = new SolidBrush(oTraceTreeData.Enabled == true ? oTraceTreeData.GetColor() : Color.White))
				{
					using (Pen myPen = new Pen(Color.Gray))
					{

						// The 16x6 swatch sits 4 px from the left, centred vertically. For a 20 px
						// row the top is at bounds.Top + 10 - 3 = +7.
						Rectangle oClReck = new Rectangle(bounds.Left + 4, bounds.Top + bounds.Height / 2 - height / 2, width, height);
						if (oTraceTreeData.Visible == true)
						{
							g.FillRectangle(myBrush, oClReck);
						}
						else
						{
							g.FillRectangle(s_brushInvisible, oClReck);
						}
						// Paint border
						g.DrawRectangle(myPen, oClReck);
						// Moves the text start past the swatch. Together with the 10 px added
						// below, text starts 26 px in with a swatch and 10 px without.
						bounds.Offset(width, 0);
					}
				}
			}

			string stText = oTraceTreeData.Text;

			// With null text only the swatch is drawn and the text background is left unfilled.
			if (stText != null)
			{
				StringFormat format = GetStringFormat(view, nColumnIndex);

				bounds.X += 10;
				bounds.Width -= 2;

				// The background covers only the text area, never the swatch.
				using (Brush brush = GetBackColorBrush(node, nColumnIndex))
					g.FillRectangle(brush, bounds);
				using (Brush brush = GetForeColorBrush(node, nColumnIndex))
				{
					using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
						g.DrawString(stText, font, brush, bounds, format);
				}
			}
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// Assumes the cell holds TraceTreeData; any other value ends in a
			// NullReferenceException. The returned brush belongs to the caller, which disposes it.
			if ((node.CellValues[nColumnIndex] as TraceTreeData).Enabled == false)
			{
				return new SolidBrush(Color.LightGray);
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}

		/// <summary>
		/// Measures the desired width of the content in a text cell. This is used to fit a column's width to the
		/// column's contents.
		/// </summary>
		/// <param name="node">The node the cell belongs to.</param>
		/// <param name="nColumnIndex">The index of the column in the item's Columns collection.</param>
		/// <param name="g">The Graphics object to use for measuring.</param>
		/// <returns>The desired width of the cell.</returns>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			// A fitted column gets 15 px beyond the base text width, because DrawCell shifts the
			// text right.
			return base.GetPreferredWidth(node, nColumnIndex, g) + 15;
		}




		/// <summary>
		/// Converts a cell value to its string representation.
		/// </summary>
		/// <param name="value">The cell value.</param>
		/// <returns>The string representation of value.</returns>
		protected override string ConvertToString(object value)
		{
			// Null stays null; any non-null value other than TraceTreeData throws.
			if (value != null)
			{
				TraceTreeData oTraceTreeData = value as TraceTreeData;
				if (oTraceTreeData == null)
					throw new ArgumentException("No node data");

				return oTraceTreeData.Text;
			}
			return null;
		}


		/// <summary>
		/// Gets the rectangle to overlay with a text box with which to edit 
		/// the cell.
		/// </summary>
		/// <param name="node">The node the cell belongs to.</param>
		/// <param name="nColumnIndex">The index of the column in the item's Columns collection.</param>
		/// <param name="g">A Graphics object to use for measuring.</param>
		/// <returns></returns>
		public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Contents);
		}

		public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			string stRepresentation = string.Empty;

			// Unlike ConvertToString, a missing or foreign cell value gives an empty string
			// instead of throwing.
			TraceTreeData oTraceTreeData = node.CellValues[nColumnIndex] as TraceTreeData;

			if (oTraceTreeData != null)
			{
				stRepresentation = oTraceTreeData.Text;
			}

			return stRepresentation;
		}

	}
}
