using System;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The Parameter Default Manager defines a service which provides default parameter values use those of the drives
    /// when loading new drives.
    /// 
    /// The IDefaultParameter class accesses the drive direct whenever a property value needs to be obtained/set.
    /// The setting of the IDefaultParameter property lets the IDefaultParameter class act as a Model instead of the usual 
    /// DataElementNode.  
    /// 
    /// This API creates 2 sets of defaults using the IDefaultParameter class, and compares one set to another to find the
    /// differences.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterDefaultsManager1 : IParameterDefaultsManager
    {
        /// <summary>
        /// Sets the parameters to their default values.
        /// </summary>
        void SetParametersToDefault();

        /// <summary>
        /// Obsolete. Use ChildDefaultValuesChanged instead.
        /// </summary>
        [Obsolete]
        event EventHandler ChildDefaultsChanged;

    }
}
