// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager17 : IObjectManager16
    {

        object GetX509CircleOfTrust(object projectHandle);

        IObjectToRead GetObjectToRead(object handle, object objectGuid);

        bool ExistsObject(object handle, object objectGuid);
    }
}
