// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter10 : IParameter9
    {
        string ParamType { get; }

        void SetDescription(IStringRef description);
    }
}
