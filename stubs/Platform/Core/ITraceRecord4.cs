// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITraceRecord4 : PELTELOR.ElreVia.Utilities.ITraceRecord3
    {
        PELTELOR.ElreVia.TraceObject.IAppearanceSettings Appearance { get; set; }
    }
}
