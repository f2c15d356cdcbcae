using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.VisuUtilities
{
	/// <summary>
	/// Contains constants for member attributes corresponding with elements in the visu editor.
	/// </summary>
	public abstract class VisuElemMemberAttributes
	{
		/// <summary>
		/// Constant for the &apos;Clipping&apos; member attribute.
		/// Specifies whether a static color is to be used for the text.
		/// </summary>
		public const string Clipping = "Clipping";

		/// <summary>
		/// Constant for the &apos;DrawFrame&apos; member attribute.
		/// Specifies whether a frame is to be drawn for the element.
		/// </summary>
		public const string DrawFrame = "DrawFrame";

		/// <summary>
		/// Constant for the &apos;ScaleType&apos; member attribute.
		/// Specifies whether scaling is to be performed isotropically (keeping proportions) or anisotropically.
		/// </summary>
		public const string ScaleType = "ScaleType";

		/// <summary>
		///<internal>
		///Constant for the &apos;FrameReferences&apos; member attribute, which is present only in 
		/// a frame configuration. The value of this member is a visu element array.
		///</internal>
		///</summary>
		public const string FrameReferences = "FrameReferences";

		/// <summary>
		/// Constant for the &apos;DrawFrameColor&apos; member attribute.
		/// Specifies the color for the frame.
		/// </summary>
		public const string FrameColorStructureNode = "DrawFrameColor";

		/// <summary>
		/// Constant for the &apos;DrawFrameStyle&apos; member attribute.
		/// Specifies the line style for the frame.
		/// </summary>
		public const string FrameLineStyle = "DrawFrameStyle";

		/// <summary>
		/// Constant for the &apos;DrawFrameWidth&apos; member attribute.
		/// Specifies the line width for the frame.
		/// </summary>
		public const string FrameLineWidth = "DrawFrameWidth";

		/// <summary>
		/// Constant for the &apos;DrawText&apos; member attribute.
		/// Specifies whether the element will draw text.
		/// </summary>
		public const string DrawText = "DrawText";

		/// <summary>
		/// Constant for the &apos;TextHorizontalAlignment&apos; member attribute.
		/// Specifies the text alignment.
		/// </summary>
		public const string TextHorizontalAlignment = "TextHorizontalAlignment";

		/// <summary>
		/// Constant for the &apos;TextVericalAlignment&apos; member attribute.
		/// Specifies the text alignment.
		/// </summary>
		public const string TextVerticalAlignment = "TextVerticalAlignment";

		/// <summary>
		/// Constant for the &apos;OfflineTextProperties&apos; member attribute.
		/// Specifies the offline text properties for the element.
		/// </summary>
		public const string OfflineTextProperties = "OfflineTextProperties";

		/// <summary>
		/// Constant for the "PaintOffsetDirection" member attribute.
		/// Specifies the offset the element has to be shifted when paint with darker or lighter color.
		/// </summary>
		public const string PaintOffsetDirection = "PaintOffsetDirection";

		/// <summary>
		/// Constants for the member attributes representing the font.
		/// Use them to access the individual font properties.
		/// E.g. <c>(String)BitmapStaticElem.GetVisualElemMember(FontAttributes.Name).Value;</c>
		///</summary>
		public static class FontAttributes
		{
			/// <summary>
			/// Constant for the &apos;FontName&apos; member attribute of the FontStructureNode.
			/// </summary>
			public const string Name = "FontName";

			/// <summary>
			/// Constant for the &apos;FontHeight&apos; member attribute of the FontStructureNode.
			/// </summary>
			public const string Height = "FontHeight";

			/// <summary>
			/// Constant for the &apos;FontFlags&apos; member attribute of the FontStructureNode.
			/// </summary>
			public const string Flags = "FontFlags";

			/// <summary>
			/// Constant for the &apos;FontCharset&apos; member attribute of the FontStructureNode.
			/// </summary>
			public const string Charset = "FontCharset";

			/// <summary>
			/// Constant for the &apos;FontColor&apos; member attribute of the FontStructureNode.
			/// </summary>
			public const string Color = "FontColor";

		}
	}
}
