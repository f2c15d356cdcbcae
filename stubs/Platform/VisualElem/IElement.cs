// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IElement
    {
        System.Guid OwningObjectGuid { get; }

        object InstanceName { get; }
    }
}
