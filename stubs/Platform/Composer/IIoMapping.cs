// Stand-in for the platform (declared from what its callers use): the composer's mapping of a
// module's I/O declaration to its connection.
namespace PELTELOR.ElreVia.Composer
{
    public interface IIoMapping
    {
        IIoConnection Connection { get; }

        string DeclId { get; }
    }
}
