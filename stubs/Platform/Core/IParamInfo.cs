// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IParamInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Clazz { get; set; }

        uint Size { get; set; }

        uint Offset { get; set; }

        uint Instance { get; set; }

        uint ModuleType { get; set; }

        uint ParameterId { get; set; }

        PELTELOR.ElreVia.Core.EParamState State { get; set; }
    }
}
