// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITimeSelectorCreator2 : PELTELOR.ElreVia.Core.Components.ITimeSelectorCreator
    {
        object Orientation { get; set; }
    }
}
