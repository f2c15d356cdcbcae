// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoModuleIterator
    {
        PELTELOR.ElreVia.Core.Objects.IIoModuleReference Current { get; }

        bool MoveToNextSibling();

        bool MoveToFirstChild();

        bool MoveToParent();
    }
}
