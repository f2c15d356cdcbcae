// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableTargetConstraintsProvider2 : IAvailableTargetConstraintsProvider
    {
        IVisualTargetFonts TargetFonts { get; }

        string NotAvailableTargetVisualElements { get; }

        string AvailableTargetVisualElements { get; }

        IVisualTargetColors TargetColors { get; }
    }
}
