// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IEntrySpec
    {
        System.Collections.Generic.IList<string> AllowedModifiers { get; }

        bool IsMandatory { get; }

        string Name { get; }
    }
}
