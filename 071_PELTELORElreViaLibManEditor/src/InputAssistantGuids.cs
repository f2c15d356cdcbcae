using System;
using PELTELOR.ElreVia.InputAssistant;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// GuidList for references to the GUIDs defined in input assistant.
    /// </summary>
    abstract class InputAssistantGuids
    {
        protected InputAssistantGuids()
        {
        }

        /// <summary>
        /// This value must equal the input assistant service GUID exactly, since references resolve
        /// by GUID.
        /// </summary>
        public static readonly Guid Service = new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");
    }    
}
