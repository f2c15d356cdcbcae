using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// IInverterDrive6.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive6 : IInverterDrive5
    {
    }
}
