// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IComment
    {
        object AttributeId { get; }

        string Comment { get; }
    }
}
