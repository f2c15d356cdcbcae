// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArrayInitialization
    {
        IExpression[] InitValues { get; }
    }
}
