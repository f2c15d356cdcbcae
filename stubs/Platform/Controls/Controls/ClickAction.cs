// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public enum ClickAction
    {
        None,
        SelectFold,
        ToggleFold,
        ToggleFoldFully,
        Select,
        ExtendSelection,
        Fold,
        Nothing
    }
}
