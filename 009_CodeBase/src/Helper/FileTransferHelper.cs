namespace CodeBase.Helper
{
    using System.IO;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    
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
    }
}
