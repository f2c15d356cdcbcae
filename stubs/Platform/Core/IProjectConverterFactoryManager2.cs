// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectConverterFactoryManager2 : PELTELOR.ElreVia.Core.IProjectConverterFactoryManager
    {
        event PELTELOR.ElreVia.Core.ProjectAfterImportEventHandler AfterProjectConversion;

        event PELTELOR.ElreVia.Core.ProjectBeforeImportEventHandler BeforeProjectConversion;
    }
}
