using PELTELOR.ElreVia.Core.Components;
using System;

namespace EvreZo.Common
{
    /// <summary>
    /// Save and close come in pairs: each event has a public method that raises it. Any component
    /// holding this instance can therefore trigger SaveProject or CloseProject, so handlers cannot
    /// assume where the call came from.
    /// </summary>
    [ReleasedInterface]
    public interface ISingletonBridgingClass
    {
        /// <summary>
        /// Gets or sets a value indicating whether [active path set].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [active path set]; otherwise, <c>false</c>.
        /// </value>
        bool ActivePathSet { get; set; }

        /// <summary>
        /// Occurs when the project is closed.
        /// </summary>
        event EventHandler CloseProject;

        /// <summary>
        /// Occurs when the project is saved.
        /// </summary>
        event EventHandler SaveProject;

        /// <summary>
        /// Triggers the event to save the project.
        /// </summary>
        void SaveProjectEvent();

        /// <summary>
        /// Triggers the event to close the project.
        /// </summary>
        void CloseProjectEvent();

        /// <summary>
        /// Shows the find drive.
        /// </summary>
        /// <returns></returns>
        bool ShowFindDrive();

        /// <summary>
        /// Occurs when [show find drive].
        /// </summary>
        event EventHandler ShowFindDrivePage;    
    }
}
