// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProfilingConfigModel
    {
        public static object I18N(string arg0)
        {
            throw new System.NotImplementedException();
        }

        public ProfilingConfigModel(object editor, PELTELOR.ElreVia.TaskConfig.ITaskObject task, PELTELOR.ElreVia.Core.IProfilingInfoNode callTree, PELTELOR.ElreVia.Controls.Controls.TreeTableView configView, PELTELOR.ElreVia.Core.Profiler profiler)
        {
        }
        public PELTELOR.ElreVia.Core.Objects.IEditor Editor { get; set; }

        public void RaiseChanged(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs arg0)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.TaskConfig.ITaskObject GetTask()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Profiler GetProfiler()
        {
            throw new System.NotImplementedException();
        }
    }
}
