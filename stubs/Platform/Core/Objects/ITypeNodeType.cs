// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITypeNodeType
    {
        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Class { get; }
    }
}
