// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CellBoundsPortion
    {
        public static object LabelAndBorders { get; set; }

        public static object TextBounds { get; set; }

        public static object EditWindowBounds { get; set; }

        public static object Content { get; set; }

        public static object ContentBounds { get; set; }

        public static object Value { get; set; }

        public static object VisiblePartWithoutBorders { get; set; }
        public static object CellOnly { get; set; }

        public static object ContentArea { get; set; }

        public static object LabelOnly { get; set; }

        public static object Rectangle { get; set; }

        public static object CellContentArea { get; set; }

        public static object Client { get; set; }

        public static object All { get; set; }

        public static object Entire { get; set; }

        public static object Border { get; set; }

        public static object ValueOnly { get; set; }

        public static object Cell { get; set; }

        public static object Main { get; set; }

        public static object LabelAndValue { get; set; }

        public static object Complete { get; set; }

        public static object Icon { get; set; }

        public static object Name { get; set; }

        public static object TextArea { get; set; }

        public static object Label { get; set; }

        public static object EditTextbox { get; set; }

        public static object LevelIndent { get; set; }

        public static object Inner { get; set; }

        public static object CellBoundsPortion_EditingNode { get; set; }

        public static object Text { get; set; }

        public static object WithoutLabel { get; set; }

        public static object CellBounds { get; set; }

        public static object EntireCell { get; set; }

        public static object Contents { get; set; }

        public static object View { get; set; }

        public static object FocusRectangle { get; set; }

        public static object CellContents { get; set; }

        public static object ExcludeOpenButton { get; set; }

        public static object EditableBounds { get; set; }

        public static object TextOnly { get; set; }

        public static object CellWithoutButton { get; set; }

        public static object WithoutCheckBox { get; set; }

        public static object ValuePortion { get; set; }

        public static object Header { get; set; }
    }
}
