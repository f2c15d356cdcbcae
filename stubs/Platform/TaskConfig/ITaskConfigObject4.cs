// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject4 : PELTELOR.ElreVia.TaskConfig.ITaskConfigObject3
    {
        System.Collections.Generic.List<PELTELOR.ElreVia.TaskConfig.ISysEvent> SystemEventList { get; set; }
    }
}
