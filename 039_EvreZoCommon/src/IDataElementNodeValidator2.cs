using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// IDataElementNodeValidator2.
    /// </summary>
    [ReleasedInterface]
    public interface IDataElementNodeValidator2 : IDataElementNodeValidator1
    {
    }
}
