// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHMIController2 : IHMIController
    {
        void AllowImplicitChanges(bool arg0);
    }
}
