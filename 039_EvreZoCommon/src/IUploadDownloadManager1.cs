namespace EvreZo.Common
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// Interface covariant version of <see cref="IUploadDownloadManager" />
    /// </summary>
    [ReleasedInterface]
    public interface IUploadDownloadManager1 : IUploadDownloadManager
    {
        /// <summary>
        /// Gets the values in drive at login moved here.
        /// </summary>
        /// <param name="dataElementCollection">The data element collection.</param>
        void GetValuesInDriveAtLogin(System.Collections.Generic.IEnumerable<IDataElementNode> dataElementCollection);

        /// <summary>
        /// Gets the online device.
        /// </summary>
        /// <value>
        /// The online device.
        /// </value>
        IOnlineDevice2 OnlineDevice { get; }
    }
}
