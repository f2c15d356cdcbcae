// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject7 : ITaskConfigObject6
    {

        bool UseTaskGroups { get; }

        object GetTaskGroup(object taskGroup);

        IEnumerable<ITaskGroup> GetTaskGroups();

        void SetTaskGroups(ITaskGroup[] arg0);

        ITaskGroup CreateTaskGroup();
    }
}
