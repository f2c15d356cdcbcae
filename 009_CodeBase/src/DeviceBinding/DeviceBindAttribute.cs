using System;
using System.Reflection;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// The DeviceBindAttribute is intended to use in a class for two main purpose.
    /// 1- Allow verify the device type and the device identifier.
    /// 2- Allow verify only the device identifier.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DeviceBindAttribute : Attribute
    {
        /// <summary>
        /// Stays null for the provider constructor until DeviceId first resolves it.
        /// </summary>
        private string _deviceId;

        /// <summary>
        /// Set only by the provider constructor; DeviceId reads through it while _deviceId is null.
        /// </summary>
        private Type _classProvider;

        private string _memberName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBindAttribute"/> class.
        /// </summary>
        /// <param name="deviceType">Two first digits in the device identification Id.</param>
        /// <param name="deviceId">Four digits in the device identification Id.</param>
        /// <param name="moduleId">
        /// First is optional, it is the device identification version unless it's an module, when it's an module this part is mandatory.
        /// Second is optional, it is the device identification revision index unless it's an module, when it's an module this part is
        /// optional too.
        /// For example, if the device ID is {0000 0123 01}, the constructor parameters will be: "0000" "0123" "01",
        /// If the device ID is {0000 0123 01 02}, the constructor parameters will be: "0000" "0123" "01 02",
        /// Also, it is used to verify a module's device identification that does not have a revision number (third digit).
        /// For example, if the module ID is {01 02 0000 0123}, the constructor parameters will be: "01" "0000" "0123",
        /// If the module ID is {01 02 03 0000 0123}, the constructor parameters will be: "01" "02" "0000" "0123",
        /// If the module ID is {01 02 03 04 0000 0123}, the constructor parameters will be: "01 02" "0000" "0123",
        /// </param>
        public DeviceBindAttribute(int deviceType, string deviceId, string moduleId = "")
        {
            _deviceId = deviceId;
            DeviceType = deviceType;
            ModuleId = moduleId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBindAttribute"/> class.
        /// </summary>
        /// <param name="deviceId">Two main, two majors and four digits in the device identification Id.</param>
        /// <param name="moduleId">
        /// Optional, it is the device identification version unless it's an module, when it's an module this part is mandatory.
        /// Optional, it is the device identification revision index unless it's an module, when it's an module this part is optional too.
        /// For example, if the device ID is {0000 0123 01}, the constructor parameters will be: "0000" "0123" "01",
        /// If the device ID is {0000 0123 01 02}, the constructor parameters will be: "0000" "0123" "01 02",
        /// Also, it is used to verify a module's device identification that does not have a revision number (third digit).
        /// For example, if the module ID is {01 02 0000 0123}, the constructor parameters will be: "01" "0000" "0123",
        /// If the module ID is {01 02 03 0000 0123}, the constructor parameters will be: "01" "02" "0000" "0123",
        /// If the module ID is {01 02 03 04 0000 0123}, the constructor parameters will be: "01 02" "0000" "0123",
        /// </param>
        public DeviceBindAttribute(string deviceId, string moduleId = "")
        {
            // DeviceType stays null here, so IsValidDevice skips the type comparison.
            _deviceId = deviceId;
            ModuleId = moduleId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBindAttribute"/> class.
        /// </summary>
        /// <param name="classProvider">The type who has a property or a field with the used device identification.</param>
        /// <param name="propertyName">
        /// The property or the field name of the class provider with the used device identification.
        /// </param>
        /// <param name="moduleId">
        /// The device module identification if exists.
        /// </param>
        public DeviceBindAttribute(Type classProvider, string propertyName, string moduleId = "")
        {
            // Null marks the id as not yet resolved, which makes DeviceId read the provider
            // member.
            _deviceId = null;
            _classProvider = classProvider;
            _memberName = propertyName;
            ModuleId = moduleId;
        }

        /// <summary>
        /// Gets the device type.
        /// It is safe to cast this property to Int32, it is defined as int?, but it is null when the device wants to be verified only with
        /// the deviceId without the device type.
        /// </summary>
        public int? DeviceType { get; private set; }

        /// <summary>
        /// Gets the full device id. It could be the device type + the device id, or only the device id, or the property value of the
        /// class provider member.
        /// </summary>
        public string DeviceId
        {
            get
            {
                // The provider member is looked up only while no id is stored, so the first
                // non-null read is cached and later changes to the static member are not seen. A
                // null result is not cached and the lookup repeats on the next read.
                if (_deviceId == null && _classProvider != null)
                {
                    // Only public static members are searched. A property takes precedence over a
                    // field of the same name.
                    PropertyInfo staticProp = _classProvider.GetProperty(_memberName, BindingFlags.Static | BindingFlags.Public);
                    FieldInfo staticField = _classProvider.GetField(_memberName, BindingFlags.Static | BindingFlags.Public);
                    object staticValue = staticProp != null ? staticProp.GetValue(null, null) : staticField.GetValue(null);
                    // A member value that is not a string yields null rather than an exception.
                    _deviceId = staticValue as string;
                }

                return _deviceId;
            }
        }

        /// <summary>
        /// Gets the module id. It could be the module id or empty.
        /// </summary>
        public string ModuleId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is defined a module device identification.
        /// </summary>
        public bool IsModule => !string.IsNullOrEmpty(ModuleId);

        /// <summary>
        /// Verify if the device type and the device id/module are the equals that the bind device identification.
        /// </summary>
        /// <param name="device"> The ELREVIA device object.</param>
        /// <returns> True is verified otherwise false.</returns>
        public bool IsValidDevice(IDeviceObject device) => IsValidDevice(device.DeviceIdentification);

        /// <summary>
        /// Verify if the device type and the device id/module are the equals that the bind device identification.
        /// </summary>
        /// <param name="mos"> The ELREVIA meta object stub of the device.</param>
        /// <returns> True is verified otherwise false.</returns>
        public bool IsValidDevice(IMetaObjectStub mos) => (!DeviceType.HasValue || DeviceHelper.IsMatch(mos, DeviceType.Value)) && DeviceHelper.IsMatch(mos, DeviceId, ModuleId);

        /// <summary>
        /// Verify if the device type and the device id/module are the equals that the bind device identification.
        /// </summary>
        /// <param name="deviceIdentification"> The ELREVIA device identification.</param>
        /// <returns> True is verified otherwise false.</returns>
        public bool IsValidDevice(IDeviceIdentification deviceIdentification)
        {
            // A missing device type matches any type, so only the id and module id decide. A set
            // type must equal the identification's type before the id is compared.
            if (!DeviceType.HasValue || (DeviceType.HasValue && DeviceType.Value == deviceIdentification.Type))
            {
                return DeviceHelper.IsMatch(deviceIdentification, DeviceId, ModuleId);
            }

            return false;
        }
    }
}
