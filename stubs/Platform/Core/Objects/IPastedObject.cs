// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPastedObject
    {
        string Name { get; }

        System.Guid ParentSVNodeGuid { get; set; }

        object PastePosition { get; set; }

        PELTELOR.ElreVia.Core.Objects.IProperties Properties { get; }

        PELTELOR.ElreVia.MethodObject.IPOUMethodObject Object { get; set; }

        object ObjectGuid { get; }
    }
}
