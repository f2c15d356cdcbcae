// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A text command whose text is picked from a list.</summary>
    public interface ITextCommand2 : ITextCommand
    {
        string[] ListItems { get; }

        DropDownListStyle DropDownListStyle { get; }
    }
}
