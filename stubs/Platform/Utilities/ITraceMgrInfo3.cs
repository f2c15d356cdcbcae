// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceMgrInfo3 : ITraceMgrInfo2
    {
        IList<byte> Monitoring2ByteCode { get; set; }
    }
}
