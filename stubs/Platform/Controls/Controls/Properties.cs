// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class Properties
    {
        public static object Resources { get; set; }

        public static object Settings { get; set; }

        public Properties()
        {
        }
        public PELTELOR.ElreVia.Utilities.SyntaxStyle[] SyntaxStyles { get; set; }

        public bool MarginHighlightCurrentLine { get; set; }

        public bool MarginLineNumbers { get; set; }

        public System.Drawing.FontStyle MarginFontStyle { get; set; }

        public float MarginFontSize { get; set; }

        public string MarginFont { get; set; }

        public System.Drawing.Color MarginNoFocusBorderColor { get; set; }

        public System.Drawing.Color MarginFocusBorderColor { get; set; }

        public System.Drawing.Color MarginBracketHighlightColor { get; set; }

        public bool MarginBracketHighlight { get; set; }

        public System.Drawing.Color MarginHighlightColor { get; set; }

        public System.Drawing.Color MarginForegroundColor { get; set; }

        public System.Drawing.Color MarginBackgroundColor { get; set; }

        public System.Drawing.Color SelectionColor { get; set; }

        public System.Drawing.Color CaretColor { get; set; }

        public System.Drawing.Color BracketHighlightColor { get; set; }

        public bool BracketHighlight { get; set; }

        public System.Drawing.Color LineHighlightColor { get; set; }

        public bool LineHighlight { get; set; }

        public float FontSize { get; set; }

        public string Font { get; set; }

        public int UndoCount { get; set; }
        public PELTELOR.ElreVia.Utilities.SyntaxStyle FoldLineStyle { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ClickAction MarginAltClickAction { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ClickAction MarginControlClickAction { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ClickAction MarginShiftClickAction { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ClickAction MarginClickAction { get; set; }

        public System.Drawing.Color InactiveSelectionColor { get; set; }

        public System.Drawing.Color WrapGuideColor { get; set; }

        public bool WrapGuide { get; set; }

        public System.Drawing.Color EolMarkerColor { get; set; }

        public bool EolMarkers { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.Folding Folding { get; set; }

        public int MaxLineLength { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.Wrap Wrap { get; set; }

        public bool NoTabs { get; set; }

        public int IndentSize { get; set; }

        public int TabSize { get; set; }

        public bool ViewIndentationGuides { get; set; }

        public bool ViewWhitespace { get; set; }
    }
}
