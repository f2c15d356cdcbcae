// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core
{
    public class ProfilingConfigModel
    {
        public static object I18N(string arg0)
        {
            throw new NotImplementedException();
        }

        public ProfilingConfigModel(object editor, ITaskObject task, IProfilingInfoNode callTree, TreeTableView configView, Profiler profiler)
        {
        }
        public IEditor Editor { get; set; }

        public void RaiseChanged(TreeTableModelEventArgs arg0)
        {
            throw new NotImplementedException();
        }

        public ITaskObject GetTask()
        {
            throw new NotImplementedException();
        }

        public Profiler GetProfiler()
        {
            throw new NotImplementedException();
        }
    }
}
