// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IManagedLibManItem
    {
        IManagedLibrary ManagedLibrary { get; }

        string Name { get; }

        void Release();

        ILibManItem[] GetDependencies();

        void Load();
    }
}
