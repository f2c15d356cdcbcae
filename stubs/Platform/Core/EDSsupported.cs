// Stand-in for the platform's EDS file library: the optional functions an EDS file declares.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Flags]
    public enum EDSsupported
    {
        None = 0,
        SupportMultipleSDOChannel = 1
    }
}
