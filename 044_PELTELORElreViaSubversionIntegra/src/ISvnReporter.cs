using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SubversionIntegration
{    
    /// <summary>
    /// An operation is bracketed by ReportStart and ReportFinish, with progress, notify and cancel
    /// calls in between. Omitted optional arguments of HandlePluginNotify pass -1 and Guid.Empty.
    /// These defaults are compiled into the calling code, so changing them here does not change
    /// callers already built.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnReporter
    {
        ///<summary>Informs the receiver that an operation was started</summary>
        void ReportStart();

        ///<summary>Informs the receiver about the progress of an operation</summary>
        ///<remarks>Not useful in plug-ins at the moment as internal commands will only report 0 of 1, 1 of 1 -- impossible to get the total number of items affected yet. May get useful when async plug-in commands are possible.</remarks>
        void HandleSvnProgress(long nItemsCompleted, long nItemsTotal);

        ///<summary>Informs the receiver about a notification from the Subversion API</summary>
        void HandleSvnNotify(ISvnNotify notify);

        ///<summary>Informs the receiver that an operation should be cancelled</summary>
        ///<returns>True if the reporter requested the operation to be cancelled, false if the operation should continue</returns>
        bool HandleSvnCancel();

        /// <summary>
        /// Informs the receiver about a message triggered by a plug-in
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="type"></param>
        /// <param name="stMessage"></param>
        /// <param name="nProjectHandle">Handle of the project whose SVN configuration triggered this message. If it is <c>ScriptEngine.IEngineConstants.INVALID_OBJECT_HANDLE</c>, the source will not be known.</param>
        /// <param name="objectGuid">Guid of the object that triggered this message. May be <c>Guid.Empty</c> if the source object is unknown or not representable; e.g. if the project does not contain an application and does not support virtual objects as subnodes.</param>
        void HandlePluginNotify(Severity severity, SvnNotificationType type,
                                string stMessage, int nProjectHandle = -1,
                                System.Guid objectGuid = default(System.Guid));

        ///<summary>Informs the receiver that an operation was finished</summary>
        ///<remarks>If this method is called with bSuccess = false, the operation was aborted due to an SVN error</remarks>
        void ReportFinish(bool bSuccess, long nRevision);
    }
}
