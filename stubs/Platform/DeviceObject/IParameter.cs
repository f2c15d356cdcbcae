// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter : IDataElement
    {
        long Id { get; }

        ChannelType ChannelType { get; }

        bool Download { get; }

        IParameterSection Section { get; }
    }
}
