using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace EvreZo.Common
{
    /// <summary>
    /// The Parameter Default Manager defines a service which provides default parameter values use those of the drives
    /// when loading new drives.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterDefaultsManager4 : IParameterDefaultsManager3
    {
        /// <summary>
        /// Raised when the default values of children change.
        /// </summary>
        event EventHandler<ChildDefaultValueChangedEventArgs> ChildDefaultValuesChanged;

        /// <summary>
        /// Commits changes for the given children under a default parent.
        /// </summary>
        void CommitChanges(IDataElementNode6 defaultParent, List<IDataElementNode6> childParameters);

        /// <summary>
        /// Undoes all changes for the given children under a default parent.
        /// </summary>
        void UndoAllChanges(IDataElementNode6 defaultParent, List<IDataElementNode6> childParameters);

        /// <summary>
        /// Sets the given children to their default values.
        /// </summary>
        void SetParametersToDefaultValue(List<IDataElementNode6> childParameters);

        /// <summary>
        /// Sets the given children back to their original values.
        /// </summary>
        void SetParametersToOriginalValue(List<IDataElementNode6> childParameters);
    }
}
