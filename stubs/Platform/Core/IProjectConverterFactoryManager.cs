// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectConverterFactoryManager
    {
        PELTELOR.ElreVia.Core.IProjectConverterFactory[] Factories { get; }

        PELTELOR.ElreVia.Core.IProjectConverterFactory GetFactory(System.Guid factoryGuid);
    }
}
