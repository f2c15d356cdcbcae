/*
 * Two small list entries, each pairing a Guid with a display name, for use in lists and combo
 * boxes. ToString returns the name so a control shows it directly, and CompareTo orders entries by
 * name so a sorted list lists them alphabetically while the Guid stays available to identify the
 * chosen application or object.
 */
using System;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Holds an application's Guid together with the name shown for it; the name is fixed at
    /// construction.
    /// </summary>
    internal class IoApplicationItem : IComparable
    {
        private Guid _guidApp;
        private string _stName;

        internal IoApplicationItem(Guid guidApp, string stName)
        {
            _stName = stName;
            _guidApp = guidApp;
        }

        internal Guid ApplicationGuid
        {
            get { return _guidApp; }
        }

        public override string ToString()
        {
            return _stName;
        }

        #region IComparable members

        public int CompareTo(object obj)
        {
            // The string comparison is culture-sensitive. Passing null or an object of another
            // type throws, since the argument is cast and dereferenced without a check.
            return _stName.CompareTo(((IoApplicationItem)obj)._stName);
        }

        #endregion
    }

    /// <summary>
    /// Holds an object's Guid together with the name shown for it; it orders and displays entries
    /// the same way as IoApplicationItem.
    /// </summary>
    internal class BusTaskItem : IComparable
    {
        private Guid _ObjectGuid;
        private string _stName;

        internal BusTaskItem(Guid ObjectGuid, string stName)
        {
            _stName = stName;
            _ObjectGuid = ObjectGuid;
        }

        internal Guid ObjectGuid
        {
            get { return _ObjectGuid; }
        }

        public override string ToString()
        {
            return _stName;
        }

        #region IComparable members

        public int CompareTo(object obj)
        {
            // Throws for a null argument or an argument of another type, as the cast and field
            // access are not guarded.
            return _stName.CompareTo(((BusTaskItem)obj)._stName);
        }

        #endregion
    }
}
