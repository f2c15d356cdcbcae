// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A status field that the frame shows as its text.</summary>
    public interface ITextStatusField : IStatusField
    {
        string Text { get; }
    }
}
