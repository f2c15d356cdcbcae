// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IParamInfo
    {
        TypeClass Clazz { get; set; }

        uint Size { get; set; }

        uint Offset { get; set; }

        uint Instance { get; set; }

        uint ModuleType { get; set; }

        uint ParameterId { get; set; }

        EParamState State { get; set; }
    }
}
