// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ILicensingSystem
    {
        uint FirmCode { get; }

        IList<IActivationScheme> ActivationSchemes { get; }
    }
}
