// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IApplicationProcess
    {
        PELTELOR.ElreVia.ProfinetIO.GSDML.ApplicationProcessTExternalTextList ExternalTextList { get; }

        System.Collections.IEnumerable SubmoduleList { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.CategoryItemT> CategoryList { get; }

        PELTELOR.ElreVia.ProfinetIO.GSDML.DeviceAccessPointItemT[] DeviceAccessPointList { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleItemT> ModuleList { get; }

        PELTELOR.ElreVia.DeviceObject.GraphicItemT[] GraphicsList { get; }
    }
}
