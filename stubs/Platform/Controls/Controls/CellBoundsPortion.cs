// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The part of a cell that TreeTableViewNode.GetBounds returns. The callers know it under many
    /// names; each name is either the whole cell (in the tree column with the indent and the
    /// plus/minus box) or its content (in the tree column after the indent).
    /// </summary>
    [Flags]
    public enum CellBoundsPortion
    {
        Content = 1,
        ContentArea = Content,
        ContentBounds = Content,
        Contents = Content,
        CellContentArea = Content,
        CellContents = Content,
        Value = Content,
        ValueOnly = Content,
        ValuePortion = Content,
        LabelAndValue = Content,
        Text = Content,
        TextArea = Content,
        TextBounds = Content,
        TextOnly = Content,
        Label = Content,
        LabelOnly = Content,
        Name = Content,
        Icon = Content,
        Inner = Content,
        EditTextbox = Content,
        EditWindowBounds = Content,
        EditableBounds = Content,
        WithoutLabel = Content,
        WithoutCheckBox = Content,
        CellWithoutButton = Content,
        ExcludeOpenButton = Content,
        VisiblePartWithoutBorders = Content,
        CellBoundsPortion_EditingNode = Content,
        Main = Content,
        Client = Content,
        View = Content,
        FocusRectangle = Content,

        Cell = 2,
        CellBounds = Cell,
        CellOnly = Cell,
        All = Cell,
        Entire = Cell,
        EntireCell = Cell,
        Complete = Cell,
        Rectangle = Cell,
        Border = Cell,
        LabelAndBorders = Cell,
        Header = Cell,

        LevelIndent = 4
    }
}
