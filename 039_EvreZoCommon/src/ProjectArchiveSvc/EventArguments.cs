/*
 * Event data for project archive transfers, covering completion results and byte-count progress
 * for both uploads and downloads. Completion objects start out as success and can be changed
 * through their setters; progress objects are filled once by their constructors and are read-only
 * afterwards.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedClass]
    public class UploadCompletedEventArgs : EventArgs
    {        
        public string Error { get; set; }
        public bool Success { get; set; }
        public UploadCompletedEventArgs()
        {            
            // Success starts true and Error stays null, so reporting a failure means setting
            // Success to false explicitly.
            Success = true;
        }
    }

    [ReleasedClass]
    public class DownloadCompletedEventArgs : EventArgs
    {        
        public string Error{ get; set; }       
        public bool Success{ get; set; }       
        public DownloadCompletedEventArgs()
        {            
            Success = true;
        }
    }

    [ReleasedClass]
    public class UploadProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The four long arguments go in the order received, sent, total to receive, total to send,
        /// so swapping two of them still compiles but misreports progress.
        /// </summary>
        public UploadProgressEventArgs(long bytesReceived, long bytesSent, long totalbytesToReceive, long totalBytesToSend, double sendRate)
        {
            BytesReceived = bytesReceived;
            BytesSent = bytesSent;
            TotalBytesToReceive = totalbytesToReceive;
            TotalBytesToSend = totalBytesToSend;
            SendRate = sendRate;
        }

        public long BytesReceived       { get; private set; }
        public long BytesSent           { get; private set; }
        public double SendRate          { get; private set; }
        public long TotalBytesToReceive { get; private set; }
        public long TotalBytesToSend    { get; private set; }
    }

    [ReleasedClass]
    public class DownloadProgressEventArgs : EventArgs
    {
        public DownloadProgressEventArgs(long bytesReceived, long totalbytesToReceive, double receiveRate)
        {
            BytesReceived = bytesReceived;
            TotalBytesToReceive = totalbytesToReceive;
            // The receiveRate argument is stored under the name ReceivedRate.
            ReceivedRate = receiveRate;
        }

        public long BytesReceived { get; private set; }
        public double ReceivedRate { get; private set; }
        public long TotalBytesToReceive { get; private set; }
    }
}
