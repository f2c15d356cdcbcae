// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISpecialVariables
    {
        string ClientDataVariable { get; }

        string ParentVisuVariable { get; }

        string OwningElementVariable { get; }
    }
}
