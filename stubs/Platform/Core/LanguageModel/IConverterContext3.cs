// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterContext3 : IConverterContext2
    {
        string GetFullyQualifiedName(string stLibraryPath, string attachedInstanceType);
    }
}
