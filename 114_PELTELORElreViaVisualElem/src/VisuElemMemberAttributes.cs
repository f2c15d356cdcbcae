using System;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A class containing constants for visual element attribute names.
    /// </summary>
    /// <seealso cref="VisualElemMember"/>
    public abstract class VisuElemMemberAttributes
    {
        #region Constants

        // Visual elem attributes.

        /// <summary>
        /// Visual element attribute: Clipping
        /// </summary>
        public const string Clipping = "Clipping";

        /// <summary>
        /// Visual element attribute: DrawFrame
        /// </summary>
        public const string DrawFrame = "DrawFrame";

        /// <summary>
        /// Visual element attribute: ScaleType
        /// </summary>
        public const string ScaleType = "ScaleType";

        /// <summary>
        /// Visual element attribute: FrameReferences
        /// </summary>
        public const string FrameReferences = "FrameReferences";

        /// <summary>
        /// Visual element attribute: DrawFrameColor
        /// </summary>
        public const string FrameColorStructureNode = "DrawFrameColor";

        /// <summary>
        /// Visual element attribute: DrawFrameStyle
        /// </summary>
        public const string FrameLineStyle = "DrawFrameStyle";

        /// <summary>
        /// Visual element attribute: DrawFrameWidth
        /// </summary>
        public const string FrameLineWidth = "DrawFrameWidth";

        /// <summary>
        /// Visual element attribute: DrawText
        /// </summary>
        public const string DrawText = "DrawText";

        /// <summary>
        /// Visual element attribute: TextHorizontalAlignment
        /// </summary>
        public const string TextHorizontalAlignment = "TextHorizontalAlignment";

        /// <summary>
        /// Visual element attribute: TextVerticalAlignment
        /// </summary>
        public const string TextVerticalAlignment = "TextVerticalAlignment";

        /// <summary>
        /// Visual element attribute: OfflineTextProperties
        /// </summary>
        public const string OfflineTextProperties = "OfflineTextProperties";

        /// <summary>
        /// Visual element attribute: PaintOffsetDirection
        /// </summary>
        public const string PaintOffsetDirection = "PaintOffsetDirection";

        #endregion

        /// <summary>
        /// Protected so the class cannot be instantiated; it only groups the constants.
        /// </summary>
        protected VisuElemMemberAttributes()
        {
        }

        #region Font attributes

		/// <summary>
		/// Attribute names for the font settings of a visual element.
		/// </summary>
		public static class FontAttributes
		{
			/// <summary>
			/// Visual element attribute: FontName
			/// </summary>
			public const string Name = "FontName";

			/// <summary>
			/// Visual element attribute: FontHeight
			/// </summary>
			public const string Height = "FontHeight";

			/// <summary>
			/// Visual element attribute: FontFlags
			/// </summary>
			public const string Flags = "FontFlags";

			/// <summary>
			/// Visual element attribute: FontCharset
			/// </summary>
			public const string Charset = "FontCharset";

			/// <summary>
			/// Visual element attribute: FontColor
			/// </summary>
			public const string Color = "FontColor";
		}

        #endregion
    }
}
