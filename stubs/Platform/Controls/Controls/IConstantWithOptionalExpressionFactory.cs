// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IConstantWithOptionalExpressionFactory
    {
        IConstantWithOptionalExpression CreateConstantWithOptionalExpression();
    }
}
