using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// IDriveReadWriteService2.
    /// </summary>
    [ReleasedInterface]
    public interface IDriveReadWriteService2 : IDriveReadWriteService1
    {

        /// <summary>
        /// This holds the parameters whose last read from the drive failed. Read it after a get
        /// call to see which values were not refreshed.
        /// </summary>
        List<IDataElementNode3> DriveReadErrors { get; }

        /// <summary>
        /// Reads a raw block of bytes at a drive address. The bool return gives success, and
        /// readBytes should only be used when it is true.
        /// </summary>
        bool GetBytesFromDrive(uint address, ushort bytesToRead, out byte[] readBytes);

        /// <summary>
        /// Flashes the GKP of the selected drive. The bool return gives the outcome.
        /// </summary>
        bool FlashSelectedDriveGKP();

        /// <summary>
        /// Attempts to get the signature for each supplied parameter from the drive.
        /// It is important that the GKP is only saved for parameters whose versions 
        /// match that of the application / parameter database being used, otherwise
        /// there is a danger that the application will load with parameters incorrectly set.
        /// </summary>
        /// <param name="dataElementNodes">The data elements.</param>
        void GetParameterSignatures(IEnumerable<IDataElementNode> dataElementNodes);
    }

}
