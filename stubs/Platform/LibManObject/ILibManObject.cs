// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LibManObject.ILibManItem>, PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        event PELTELOR.ElreVia.Core.LibManItemEventHandler ItemContentChanged;

        PELTELOR.ElreVia.LibManObject.ILibManItem[] GetAllLibraries(bool bRecurse);

        void Remove(object iLibman);

        int Add(PELTELOR.ElreVia.LibManObject.ILibManItem newItem);

        PELTELOR.ElreVia.LibManObject.ILibManItem CreateManagedLibManItem(PELTELOR.ElreVia.LibManObject.IManagedLibrary lib);

        PELTELOR.ElreVia.LibManObject.ILibManItem Find(long itemId);

        PELTELOR.ElreVia.LibManObject.ILibManItem CreateConvertedLibManItem(string stPath, System.Guid projectConverterFactoryGuid);

        PELTELOR.ElreVia.LibManObject.ILibManItem CreateUnmanagedLibManItem(string stPath);

        void RemoveAt(int index);

        PELTELOR.ElreVia.LibManObject.ILibManItem this[int nIndex] { get; }
    }
}
