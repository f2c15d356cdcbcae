// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IVariableMapping2 : PELTELOR.ElreVia.Core.LanguageModel.IVariableMapping
    {
        long Id { get; }

        bool CreateVariable { get; set; }

        string Variable { get; set; }

        string DefaultVariable { get; set; }
    }
}
