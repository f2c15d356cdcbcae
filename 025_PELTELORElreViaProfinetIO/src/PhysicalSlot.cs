using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// represent a physical slot and it's informations
    /// </summary>
    class PhysicalSlot
    {
        /// <summary>
        /// The slot number is the only value set here; the other fields keep their defaults until
        /// the importer fills them.
        /// </summary>
        public PhysicalSlot(int number)
        {
            SlotNumber = number;
        }

        /// <summary>
        /// Default module of the physical slot
        /// </summary>
        public string DefaultModule = string.Empty;

        /// <summary>
        /// Can the physical slot items changed by the user
        /// </summary>
        public bool Fixed = false;

        /// <summary>
        /// The physical slot number
        /// </summary>
        public int SlotNumber = -1;

        /// <summary>
        /// The connector interface number of the physical slot
        /// </summary>
        public int connectorInterfaceNumber = 0;

        /// <summary>
        /// Allowed modules for the physical slot
        /// </summary>
        public List<string> AllowedModules = new List<string>();
    }
}
