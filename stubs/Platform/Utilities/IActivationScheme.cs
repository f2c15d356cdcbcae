// Stand-in for the platform (declared from what its callers use): a way a licence of a ticket is
// activated, named by its activation id.
namespace PELTELOR.ElreVia.Utilities
{
    public interface IActivationScheme
    {
        string CmActId { get; }
    }
}
