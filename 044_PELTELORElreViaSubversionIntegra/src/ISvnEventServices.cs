/*
 * Registers handlers for interactive situations raised during Subversion operations, such as
 * authentication, selection conflicts, orphaned children, rollbacks, crossed externals and
 * existing projects. Each kind of handler has a Push method and a matching Pop method. Pop takes
 * no argument, so it cannot name which handler to remove. Versions 2 to 6 each extend the previous
 * interface, and each adds handler pairs or an event.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnEventServices
    {
        void PushAuthenticationHandler( EventHandler<SvnAuthenticationEventArgs> handler );
        void PopAuthenticationHandler();

        void PushCommitRecursionConflictHandler( EventHandler<SvnSelectionRecursionConflictEventArgs> handler );
        void PopCommitRecursionConflictHandler();

        void PushRevertRecursionConflictHandler( EventHandler<SvnSelectionRecursionConflictEventArgs> handler );
        void PopRevertRecursionConflictHandler();

        void PushSelectionHookConflictHandler( EventHandler<SvnSelectionHookConflictEventArgs> handler );
        void PopSelectionHookConflictHandler();

        void PushCommitOrphanedChildHandler( EventHandler<SvnSelectionOrphanedChildEventArgs> handler );
        void PopCommitOrphanedChildHandler();

        void PushRevertOrphanedChildHandler( EventHandler<SvnSelectionOrphanedChildEventArgs> handler );
        void PopRevertOrphanedChildHandler();

        void PushRollbackRequiredHandler( EventHandler<SvnRollbackRequiredEventArgs> handler );
        void PopRollbackRequiredHandler();

        void PushSelectionCrossesExternalHandler( EventHandler<SvnSelectionCrossesExternalEventArgs> handler );
        void PopSelectionCrossesExternalHandler();

        void PushProjectAlreadyExistsHandler( EventHandler<SvnProjectAlreadyExistsEventArgs> handler );
        void PopProjectAlreadyExistsHandler();

        /// <summary>
        /// These are ordinary multicast events, so any number of subscribers receive them at once,
        /// unlike the handlers registered through the Push methods.
        /// </summary>
        event EventHandler<SvnStatusChangedEventArgs> StatusChanged;
        event EventHandler<SvnConcistencyCheckArgs> ConsistencyChecking;
    }

    [ReleasedInterface]
    public interface ISvnEventServices2 : ISvnEventServices
    {
        void PushWorkingCopyUpgradeNeededHandler( EventHandler<SvnWorkingCopyUpgradeNeededEventArgs> handler );
        void PopWorkingCopyUpgradeNeededHandler();
    }

    /// <summary>
    /// The only interface in the chain that adds an event rather than a handler pair. It uses plain
    /// EventArgs, so subscribers get nothing beyond the sender.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnEventServices3 : ISvnEventServices2
    {
        event EventHandler<EventArgs> RemoteCacheClearing;
    }

    /// <summary>
    /// Archiver messages and archiver prompts get separate handler pairs with their own argument
    /// types.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnEventServices4 : ISvnEventServices3
    {
        void PushArchiverMessageHandler( EventHandler<SvnArchiverEventArgs> handler );
        void PopArchiverMessageHandler();

        void PushArchiverPromptHandler( EventHandler<SvnArchiverPromptEventArgs> handler );
        void PopArchiverPromptHandler();
    }

    [ReleasedInterface]
    public interface ISvnEventServices5 : ISvnEventServices4
    {
        void PushConflictResolutionQueryHandler( EventHandler<SvnConflictResolutionQueryEventArgs> handler );
        void PopConflictResolutionQueryHandler();
    }

    [ReleasedInterface]
    public interface ISvnEventServices6 : ISvnEventServices5
    {
        /// <summary>
        /// These names end in Query instead of Handler, but the pair has the same shape: push a
        /// handler, pop with no argument.
        /// </summary>
        void PushDefaultConflictHandlerUserQuery( EventHandler<SvnDefaultConfictHandlerUserQueryEventArgs> handler );
        void PopDefaultConflictHandlerUserQuery();
    }
}
