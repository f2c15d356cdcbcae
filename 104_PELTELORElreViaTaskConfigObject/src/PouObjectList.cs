using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>The program units a task calls, in the order of the calls.</summary>
    [TypeGuid("{4BE89592-F3D5-4126-AEA9-79908E72F4F7}")]
    public class PouObjectList : List<IPouObject>, IPouObjectList
    {
    }
}
