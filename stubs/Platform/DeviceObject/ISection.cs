// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ISection
    {
        IEnumerable<SercosParameter> Parameters { get; }

        object stSectionName { get; }

        string Name { get; }
    }
}
