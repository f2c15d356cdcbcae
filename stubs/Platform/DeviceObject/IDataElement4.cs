// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement4 : IDataElement3
    {

        void SetDescription(IStringRef strRef);

        void SetName(IStringRef stringRefName);

        long GetBitOffset();
    }
}
