// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIoDirectConnection : PELTELOR.ElreVia.Composer.IIoConnection
    {
        string OtherInstancePath { get; }

        string OtherIoId { get; }

        string Display();
    }
}
