// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    public interface IArrayRange
    {
        IExpression Upper { get; }

        IExpression Lower { get; }
    }
}
