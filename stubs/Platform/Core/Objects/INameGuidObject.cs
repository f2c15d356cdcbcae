// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INameGuidObject
    {
        string Name { get; set; }

        System.Guid Guid { get; set; }
    }
}
