// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILMApplication3 : ILMApplication2
    {
        bool DeviceApplication { get; set; }
    }
}
