// Stand-in for the platform's device object: the adapters (slots) of a connector.
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class AdapterList : List<IAdapter>, IAdapterList
    {
    }
}
