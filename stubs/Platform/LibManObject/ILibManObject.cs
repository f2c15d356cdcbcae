// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject : IEnumerable, IObject
    {
        IMetaObject MetaObject { get; }

        event LibManItemEventHandler ItemContentChanged;

        ILibManItem[] GetAllLibraries(bool bRecurse);

        void Remove(ILibManItem item);

        void Remove(long nItemId);

        bool Contains(ILibManItem item);

        int Add(ILibManItem newItem);

        ILibManItem CreateManagedLibManItem(IManagedLibrary lib);

        ILibManItem Find(long itemId);

        ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid);

        ILibManItem CreateUnmanagedLibManItem(string stPath);

        void RemoveAt(int index);

        ILibManItem this[int nIndex] { get; }
    }
}
