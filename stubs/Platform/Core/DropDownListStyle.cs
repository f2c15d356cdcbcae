// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Whether the list of a text command only offers its items or also takes typed text.</summary>
    public enum DropDownListStyle
    {
        Static,
        Editable
    }
}
