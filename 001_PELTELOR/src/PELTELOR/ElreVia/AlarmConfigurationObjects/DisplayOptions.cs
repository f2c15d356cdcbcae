/*
 * Keeps the look of an alarm in one state as plain fields, each of which the DefaultSerialization
 * attribute names for storage. Colors and the font style are stored as ints and converted on every
 * get and set. Each of the two optional colors pairs an int with a flag, so "no color" stays
 * distinct from an ARGB value of 0.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// How an alarm of a class shows in one state: font, colors and an image of an image pool, with
    /// a transparent color.
    /// </summary>
    [TypeGuid("{3E5A1C9F-7B24-4D80-9C61-0F8E2A6B4D17}")]
    [StorageVersion("3.4.3.0")]
    public class DisplayOptions : GenericObject2, IDisplayOptions
    {
        [DefaultSerialization("FontName")]
        [StorageVersion("3.4.3.0")]
        private string _stFontName = string.Empty;

        [DefaultSerialization("FontSize")]
        [StorageVersion("3.4.3.0")]
        private float _fFontSize;

        [DefaultSerialization("FontStyle")]
        [StorageVersion("3.4.3.0")]
        private int _nFontStyle;

        [DefaultSerialization("FontColor")]
        [StorageVersion("3.4.3.0")]
        private int _nFontColor;

        [DefaultSerialization("BackgroundColor")]
        [StorageVersion("3.4.3.0")]
        private int _nBackgroundColor;

        [DefaultSerialization("HasBackgroundColor")]
        [StorageVersion("3.4.3.0")]
        private bool _bHasBackgroundColor;

        [DefaultSerialization("BitmapID")]
        [StorageVersion("3.4.3.0")]
        private string _stBitmapID = string.Empty;

        [DefaultSerialization("Transparent")]
        [StorageVersion("3.4.3.0")]
        private bool _bTransparent;

        [DefaultSerialization("TransparentColor")]
        [StorageVersion("3.4.3.0")]
        private int _nTransparentColor;

        [DefaultSerialization("HasTransparentColor")]
        [StorageVersion("3.4.3.0")]
        private bool _bHasTransparentColor;

        public string FontName
        {
            get { return _stFontName; }
            // Null becomes empty, so the getter never returns null; BitmapID behaves the same way.
            set { _stFontName = value ?? string.Empty; }
        }

        public float FontSize
        {
            get { return _fFontSize; }
            set { _fFontSize = value; }
        }

        public FontStyle Style
        {
            get { return (FontStyle)_nFontStyle; }
            // Stored as the enum's int, so combined flags survive: Bold | Italic is stored as 3.
            set { _nFontStyle = (int)value; }
        }

        public Color FontColor
        {
            get { return Color.FromArgb(_nFontColor); }
            // Keeps only the ARGB value, so a named color comes back unnamed with the same
            // components; Color.Red is stored as -65536, which is 0xFFFF0000 read as a signed int.
            set { _nFontColor = value.ToArgb(); }
        }

        public IBackgroundColor BackgroundColor
        {
            // Creates a new ColorValue on each read, holding a copy of the int, so a caller can't
            // change the stored color through it; returns null while no background is set.
            get { return _bHasBackgroundColor ? new ColorValue(_nBackgroundColor) : null; }
        }

        public void SetBackgroundColor(Color? color)
        {
            _bHasBackgroundColor = color.HasValue;
            // Null clears the flag and zeroes the value, so clearing leaves no trace of the old
            // color.
            _nBackgroundColor = color.HasValue ? color.Value.ToArgb() : 0;
        }

        public string BitmapID
        {
            get { return _stBitmapID; }
            set { _stBitmapID = value ?? string.Empty; }
        }

        public bool Transparent
        {
            get { return _bTransparent; }
            set { _bTransparent = value; }
        }

        public ITransparentColor TransparentColor
        {
            get { return _bHasTransparentColor ? new ColorValue(_nTransparentColor) : null; }
        }

        public void SetTransparentColor(Color? color)
        {
            _bHasTransparentColor = color.HasValue;
            _nTransparentColor = color.HasValue ? color.Value.ToArgb() : 0;
        }

        /// <summary>
        /// Wraps one ARGB int and serves as either the background color or the transparent color.
        /// </summary>
        private sealed class ColorValue : IBackgroundColor, ITransparentColor
        {
            private readonly int _nArgb;

            internal ColorValue(int nArgb)
            {
                _nArgb = nArgb;
            }

            public Color Color
            {
                get { return Color.FromArgb(_nArgb); }
            }
        }
    }
}
