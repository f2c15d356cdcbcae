// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IPlaceholderLibManItem5 : IPlaceholderLibManItem4
    {
        IDictionary<Guid, string> GetDeviceResolutions(ILibraryResolutionContext ctx);
    }
}
