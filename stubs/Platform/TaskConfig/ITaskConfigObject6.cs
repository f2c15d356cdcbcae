// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject6 : ITaskConfigObject5
    {

        IList<Guid> ParentTasks { get; }

        void RegisterParentTasks(Guid[] guidsToRegister, Guid guidApplication);

        void UnregisterParentTasks();
    }
}
