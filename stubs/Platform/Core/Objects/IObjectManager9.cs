// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager9 : IObjectManager8
    {

        bool IsObjectLoaded(object projectHandle, object objectGuid);

        IStructuredView GetStructuredView(int nProjectHandle, object gUID_SVPOUS);

        IEnumerable<string> GetAuxiliaryFileEntries(object handle);
    }
}
