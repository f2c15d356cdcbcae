// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IName : ISFCAttribute
    {
        Version Version { get; }

        Guid Guid { get; }

        string TextId { get; }

        string NeutralString { get; }

        object ToCharArray();
    }
}
