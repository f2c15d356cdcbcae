using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The Login Manager defines a Service which is responsible for synchronising the drive hardware with the displayed information
    /// within the application.
    /// </summary>
    [ReleasedInterface]
    public interface ILoginManager6 : ILoginManager5
    {
        
        /// <summary>
        /// Exposes the DriveName as read from the drive
        /// </summary>
        /// <value>The drive name.</value>
        IDataElementNode6 DriveName { get; set; }
    }
}
