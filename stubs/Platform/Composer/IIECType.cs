// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIECType
    {
        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType LMMType { get; }

        string GetQualifiedName(int nProj, System.Guid gdApp);
    }
}
