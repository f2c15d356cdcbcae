// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSection3 : IParameterSection2
    {

        int Id { get; }

        object Section { get; }

        void SetName(IStringRef strRef);
    }
}
