using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// IDataElementNode2.
    /// </summary>
    [ReleasedInterface]
    public interface IDataElementNode2 : IDataElementNode
    {
    }
}
