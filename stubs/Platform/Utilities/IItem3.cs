// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IItem3 : PELTELOR.ElreVia.Core.Components.IItem2
    {
        System.Collections.Generic.IEnumerable<string> LocalizedKindTexts { get; }
    }
}
