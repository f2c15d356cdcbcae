using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    /// <summary>
    /// The Parameter Default Manager defines a service which provides default parameter values use those of the drives
    /// when loading new drives.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterDefaultsManager3 : IParameterDefaultsManager2
    {
        /// <summary>
        /// Gets all default parameters.
        /// </summary>
        /// <value>All default parameters.</value>
        List<IDataElementNode6> AllDefaultParameters { get; }

        /// <summary>
        /// Commits, redoes or undoes changes to the defaults.
        /// </summary>
        void CommitChanges();
        void RedoChange(IDataElementNode dataElementNode);
        void UndoChange(IDataElementNode dataElementNode);
        void UndoAllChanges();
    }
}
