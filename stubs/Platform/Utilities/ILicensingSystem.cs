// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ILicensingSystem
    {
        uint FirmCode { get; }

        System.Collections.Generic.IList<object> ActivationSchemes { get; }
    }
}
