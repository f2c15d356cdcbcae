using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject 
{
    #region TypeGuids

    /// <summary>
	/// Some GUIDs that are needed in quite different parts of ElreVia
	/// (mostly type or interface GUIDs)
	/// </summary>
    public abstract class TypeGuids
    {
        /// <summary>
        /// TypeGuid of the TaskConfiguration PlcLogicObject ("LDYEEIWSSXWKKKDW2LJVM7YDTXLFAW3T5BXVYCJHF7MDE")
        /// </summary>
        public static readonly Guid TASKOBJECT =
            new Guid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}");

        /// <summary>
        /// Creates an object of type typeGuid
        /// </summary>
        /// <param name="typeguid">TypeGuid</param>
        /// <returns>Object</returns>
        static public object CreateObject(Guid typeguid)
        {
            // Returns whatever the component manager builds for this identifier, typed only as
            // object, so callers must cast it themselves.
            return ComponentManager.Singleton.CreateInstance(typeguid);
        }
    }
    #endregion
}
