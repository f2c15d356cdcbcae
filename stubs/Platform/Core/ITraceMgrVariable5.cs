// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ITraceMgrVariable5 : ITraceMgrVariable4
    {
        byte LineWidth { get; set; }

        PELTELOR.ElreVia.VisualElem.EPenStyle LineStyle { get; set; }
    }
}
