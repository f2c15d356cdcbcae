using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// IDriveReadWriteService1.
    /// </summary>
    [ReleasedInterface]
    public interface IDriveReadWriteService1 : IDriveReadWriteService
    {
        /// <summary>
        /// Each time a parameter is being read the PLC can alter certain internal states depending on that parameters value.
        /// Therefore it is necessary, to read back certain parameters at login, that are knownt to exhibit.
        /// </summary>
        /// <param name="dataElementNodes"></param>
        void GetValuesInDriveAtLogin(IEnumerable<IDataElementNode> dataElementNodes);
    }
}
