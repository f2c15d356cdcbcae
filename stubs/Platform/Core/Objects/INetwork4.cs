// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INetwork4 : INetwork3
    {
        void Accept(INWLItemVisitor visitor);
    }
}
