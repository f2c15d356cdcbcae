/*
 * Before each application download, exports the configuration of the IEC 61850 server device to a
 * .cid file in a new temp directory and transfers it to a fixed path on the target. Nothing is
 * sent when the project has no server device or the export leaves no file.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using CodeBase.Helper;

namespace Hadron.Iec61850
{
    [TypeGuid("{2F98CADE-600C-4F1C-AD27-A9D5456AF2E0}")]
    [SystemInterface("Hadron.Iec61850.SendConfigurationFile")]
    public partial class SendConfigurationFile
    {
        #region Constants

        /// <summary>
        /// Extension given to the exported file, built from the project file name.
        /// </summary>
        private const string ConfigurationFileExtension = "cid";
        /// <summary>
        /// Target path the file is written to on each download.
        /// </summary>
        private const string ConfigurationFilePath = "/elrevia/PelritoApp/IEC61850.cid";

        #endregion

        #region Constructor

        public SendConfigurationFile()
        {
            // Register Events
            ComponentManager.Singleton.AllSystemInstancesCreated += this.OnAllSystemInstancesCreated;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Create Cid file and return FileStream
        /// </summary>
        private static Stream GetConfigurationFileStream(IProject project)
        {
            // Uses the same server device lookup as GenerateCode.
            var metaObject = GenerateCode.Iec61850ServerInstance;
            if (metaObject != null)
            {
                // Get Unique Cid temp file name
                string tempPath = Path.GetTempPath();
                // A new GUID directory per export keeps this file apart from files left by earlier
                // exports.
                string uniqueDirectory = Guid.NewGuid().ToString();
                string tempPathWithUniqueDirectory = Path.Combine(tempPath, uniqueDirectory);
                Directory.CreateDirectory(tempPathWithUniqueDirectory);

                // Example: project path "C:\p\Plant.project" gives "Plant.cid".
                var cidFileName = Path.ChangeExtension(Path.GetFileName(project.Path), ConfigurationFileExtension);

                var cidFilename = Path.Combine(tempPathWithUniqueDirectory, cidFileName);

                // Create Cid file
                (SystemInstances.Engine.CommandManager as ICommandManager2).ExecuteCommand(CodeBase.Guids.CommandGuids.Iec61850ExportCommand, new[] { cidFilename, metaObject.ObjectGuid.ToString() });

                // If the export command left no file, null is returned and the download handler
                // sends nothing.
                if (File.Exists(cidFilename))
                {
                    return File.OpenRead(cidFilename);
                }
            }

            return null;
        }

        #endregion

        #region Private Methods

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            ((IOnlineManager2)SystemInstances.OnlineMgr).BeforeApplicationDownload += this.OnBeforeApplicationDownload;
        }

        private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            // A null stream is allowed in using; when a stream is returned, it is disposed after
            // the transfer, even if the transfer throws.
            using (var stream = GetConfigurationFileStream(project))
            {
                if (stream != null)
                {
                    FileTransferHelper.FileDownload(project, stream, ConfigurationFilePath);
                }
            }
        }

        #endregion
    }
}
