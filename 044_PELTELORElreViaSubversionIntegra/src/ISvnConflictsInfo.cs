/*
 * Gives conflict-solving code a view of a working copy's conflicts: info records for the whole
 * working copy and for its conflicts, split into tree and simple conflicts, plus parent and child
 * lookup between records. A caller turns an info record and its conflict data into a scope item
 * with CreateScope. It then passes one or more scope items to CreateSolver, which returns a
 * solver.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnConflictsInfo
    {
        IEnumerable<ISvnInfo2> FullWorkingCopyInfo { get; }
        IEnumerable<ISvnInfo2> AllConflicts { get; }
        IEnumerable<ISvnInfo2> TreeConflicts { get; }
        IEnumerable<ISvnInfo2> SimpleConflicts { get; }
        IProjectStructure4 ProjectStructure { get; }
        ISvnReporter Reporter { get; }
        ISvnInfo2 GetParentOf( ISvnInfo2 info );
        IEnumerable<ISvnInfo2> GetChildrenOf( ISvnInfo2 info );
        ISvnConflictSolutionScopeItem CreateScope( ISvnInfo2 info, ISvnConflictData2 data );
        /// <summary>
        /// Both overloads take the same arguments and differ only in passing the scope as a params
        /// array or an enumerable; obsoleteChecker is a predicate over
        /// ISvnConflictResolverUpdateInfo.
        /// </summary>
        ISvnConflictSolver CreateSolver( string stName, string stDescription, SvnConflictSolutionExecutor executor, SvnConflictResolverType type,
            Predicate<ISvnConflictResolverUpdateInfo> obsoleteChecker, params ISvnConflictSolutionScopeItem[] scope );
        ISvnConflictSolver CreateSolver( string stName, string stDescription, SvnConflictSolutionExecutor executor, SvnConflictResolverType type,
            Predicate<ISvnConflictResolverUpdateInfo> obsoleteChecker, IEnumerable<ISvnConflictSolutionScopeItem> scope );
    }
}
