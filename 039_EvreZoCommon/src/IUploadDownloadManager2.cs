/*
 * Adds drive read error tracking, raw byte reads by drive address, parameter signature reads, and
 * further forced write and per-node login read methods.
 */
namespace EvreZo.Common
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface IUploadDownloadManager2 : IUploadDownloadManager1
    {
        List<IDataElementNode3> DriveReadErrors { get; }

        /// <summary>
        /// bytesToRead is a ushort, so one call asks for at most 65535 bytes; success comes back as
        /// bool.
        /// </summary>
        bool GetBytesFromDrive(uint address, ushort bytesToRead, out byte[] readBytes);
        
        void GetParameterSignatures(IEnumerable<IDataElementNode> dataElementNodes);

        void ForceWriteParameterValueNoConfigModeCheck(IDataElementNode dataElementNode);

        void GetValueInDriveAtLogin(IDataElementNode dataElementNode);
        void ForceWriteParameterValues(IEnumerable<IDataElementNode> dataElementCollection);
    }
}
