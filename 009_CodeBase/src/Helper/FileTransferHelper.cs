namespace CodeBase.Helper
{
    using System;
    using System.IO;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    
    /// <summary>
    /// This class is used to store common methods used for file transfer.
    /// </summary>
    public static partial class FileTransferHelper
    {
        /// <summary>
        /// Downloads the specified file.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="targetFileName">Name of the target file.</param>
        public static void FileDownload(IProject project, Stream stream, string targetFileName)
        {
            // Takes the handle and the active application from the project and passes them to the
            // overload, so project must not be null.
            FileDownload(project.Handle, project.ActiveApplication, stream, targetFileName);
        }

        /// <summary>
        /// Downloads the stream to the file of that name on the device that runs the application,
        /// overwriting it, and waits until the download ends.
        /// </summary>
        public static void FileDownload(int projectHandle, Guid applicationGuid, Stream stream, string targetFileName)
        {
            IOnlineDevice onlineDevice = SystemInstances.OnlineMgr.GetApplication(applicationGuid).OnlineDevice;
            IFileDownload fileDownload = onlineDevice.CreateFileDownload(stream, targetFileName);
            IAsyncResult result = fileDownload.BeginDownload(true, null, null);
            fileDownload.EndDownload(result);
        }
    }
}
