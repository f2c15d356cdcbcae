// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.Core
{
    public interface IComPageCustomizer
    {
        AvailableComPageModez DefaultMode { get; }

        string ComPageName { get; }
    }
}
