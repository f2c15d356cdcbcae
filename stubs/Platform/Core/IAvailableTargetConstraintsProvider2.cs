// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableTargetConstraintsProvider2 : PELTELOR.ElreVia.Core.IAvailableTargetConstraintsProvider
    {
        PELTELOR.ElreVia.VisualObject.IVisualTargetFonts TargetFonts { get; }

        string NotAvailableTargetVisualElements { get; }

        string AvailableTargetVisualElements { get; }

        PELTELOR.ElreVia.Core.IVisualTargetColors TargetColors { get; }
    }
}
