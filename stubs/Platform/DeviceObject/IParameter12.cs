// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter12 : IParameter11
    {

        bool TraceSystemRecord { get; }

        void SetUnit(IStringRef strRef);
    }
}
