// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpression : IExprement
    {
        int ScratchOffset { get; }

        IDataLocation DataLocation(IScope scope);
    }
}
