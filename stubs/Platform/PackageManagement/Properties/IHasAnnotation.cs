// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement.Properties
{
    public interface IHasAnnotation : PELTELOR.ElreVia.Utilities.IPackage4, PELTELOR.ElreVia.Utilities.IPackage
    {
        string BaseDirectory { get; set; }

        PELTELOR.ElreVia.Utilities.IModifiable FileTable { get; }

        PELTELOR.ElreVia.Utilities.IModifiable StringTable { get; }

        PELTELOR.ElreVia.PackageManagement.IComponent[] Components { get; set; }

        System.Collections.Generic.List<int> GetComponentIdList();

        PELTELOR.ElreVia.PackageManagement.ITargetDirectoryDefinition[] GetTargetDirectoryDefinitions();

        PELTELOR.ElreVia.PackageManagement.IComponent[] GetComponentsRecursively();

        void RemoveObject(object obj);

        System.Collections.Generic.List<int> GetTargetDirectoryDefinitionIds();
    }
}
