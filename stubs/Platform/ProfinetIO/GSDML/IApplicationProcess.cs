// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IApplicationProcess
    {
        ApplicationProcessTExternalTextList ExternalTextList { get; }

        System.Collections.IEnumerable SubmoduleList { get; }

        System.Collections.Generic.IEnumerable<CategoryItemT> CategoryList { get; }

        DeviceAccessPointItemT[] DeviceAccessPointList { get; }

        System.Collections.Generic.IEnumerable<ModuleItemT> ModuleList { get; }

        GraphicItemT[] GraphicsList { get; }
    }
}
