/*
 * Maps each KindOfTask value to its localized GUI label from the Strings resources. The class is
 * abstract with a protected constructor, so only subclasses can be created, while the mapping
 * itself is static and needs no instance.
 */
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
    internal abstract class Common
    {
        protected Common()
        {
        }

        #region common Methods  

        static public string KindofTaskToString(KindOfTask type)
        {   // Translates a KindOfTask code into the corresponding string that is used in GUI
            switch (type)
            {
                case KindOfTask.cyclic:
                    return Strings.TaskTypeCyclic;
                case KindOfTask.event_:
                    return Strings.TaskTypeEvent;
                case KindOfTask.external:
                    return Strings.TaskTypeExternal;
                case KindOfTask.freewheeling:
                    return Strings.TaskTypeFreewheeling;
                case KindOfTask.status:
                    return Strings.TaskTypeStatus;
                case KindOfTask.parent:
                    return Strings.TaskTypeParentTask;
                // An unlisted enum value fails an assert in debug builds and yields an empty
                // string in release builds.
                default:
                    Debug.Assert(false, "Unknown kind of task: " + type);
                    return "";
            }
        }
        #endregion
    }
}
