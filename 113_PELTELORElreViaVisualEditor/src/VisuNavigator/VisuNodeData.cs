/*
 * Holds the immutable display data for one tree cell: text, optional icon, optional annotation,
 * text color and font style, all read by the navigator's node renderer. The shorter constructors
 * chain to the full one. They default to no annotation and black regular text, and the text-only
 * form also has no icon.
 */
using System.Drawing;
using System;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    internal class VisuNodeData
    {
        private readonly string _text;
        private readonly Image _icon;
        /// <summary>
        /// Optional annotation; null means the renderer neither draws it nor appends it to the
        /// string form.
        /// </summary>
        private readonly string _optAnnotation;
        private readonly Color _textColor;
        private readonly FontStyle _fontStyle;

        #region Constructors

        internal VisuNodeData(string text) : this(text, null)
        {
        }

        /// <summary>
        /// Text is required and checked for null here; annotation and icon may be null.
        /// </summary>
        internal VisuNodeData(string text, string optAnnotation, Color textColor, FontStyle fontStyle,
                              Image icon)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            _text = text;
            _optAnnotation = optAnnotation;
            _icon = icon;
            _textColor = textColor;
            _fontStyle = fontStyle;
        }

        internal VisuNodeData(string text, Image icon)
            : this(text, null, Color.Black, FontStyle.Regular, icon)
        {
        }

        #endregion

        internal Image Icon
        {
            get
            {
                return _icon;
            }
        }

        internal string Text
        {
            get
            {
                return _text;
            }
        }

        internal string Annotation
        {
            get
            {
                return _optAnnotation;
            }
        }

        internal Color TextColor
        {
            get
            {
                return _textColor;
            }
        }

        internal FontStyle TextFontStyle
        {
            get
            {
                return _fontStyle;
            }
        }
    }
}
