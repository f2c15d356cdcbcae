using System;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Interface to suspend notify property changed events.
    /// </summary>
    [ReleasedInterface]
    public interface ISuspendNotifyPropertyChanged
    {
        /// <summary>
        /// Pause notifying selected property.
        /// </summary>
        /// <param name="propertyName">Property to pause.</param>
        void SuspendNotifyPropertyChanged(String propertyName);

        /// <summary>
        /// Resume notifying selected property.
        /// </summary>
        /// <param name="propertyName">Property to pause.</param>
        void ResumeNotifyPropertyChanged(String propertyName);
    }
}
