// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IVariableMapping2 : IVariableMapping
    {
        long Id { get; }

        bool CreateVariable { get; set; }

        string DefaultVariable { get; set; }
    }
}
