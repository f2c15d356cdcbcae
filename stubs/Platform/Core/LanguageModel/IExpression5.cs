// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpression5 : PELTELOR.ElreVia.DeviceObject.IExpression4
    {
        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable GetVariable(PELTELOR.ElreVia.Core.LanguageModel.IScope global);
    }
}
