// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAttribute
    {
        PELTELOR.ElreVia.Utilities.IValue Value { get; }
    }
}
