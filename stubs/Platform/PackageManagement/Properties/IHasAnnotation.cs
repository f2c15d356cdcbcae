// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement.Properties
{
    public interface IHasAnnotation : IPackage4, IPackage
    {
        string BaseDirectory { get; set; }

        IModifiable FileTable { get; }

        IModifiable StringTable { get; }

        IComponent[] Components { get; set; }

        List<int> GetComponentIdList();

        ITargetDirectoryDefinition[] GetTargetDirectoryDefinitions();

        IComponent[] GetComponentsRecursively();

        void RemoveObject(object obj);

        List<int> GetTargetDirectoryDefinitionIds();
    }
}
