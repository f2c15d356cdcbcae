/*
 * Contract for an object bound to a meta object, set through SetDeviceBinding.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.DeviceBinding
{
    public interface IDeviceBinding
    {
        IMetaObject MetaObject { get; }

        void SetDeviceBinding(IMetaObject metaObject);
    }
}
