// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface INetwork3 : PELTELOR.ElreVia.Core.INetwork2
    {
        PELTELOR.ElreVia.Core.Objects.INWLImplementationObject ImplObj { get; set; }
    }
}
