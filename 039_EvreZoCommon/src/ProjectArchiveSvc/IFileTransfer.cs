/*
 * Declares transfers between the host and a drive addressed by IPAddress. The transfer methods
 * return void, so progress and completion surface only through the four events and the Error
 * property. IFileTransfer1 adds port-80 variants with no disk argument, and IFileTransfer2 adds a
 * copy between two disks of one drive.
 */
using System;
using System.Net;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface IFileTransfer
    {
        /// <summary>
        /// The content is passed whole as a byte array, so the caller holds the entire file in
        /// memory for the call.
        /// </summary>
        void WriteToDrive(IPAddress ipaddress, string disk, byte[] file, string filename);
        void GetFromDrive(IPAddress ipaddress, string disk, string sourceFolder, string destinationFolder, string sourceFilename, string destinationFilename);
        event EventHandler<UploadCompletedEventArgs> UploadCompleted;
        event EventHandler<UploadProgressEventArgs> UploadProgress;
        event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;
        event EventHandler<DownloadProgressEventArgs> DownloadProgress;
        Exception Error { get; }
    }

    [ReleasedInterface]
    public interface IFileTransfer1 : IFileTransfer
    {
        void WriteToDriveUsingPort80(IPAddress ipaddress, byte[] file, string filename);
        void GetFromDriveUsingPort80(IPAddress ipaddress, string sourceFolder, string destinationFolder, string sourceFilename, string destinationFilename);
    }

    [ReleasedInterface]
    public interface IFileTransfer2: IFileTransfer, IFileTransfer1
    {
        void CopyFile(IPAddress ipaddress, string sourceDisk, string destinationDisk, string sourceFolder, string destinationFolder, string sourceFilename, string destinationFilename);
    }
}
