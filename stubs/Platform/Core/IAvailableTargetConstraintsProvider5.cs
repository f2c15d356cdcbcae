// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableTargetConstraintsProvider5 : IAvailableTargetConstraintsProvider4
    {
        bool SupportButtonImagePosition { get; }
    }
}
