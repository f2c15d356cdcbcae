// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoModuleIterator : System.IDisposable
    {
        IIoModuleReference Current { get; }

        bool MoveToNextSibling();

        bool MoveToFirstChild();

        bool MoveToParent();
    }
}
