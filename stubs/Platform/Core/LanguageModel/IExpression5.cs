// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpression5 : IExpression4
    {
    }
}
