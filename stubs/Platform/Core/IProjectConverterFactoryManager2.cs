// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectConverterFactoryManager2 : IProjectConverterFactoryManager
    {
        event ProjectAfterImportEventHandler AfterProjectConversion;

        event ProjectBeforeImportEventHandler BeforeProjectConversion;
    }
}
