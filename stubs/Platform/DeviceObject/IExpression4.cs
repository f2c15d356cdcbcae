// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IExpression4 : PELTELOR.ElreVia.Core.LanguageModel.IExpression3
    {
    }
}
