/*
 * Enumerations shared by visualization elements. Every member has an explicit number, and several
 * types carry a TypeGuid attribute.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{36313871-641B-466F-A38C-D0F629C5FFDD}")]
    public enum AssignType
    {
        Directly = 0,
        Expression = 1
    }

    [TypeGuid("{A418300C-FDEC-47D4-86A4-53B5A5F941FA}")]
    public enum ChangeVisuType
    {
        Assignment = 0,
        AssignExpression = 1,
        Previous = 2,
        Next = 3
    }

    /// <summary>
    /// Numbering starts at 1, so 0 matches no named member.
    /// </summary>
    public enum ColorValueTypes
    {
        IntAsColor = 1,
        ColorAsColor = 2,
        NamedStyleColorAsColor = 3,
        NamedStyleFontColorAsInt = 4,
        NamedStyleFontColorAsColor = 5,
        NamedStyleFontColorAsNamedStyleColor = 6,
        NamedStyleFontColorAsColorFontView = 7,
        ColorAsNamedColor = 8
    }

    /// <summary>
    /// NotSet = 0 is also the value of an unset field; the type additionally carries a
    /// StorageVersion attribute.
    /// </summary>
    [TypeGuid("{16F3F59A-37AD-4991-A1AF-CC2926974E08}")]
    [StorageVersion("3.5.11.0")]
    public enum DialogPositionSetting
    {
        NotSet = 0,
        UseGlobalSetting = 1,
        Centered = 2,
        SpecificPosition = 3
    }

    public enum EIntelliSenseItemsCallbackType
    {
        CallbackTypeDefault = 0,
        CallbackTypeDateTime = 1
    }

    [TypeGuid("{DB81F68B-F091-4287-9583-0D25D85B481A}")]
    public enum FrameSelectionConfigurationType
    {
        Locally = 0,
        Globally = 1
    }

    internal enum InputEditTypes
    {
        Default = 0,
        Edit = 1,
        InputWithLimits = 2
    }

    /// <summary>
    /// Values are powers of two, so they combine bitwise; for example IF_TYPENODE | IF_PROPERTYNODE
    /// gives 5.
    /// </summary>
    public enum InvalidationFlags
    {
        IF_TYPENODE = 1,
        IF_ELEMMEMBER = 2,
        IF_PROPERTYNODE = 4
    }

    internal enum PropertyViewItemTag
    {
        ElementName = 0,
        InputData = 1,
        InputActionData = 2
    }

    [TypeGuid("{736384F6-DB22-43B1-93C0-D647F94C4FCA}")]
    public enum VisuUserMgmtDialogType
    {
        Login = 0,
        Logout = 1,
        ChangeUserPassword = 2,
        OpenUserConfiguration = 3
    }
}
