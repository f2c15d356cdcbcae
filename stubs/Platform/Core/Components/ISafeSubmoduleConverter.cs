// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ISafeSubmoduleConverter : ISubmoduleConverter
    {

        IFParamRecordData FParamRecordData { get; }
    }
}
