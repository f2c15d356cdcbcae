// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IConversionService4 : PELTELOR.ElreVia.Core.IConversionService3
    {
        string[] DeterminePublishedFunctions(string[] stInterfaceAssemblies, System.Guid gdAppl);
    }
}
