/*
 * Checks a text editor's font name and height whenever a property edit reaches this listener, and
 * reverts the pending value when a check fails. The stored name and height are read from the
 * element members and serve as the values to revert to. The value being edited replaces its stored
 * counterpart before checking. The checks run in order: the height must be positive, the name must
 * resolve to that family, and the glyph widths must match. Each failure shows a warning, and the
 * method still returns true.
 */
using PELTELOR.ElreVia.Core;
namespace PELTELOR.ElreVia.VisualElem.Texteditor
{
	using System;
	using System.Drawing;
	using PropertyView;

	using System.Windows.Forms;

	/// <summary>
	/// Font must be known, mono-spaced and its height greater than 0.
	/// </summary>
	[Core.Components.TypeGuid("{E5FDFD26-5E37-4826-ABC0-1581B0BCD1FA}")]
	internal sealed class FontComplexPropertyChangeListener : IComplexPropertyChangeListener
	{
		#region Constants
		private const string PATH_FONTNAME = "m_Font.Name";
		private const string PATH_FONTHEIGHT = "m_Font.Height";

		/// <summary>
		/// Height used when the height member is missing or holds null.
		/// </summary>
		private const int DEFAULT_FONT_HEIGHT = 12;
		#endregion
		
		#region Fields
		/// <summary>
		/// Its bitmap serves only as a drawing surface for a Graphics object used in text
		/// measuring.
		/// </summary>
		private static readonly System.Drawing.Icon GRAPHICS_PROVIDING_ICON;
		#endregion
		
		#region Constructors
		static FontComplexPropertyChangeListener()
		{
			GRAPHICS_PROVIDING_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(FontComplexPropertyChangeListener), "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico");
		}
		#endregion
		
		#region Methods
		/// <see cref="VisualElem.Meter.ComplexPropertyChangeListener.PropertyChanged"/>
		public bool PropertyChanged(
			IVisualElemMemberProvider visualElemMemberProvider,
			Guid guidOwningObject,
			IPropertyViewNode propertyViewNode,
			ITypeNode typeNode,
			long lTypeNodeId,
			ITypeNodeTree typeNodeTree,
			ref object currentValue)
		{
			string fontName = null;
			int fontHeight = 0;
			
			IVisualElemMember visualElemMember = null;

			// font name
			string stFontName = string.Empty;
			// stFontName stays empty if the member or its value is missing, so a later revert
			// would then write an empty name.
			visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_FONTNAME, true, "Courier New");
			if (visualElemMember != null)
			{
				if (visualElemMember != null && visualElemMember.Value != null)
				{
					stFontName = System.Convert.ToString(visualElemMember.Value);
				}
			}
			
			if (PATH_FONTNAME.Equals(typeNode.CompletePath))
			{
				fontName = System.Convert.ToString(currentValue);
			}
			else
			{
				fontName = stFontName;
			}
			
			
			// font height
			int fontH = DEFAULT_FONT_HEIGHT;
			visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_FONTHEIGHT, true, DEFAULT_FONT_HEIGHT);
			if (visualElemMember != null)
			{
				if (visualElemMember != null && visualElemMember.Value != null)
				{
					fontH = System.Convert.ToInt32(visualElemMember.Value);
				}
			}
			
			if (PATH_FONTHEIGHT.Equals(typeNode.CompletePath))
			{
				fontHeight = System.Convert.ToInt32(currentValue);
			}
			else
			{
				fontHeight = fontH;
			}
			
			
			// Does font height follow specification? (>0)
			if (fontHeight <= 0)
			{
				currentValue = fontH;
				APEnvironment.MessageService.Warning(PELTELOR.ElreVia.VisualElem.Strings.InvalidFontSize_Error, string.Empty, null);
			    return true;
			}
			
			// Check if the font name is known and accepted
			Font newFont = new Font(fontName, fontHeight, FontStyle.Regular, GraphicsUnit.Point);
			if(!fontName.Equals(newFont.Name))
			{
				currentValue = stFontName;
				APEnvironment.MessageService.Warning(string.Format(PELTELOR.ElreVia.VisualElem.Strings.UnknownFontName_Error, fontName), string.Empty, null);
			    return true;
			}
			
			using (Graphics g = Graphics.FromImage(GRAPHICS_PROVIDING_ICON.ToBitmap()))
			{
				Size maxwindowsize = new Size(1000, 1000);
				TextFormatFlags textflags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform| TextFormatFlags.NoPadding;
				
				// The width of '-' is the reference. Widths are truncated to whole pixels before
				// they are compared.
				SizeF size1 = TextRenderer.MeasureText(g, "-", newFont, maxwindowsize, textflags);
				int reference_width = (int)size1.Width;
				int reference_height = (int)size1.Height;
				
				bool flFontIsMonospaced = true;
				char[] charsToTest = new char[]{'i', 'a', 'Z', '%', '#', 'a', 'B', 'l', 'm', ',', '.'};
				// Any tested character whose width differs from the reference marks the font as
				// not monospaced, for example 'i' and 'm' in a proportional font.
				for(int i = 0; i < charsToTest.Length; i++)
				{
					size1 = TextRenderer.MeasureText(g, charsToTest[i].ToString(), newFont, maxwindowsize, textflags);
					if((int)size1.Width != reference_width)
						flFontIsMonospaced = false;
				}
				
				if(!flFontIsMonospaced)
				{
					currentValue = stFontName;
					APEnvironment.MessageService.Warning(PELTELOR.ElreVia.VisualElem.Strings.NoMonospacedFont_Error, string.Empty, null);
				}
			}

			// The result is true on every path, including those where currentValue was reverted.
			return true;
		}
		#endregion

		/// <see cref="VisualElem.Meter.ComplexPropertyChangeListener.Replace"/>
		public void Replace(
			int nPositionOffset, 
			int nLength, 
			string stReplacement, 
			IVisualElemMemberProvider visualElemMemberProvider,
			Guid guidOwningObject,
			ITypeNode typeNode, 
			long lTypeNodeId,
			ITypeNodeTree typeNodeTree)
		{
		}
	}
}
