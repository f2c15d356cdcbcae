// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class Properties
    {
        public static object Resources { get; set; }

        public static object Settings { get; set; }

        /// <summary>One syntax style for each token kind id (a byte).</summary>
        public Properties()
        {
            SyntaxStyles = new SyntaxStyle[256];
        }
        public SyntaxStyle[] SyntaxStyles { get; set; }

        public bool MarginHighlightCurrentLine { get; set; }

        public bool MarginLineNumbers { get; set; }

        public FontStyle MarginFontStyle { get; set; }

        public float MarginFontSize { get; set; }

        public string MarginFont { get; set; }

        public Color MarginNoFocusBorderColor { get; set; }

        public Color MarginFocusBorderColor { get; set; }

        public Color MarginBracketHighlightColor { get; set; }

        public bool MarginBracketHighlight { get; set; }

        public Color MarginHighlightColor { get; set; }

        public Color MarginForegroundColor { get; set; }

        public Color MarginBackgroundColor { get; set; }

        public Color SelectionColor { get; set; }

        public Color CaretColor { get; set; }

        public Color BracketHighlightColor { get; set; }

        public bool BracketHighlight { get; set; }

        public Color LineHighlightColor { get; set; }

        public bool LineHighlight { get; set; }

        public float FontSize { get; set; }

        public string Font { get; set; }

        public int UndoCount { get; set; }
        public SyntaxStyle FoldLineStyle { get; set; }

        public ClickAction MarginAltClickAction { get; set; }

        public ClickAction MarginControlClickAction { get; set; }

        public ClickAction MarginShiftClickAction { get; set; }

        public ClickAction MarginClickAction { get; set; }

        public Color InactiveSelectionColor { get; set; }

        public Color WrapGuideColor { get; set; }

        public bool WrapGuide { get; set; }

        public Color EolMarkerColor { get; set; }

        public bool EolMarkers { get; set; }

        public Folding Folding { get; set; }

        public int MaxLineLength { get; set; }

        public Wrap Wrap { get; set; }

        public bool NoTabs { get; set; }

        public int IndentSize { get; set; }

        public int TabSize { get; set; }

        public bool ViewIndentationGuides { get; set; }

        public bool ViewWhitespace { get; set; }
    }
}
