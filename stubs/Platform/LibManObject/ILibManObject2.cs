// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject2 : ILibManObject
    {
        ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid, long nItemId);

        ILibManItem CreateUnmanagedLibManItem(string stPath, long nItemId);

        ILibManItem CreateManagedLibManItem(string stName, long nItemId);
    }
}
