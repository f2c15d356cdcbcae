/*
 * Factory that decides where a device trace object may be placed in the project tree. Creation,
 * icons and the wizard come from the shared trace factory base, while this type adds the display
 * strings and a parent check that can also be called statically.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{91215326-F394-4a3a-86FA-9F56013E45B8}")]
    public class DeviceTraceObjectFactory : TraceFactoryBase, IObjectFactory
    {
        #region IObjectFactory Members

        public string Name
        {
            get { return Strings.DeviceTraceFactoryName; }
        }

        public string Description
        {
            get { return Strings.DeviceTraceFactoryDescription; }
        }

        public string ObjectBaseName
        {
            get { return Strings.DeviceTraceObjectBaseName; }
        }

        public bool AcceptsParentObject(IObject objPar)
        {
            return AcceptsParent(objPar);
        }
        /// <summary>
        /// True only when the candidate parent is itself the root device of its tree and that
        /// device's target settings enable the trace manager. A child of a qualifying device fails
        /// the guid comparison.
        /// </summary>
        public static bool AcceptsParent(IObject objPar)
        {
            if (objPar == null || objPar.MetaObject == null)
                return false;
            IDeviceObject dev = TargetInfo.FindRootDevice(objPar.MetaObject);
            if (dev == null)
                return false;
            TargetInfo info = TargetInfo.Get(dev);
            return (objPar.MetaObject.ObjectGuid == ((IObject)dev).MetaObject.ObjectGuid) && info.bTraceManager;
        }

        #endregion
    
    }

}
