using System;
using System.Drawing;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// A font chosen explicitly (from an axis font or the font dialog) rather than from the
    /// visualization style: it has no style identifier and no colour, and is named by its name and
    /// size.
    /// </summary>
    internal sealed class ExplicitFontDescription : INamedFontDescription
    {
        private readonly string _stName;
        private readonly FontStyle _style;
        private readonly int _iSize;

        /// <summary>
        /// The axis font; its style flags are read only when it is an IFontDesc2.
        /// </summary>
        internal ExplicitFontDescription(IFontDesc fontDesc, IFontDesc2 fontDesc2)
        {
            if (fontDesc == null)
                throw new ArgumentNullException("fontDesc");
            _stName = fontDesc.Name;
            _iSize = (int)Math.Round(fontDesc.Size);
            _style = fontDesc2 != null ? Utils.GetFontStyle(fontDesc2.Flags) : FontStyle.Regular;
        }

        internal ExplicitFontDescription(Font font)
        {
            if (font == null)
                throw new ArgumentNullException("font");
            _stName = font.Name;
            _iSize = (int)Math.Round(font.Size);
            _style = font.Style;
        }

        public object Color { get { return null; } }

        public string Name { get { return _stName; } }

        public FontStyle Style { get { return _style; } }

        public int Size { get { return _iSize; } }

        public string Identifier { get { return null; } }

        public string LocalizedName { get { return string.Format("{0}, {1}", _stName, _iSize); } }
    }
}
