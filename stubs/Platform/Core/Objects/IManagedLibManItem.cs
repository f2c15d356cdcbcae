// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IManagedLibManItem
    {
        PELTELOR.ElreVia.LibManObject.IManagedLibrary ManagedLibrary { get; }

        string Name { get; }

        void Release();

        PELTELOR.ElreVia.LibManObject.ILibManItem[] GetDependencies();

        void Load();
    }
}
