/*
 * Gives typed access to the task editor's localized texts: each property reads its text by key
 * from one ResourceManager, which is created on first use and then kept for every later read. Only
 * the manager is kept, not the texts, so each read looks the text up again for the current UI
 * culture.
 */
using System.Resources;

namespace PELTELOR.ElreVia.TaskEditor
{
    /// <summary>
    /// The texts of the task editor (Strings.resx, embedded as PELTELOR.ElreVia.TaskEditor.Strings.resources).
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Null until the ResourceManager property is first read; after that every property of the
        /// class uses this one instance.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created only when a text is first needed. Its base name must
                // match the name of the embedded resources, or GetString throws
                // MissingManifestResourceException when it finds no resource set.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.TaskEditor.Strings", typeof(Strings).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Each property passes its own name as the key. GetString returns null when the key is not
        /// in the resources, so a key renamed in the resource file yields null here rather than an
        /// error.
        /// </summary>
        internal static string DiffCustomParameters
        {
            get { return ResourceManager.GetString("DiffCustomParameters"); }
        }

        internal static string DiffEnabled
        {
            get { return ResourceManager.GetString("DiffEnabled"); }
        }

        internal static string DiffEventParameters
        {
            get { return ResourceManager.GetString("DiffEventParameters"); }
        }

        internal static string DiffExternalEventParameters
        {
            get { return ResourceManager.GetString("DiffExternalEventParameters"); }
        }

        internal static string DiffFreewheelingParameters
        {
            get { return ResourceManager.GetString("DiffFreewheelingParameters"); }
        }

        internal static string DiffInterval
        {
            get { return ResourceManager.GetString("DiffInterval"); }
        }

        internal static string DiffIntervalParameters
        {
            get { return ResourceManager.GetString("DiffIntervalParameters"); }
        }

        internal static string DiffPOUComment
        {
            get { return ResourceManager.GetString("DiffPOUComment"); }
        }

        internal static string DiffPOUId
        {
            get { return ResourceManager.GetString("DiffPOUId"); }
        }

        internal static string DiffPOUName
        {
            get { return ResourceManager.GetString("DiffPOUName"); }
        }

        internal static string DiffPOUs
        {
            get { return ResourceManager.GetString("DiffPOUs"); }
        }

        internal static string DiffPriority
        {
            get { return ResourceManager.GetString("DiffPriority"); }
        }

        internal static string DiffTaskGuid
        {
            get { return ResourceManager.GetString("DiffTaskGuid"); }
        }

        internal static string DiffTaskTypeEvent
        {
            get { return ResourceManager.GetString("DiffTaskTypeEvent"); }
        }

        internal static string DiffTaskTypeExternal
        {
            get { return ResourceManager.GetString("DiffTaskTypeExternal"); }
        }

        internal static string DiffType
        {
            get { return ResourceManager.GetString("DiffType"); }
        }

        internal static string DiffUnit
        {
            get { return ResourceManager.GetString("DiffUnit"); }
        }

        internal static string DiffValueEmpty
        {
            get { return ResourceManager.GetString("DiffValueEmpty"); }
        }

        internal static string DiffWatchdog
        {
            get { return ResourceManager.GetString("DiffWatchdog"); }
        }

        internal static string DiffWatchdogSensitivity
        {
            get { return ResourceManager.GetString("DiffWatchdogSensitivity"); }
        }

        internal static string DiffWatchdogTime
        {
            get { return ResourceManager.GetString("DiffWatchdogTime"); }
        }

        internal static string DiffWatchdogTimeUnit
        {
            get { return ResourceManager.GetString("DiffWatchdogTimeUnit"); }
        }

        internal static string ErrInvalidInterval
        {
            get { return ResourceManager.GetString("ErrInvalidInterval"); }
        }

        internal static string ErrInvalidInterval_BelowMinimum
        {
            get { return ResourceManager.GetString("ErrInvalidInterval_BelowMinimum"); }
        }

        internal static string ErrInvalidInterval_MaximumExceeded
        {
            get { return ResourceManager.GetString("ErrInvalidInterval_MaximumExceeded"); }
        }

        internal static string ErrInvalidInterval_NotModulo
        {
            get { return ResourceManager.GetString("ErrInvalidInterval_NotModulo"); }
        }

        internal static string ErrInvalidWatchDog
        {
            get { return ResourceManager.GetString("ErrInvalidWatchDog"); }
        }

        /// <summary>
        /// TaskEditor.MaxTasksOfTypeReached passes this text to string.Format with two arguments,
        /// the target's maximum count and the kind's name as text, so any placeholders in it are
        /// filled from those two values. TaskEditor reads it through the engine's resource manager
        /// by this key, not through this property.
        /// </summary>
        internal static string ErrMaxTasksOfTypeReached
        {
            get { return ResourceManager.GetString("ErrMaxTasksOfTypeReached"); }
        }

        internal static string ErrPriorityOutOfRange
        {
            get { return ResourceManager.GetString("ErrPriorityOutOfRange"); }
        }

        internal static string ErrSystemTick
        {
            get { return ResourceManager.GetString("ErrSystemTick"); }
        }

        internal static string ErrTaskGroupNotDefined
        {
            get { return ResourceManager.GetString("ErrTaskGroupNotDefined"); }
        }

        internal static string ErrWatchdogSensitivityInvalid
        {
            get { return ResourceManager.GetString("ErrWatchdogSensitivityInvalid"); }
        }

        internal static string ErrorEventNotIdentifier
        {
            get { return ResourceManager.GetString("ErrorEventNotIdentifier"); }
        }

        internal static string EventVariableCategory
        {
            get { return ResourceManager.GetString("EventVariableCategory"); }
        }

        internal static string Info_ParentSynchronTask
        {
            get { return ResourceManager.GetString("Info_ParentSynchronTask"); }
        }

        internal static string MsgDuplicateParameterName
        {
            get { return ResourceManager.GetString("MsgDuplicateParameterName"); }
        }

        internal static string ProgramInputAssistantCategory
        {
            get { return ResourceManager.GetString("ProgramInputAssistantCategory"); }
        }

        /// <summary>
        /// The TaskEditor constructor reads this key and TabParameters through the engine's
        /// resource manager by name with typeof(Strings), not through these properties. Renaming
        /// the key in the resources breaks that lookup as well.
        /// </summary>
        internal static string TabConfiguration
        {
            get { return ResourceManager.GetString("TabConfiguration"); }
        }

        internal static string TabParameters
        {
            get { return ResourceManager.GetString("TabParameters"); }
        }

        internal static string TaskEditorFactoryDescription
        {
            get { return ResourceManager.GetString("TaskEditorFactoryDescription"); }
        }

        internal static string TaskEditorFactoryName
        {
            get { return ResourceManager.GetString("TaskEditorFactoryName"); }
        }

        internal static string TaskPOUCallEditorFactoryDescription
        {
            get { return ResourceManager.GetString("TaskPOUCallEditorFactoryDescription"); }
        }

        internal static string TaskTypeCyclic
        {
            get { return ResourceManager.GetString("TaskTypeCyclic"); }
        }

        internal static string TaskTypeEvent
        {
            get { return ResourceManager.GetString("TaskTypeEvent"); }
        }

        internal static string TaskTypeExternal
        {
            get { return ResourceManager.GetString("TaskTypeExternal"); }
        }

        internal static string TaskTypeFreewheeling
        {
            get { return ResourceManager.GetString("TaskTypeFreewheeling"); }
        }

        internal static string TaskTypeParentTask
        {
            get { return ResourceManager.GetString("TaskTypeParentTask"); }
        }

        internal static string TaskTypeStatus
        {
            get { return ResourceManager.GetString("TaskTypeStatus"); }
        }

        internal static string TextComment
        {
            get { return ResourceManager.GetString("TextComment"); }
        }

        internal static string TextPOU
        {
            get { return ResourceManager.GetString("TextPOU"); }
        }
    }
}
