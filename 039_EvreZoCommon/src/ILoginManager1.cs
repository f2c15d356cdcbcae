using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// ILoginManager1.
    /// </summary>
    [ReleasedInterface]
    public interface ILoginManager1 : ILoginManager
    {
    }
}
