// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IConstantWithOptionalExpression
    {
        string Expression { get; set; }

        object Constant { get; set; }
    }
}
