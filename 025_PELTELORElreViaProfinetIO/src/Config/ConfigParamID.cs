using System.Security.Cryptography;
using System.Windows.Forms;
using System.Data.SqlTypes;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Helper class for access to config parameters.
    /// </summary>
    internal class ConfigParamID
    {
        /// <summary>
        /// Slots
        /// </summary>
        internal static readonly int slotsID = 0x0202;


        /// <summary>
        /// Subslots
        /// </summary>
        internal static readonly int subslotsID = 0x0203;


        /// <summary>
        /// ModuleState
        /// </summary>
        internal static readonly int moduleStateID = 0x0204;
    }
}
