using PELTELOR.ElreVia.Core.Components;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Representation of a soft menu. This is the data that is necessary to read and parse a soft menu record from CD_SMOBJ
    /// </summary>
    [ReleasedInterface]
    public interface ISoftMenuValidity1 : ISoftMenuValidity, INotifyPropertyChanged
    {
        /// <summary>
        /// Call after removing an application so the masks stop referring to it.
        /// </summary>
        void RecalculateAfterApplicationDeleted(int applicationId);

        /// <summary>
        /// Hides the obsolete overload with an id-based check.
        /// </summary>
        new bool IsValid(SoftMenuType softMenuType, int applicationId);

    }
}
