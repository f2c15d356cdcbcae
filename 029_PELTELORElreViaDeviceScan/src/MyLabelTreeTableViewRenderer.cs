namespace PELTELOR.ElreVia.DeviceScan
{
	#region Usings

	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.DeviceObject;

	#endregion

	/// <summary>
	/// A renderer that renders the text of the cell similar to LabelTreeTableViewRenderer
	/// but renders the cell content in red if device is not equeal.
	/// </summary>
	internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{

		#region Constructor


		/// <summary>
		/// Initializes a new instance of the MyLabelTreeTableViewRenderer class.
		/// </summary>
		/// <param name="bPathEllipses">Ellipses to be used when path is too long to be shown.</param>
		public MyLabelTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{

		}

		#endregion

		#region Overrides

		/// <summary>
		/// Gets the foreground brush with which to draw the cell content.
		/// </summary>
		/// <param name="node">The node whose cell content to draw.</param>
		/// <param name="nColumnIndex">The column whose cell content to draw.</param>
		/// <returns>The brush with with to draw the cell content.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> is null.</exception>
		/// <exception cref="ArgumentException">The node is not associated with a view.</exception>
		protected override Brush GetForeColorBrush
		(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			// The first two columns (name and type) are coloured by how the device compares with
			// the configuration. Later columns are coloured by the state of their additional
			// parameters.
			DeviceScanNode scanNode = node.View.GetModelNode(node) as DeviceScanNode;
			if (nColumnIndex < 2 && scanNode != null)
			{
                // for diff view (configured <-> scanning) scanned device tree nodes shown in red
                if (scanNode.ItemData.bShowDifferencesActive)
                {
                    // An error wins over equality. A device with bDeviceError is red even when it
                    // compares equal.
                    if (scanNode.ItemData.bDeviceError || !scanNode.ItemData.bDeviceIsEqual)
                        return new SolidBrush(Color.Red);

                    else if (scanNode.ItemData.bDeviceIsEqual)
                        return new SolidBrush(Color.Green);
                }
                // Outside the difference view, name and type use a lightened form of the view's
                // fore colour, so they look greyed out.
                return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
			}


            // Only columns from index 2 on reach this point. A parameter is orange only if it has
            // an AdditionalInfo entry marked as differing from the configuration. A parameter
            // without an entry keeps the default colour.
            if (scanNode != null && scanNode.ItemData.AdditionalParams != null)
            {
                foreach (DeviceScanAdditionalParameters addParam in scanNode.ItemData.AdditionalParams)
                {
                    // The first parameter bound to this column decides the colour.
                    if (addParam.nColumnIndex == nColumnIndex &&
                        scanNode.ItemData.AdditionalInfo.ContainsKey(addParam) &&
                        !scanNode.ItemData.AdditionalInfo[addParam].bValueEqualToConfig)
                    {
                        // additional parameter that isn't equal to the parameter in the configuration
                        return new SolidBrush(Color.Orange);
                    }
                }   
            }                

            return base.GetForeColorBrush(node, nColumnIndex);
        }




        /// <summary>
		/// Gets the font style with which to draw the cell content.
		/// </summary>
		/// <param name="node">The node whose cell content to draw.</param>
		/// <param name="nColumnIndex">The column whose cell content to draw.</param>
		/// <returns>The font style with which to draw the cell content.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> is null.</exception>
		/// <exception cref="ArgumentException">The node is not associated with a view.</exception>
		protected override FontStyle GetFontStyle
		(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			DeviceScanNode scanNode = node.View.GetModelNode(node) as DeviceScanNode;

			// In the name and type columns, italic marks a difference while the difference view is
			// active. Bold marks a device with several descriptions. Both can apply together.
			if (nColumnIndex < 2)
			{
				FontStyle style = base.GetFontStyle(node, nColumnIndex);
				if (scanNode != null)
				{
                    if (scanNode.ItemData.bShowDifferencesActive && !scanNode.ItemData.bDeviceIsEqual)
                    {
                        style = style | FontStyle.Italic;
                    }
                    if (scanNode.ItemData.DevDescCount > 1)
                    {
                        style = style | FontStyle.Bold;
                    }
					return style;
				}
			}

            // Here italic marks a parameter the user has edited; DeviceScanNode.SetValue sets
            // bEdited.
            if (scanNode != null && scanNode.ItemData.AdditionalParams != null)
            {
                foreach (DeviceScanAdditionalParameters addParam in scanNode.ItemData.AdditionalParams)
                {
                    if (addParam.nColumnIndex == nColumnIndex &&
                        scanNode.ItemData.AdditionalInfo.ContainsKey(addParam) &&
                        scanNode.ItemData.AdditionalInfo[addParam].bEdited)
                    {
                        // edited additional parameter
                        return base.GetFontStyle(node, nColumnIndex) | FontStyle.Italic;
                    }
                }
            }

            return base.GetFontStyle(node, nColumnIndex);
        }
	
		/// <summary>
		/// Gets the singleton instance of this class.
		/// </summary>
		public static ITreeTableViewRenderer NormalString
		{
			get
			{
				return s_normalString;
			}
		}
		/// <summary>
		/// DeviceScanModel gives this one instance to both of its columns, so it must hold no
		/// per-cell state.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);

        /// <summary>
		/// Draws a value for a specified cell using a specified graphics context.
		/// </summary>
		/// <param name="node">The node whose cell to draw.</param>
		/// <param name="nColumnIndex">The column whose cell to draw.</param>
		/// <param name="g">The graphics context with which to draw the cell content.</param>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> is null.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="g"/> is null.</exception>
		/// <exception cref="ArgumentException">The node is not associated with a view.</exception>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{

			#region Check parameters

			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			TreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}


			#endregion
			// In the device type column, a node with more than one description gets a trailing
			// "..." to show that another description can be picked.
			DeviceScanNode myNode = node.View.GetModelNode(node) as DeviceScanNode;
			bool bAddElipses = false;
			string stText = ConvertToString(node.CellValues[nColumnIndex]);
			if (myNode != null && myNode.ItemData.DevDescCount > 1 && nColumnIndex == 1) // more than one device description and "Device type" column 
				bAddElipses = true;

			// A null cell value draws nothing, not even the background.
			if (stText != null)
			{

                // The cell is drawn on one line, so each line break becomes two spaces. "\r\n" is
                // replaced first; otherwise it would become four spaces.
                stText = stText.Replace("\r\n", "  "); // carriage return for multi-line boxes 
				stText = stText.Replace("\r", "  ");
				stText = stText.Replace("\n", "  ");
				#region Normal string rendering

				StringFormat stringFormat = this.GetStringFormat(view, nColumnIndex);
				Rectangle rect = node.GetBounds(nColumnIndex, PELTELOR.ElreVia.Controls.Controls.CellBoundsPortion.VisiblePartWithoutBorders);

				#region Draw background

				// The background starts 2 pixels right of the cell bounds and leaves that strip
				// undrawn.
				rect.X += 2;
				rect.Width -= 2;

				using (Brush brushBackColor = this.GetBackColorBrush(node, nColumnIndex))
				{
					g.FillRectangle(brushBackColor, rect);
				}

				#endregion
				#region Draw content

				// GetForeColorBrush creates a new brush on every call, so it is disposed here.
				using (Brush brushForeColor = this.GetForeColorBrush(node, nColumnIndex))
				{
					using (Font font = new Font(view.Font, this.GetFontStyle(node, nColumnIndex)))
					{
                        // Text longer than 4096 characters is cut before it is measured and drawn.
                        if (stText.Length > MAX_STRING_LENGTH)
                            stText = stText.Substring(0, MAX_STRING_LENGTH); // not draw too long string for performance
						g.DrawString(stText, font, brushForeColor, rect, stringFormat);
						if (bAddElipses)
						{
							// The "..." is drawn one pixel lower into the rightmost 20 pixels,
							// over the end of the text. For example, rect X=12 and width 148 give
							// X=140 and width 20.
							rect.Y += 1;
							rect.Height -= 1;
							rect.X += rect.Width - 20;
							rect.Width = 20;
							g.DrawString("...", font, brushForeColor, rect, stringFormat);
						}
					}
				}

				#endregion

				#endregion
			}
		}

		private static readonly int MAX_STRING_LENGTH = 4096; // max string length rendered in one cell

		#endregion

		
	}
}
