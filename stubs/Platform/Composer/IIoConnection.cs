// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIoConnection
    {
        PELTELOR.ElreVia.Composer.EIoConnectionType ConnectionType { get; }

        string Display();

        string Serialize();
    }
}
