/*
 * Draws a property cell as an optional icon followed by the value's text, shortened to fit the
 * cell. ObjectRendererFactory builds one ObjectRenderer and returns it for every guid, so all
 * cells share the same icon.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
	#region class ObjectRendererFactory

	internal sealed class ObjectRendererFactory : IPropertyViewRendererFactory
	{
		private ObjectRenderer _renderer = null;

		internal ObjectRendererFactory(Icon icon)
		{
			_renderer = new ObjectRenderer(icon);
		}

		public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
		{
			return _renderer;
		}
	}

	#endregion

	#region class ObjectRenderer

	internal sealed class ObjectRenderer : IPropertyViewRenderer
	{
		private Icon _icon;

		internal ObjectRenderer(Icon icon)
		{
			_icon = icon;
		}

		//----------------------------------------------------------------------
		// IPropertyViewRenderer Members:
		//----------------------------------------------------------------------
		#region IPropertyViewRenderer Members

		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			if (null != nodeDescription.Value)
			{
				string stCellText = GetStringRepresentation(nodeDescription, nColumnIndex);
				// Null values, and values whose text is empty, draw nothing, not even the icon.
				if (false == string.IsNullOrEmpty(stCellText))
				{
					Rectangle rect = nodeDescription.Bounds;
					// Without an icon the text uses the full cell rectangle with no offset.
					if (null != _icon)
					{
						Rectangle bounds = nodeDescription.Bounds;
						bounds.X += 1;
						bounds.Y += 1;
						bounds.Width = _icon.Width;
						bounds.Height = _icon.Height;
						g.DrawIcon(_icon, bounds);
						rect.X += _icon.Width + 2;
						rect.Y += 2;
						rect.Width -= _icon.Width + 2;
					}
					// The marker "__All", which AlarmAcceptEditPostProcessor writes, is shown as
					// the localized all text before it is shortened.
					if ("__All".Equals(stCellText))
					{
						stCellText = Strings.All_Text;
					}
					stCellText = GetTruncatedText(stCellText, rect.Width, nodeDescription.Font);
					using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
						g.DrawString(stCellText, nodeDescription.Font, brush, rect);
				}
			}
		}

		public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			return nodeDescription.Bounds;
		}

		public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			return nodeDescription.Bounds.Width;
		}

		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			if (null == nodeDescription.Value)
			{
				return string.Empty;
			}
			else
			{
				return nodeDescription.Value.ToString();
			}
		}

		#endregion

		/// <summary>
		/// Appends "..." and removes characters in front of it from the end until the measured
		/// width fits or no original characters remain, in which case only "..." is left. Text that
		/// already fits is returned unchanged.
		/// </summary>
		internal string GetTruncatedText(string stText, int iColWidth, Font font)
		{
			int iTextWidth = TextRenderer.MeasureText(stText, font).Width;
            if (iTextWidth > iColWidth)
            {
				StringBuilder sbTemp = new StringBuilder();
				sbTemp.Append(stText).Append("...");
            	int i = stText.Length - 1;
            	while ((iTextWidth > iColWidth) && (i >= 0))
				{
					sbTemp.Remove(i, 1);
					stText = sbTemp.ToString();
					iTextWidth = System.Windows.Forms.TextRenderer.MeasureText(stText, font).Width;
					--i;
				}
			}
            return stText;
		}
	}

	#endregion
}
