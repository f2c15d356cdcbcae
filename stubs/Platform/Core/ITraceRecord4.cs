// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface ITraceRecord4 : ITraceRecord3
    {
        IAppearanceSettings Appearance { get; set; }
    }
}
