// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIoExpression : PELTELOR.ElreVia.Composer.IIoConnection
    {
        string Serialize();
        string Display();
    }
}
