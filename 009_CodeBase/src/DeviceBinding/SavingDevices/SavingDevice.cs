/*
 * Holds one device's editor wrapper and save flag, plus counters for each binding type keyed by
 * the binding's runtime Type. SavingDeviceRepository creates these and increments the counters as
 * more bindings for the same device arrive.
 */
using System;
using System.Collections.Generic;

namespace CodeBase.DeviceBinding.SavingDevices
{
    /// <summary>
    /// This class has the information of a ELREVIA device.
    /// </summary>
    internal class SavingDevice
    {
        private Dictionary<Type, SavingDeviceBinding> _savingDeviceBindings;

        public SavingDevice()
        {
            _savingDeviceBindings = new Dictionary<Type, SavingDeviceBinding>();
        }

        public DeviceEditorWrapper DeviceEditor { get; set; }

        public bool MustSave { get; set; }

        public void AddSavingDeviceBinding(Type deviceBindingType, SavingDeviceBinding savingDeviceBinding)
        {
            // Dictionary.Add throws ArgumentException for a type already present, so callers check
            // HasDeviceBindingType first.
            _savingDeviceBindings.Add(deviceBindingType, savingDeviceBinding);
        }

        public SavingDeviceBinding GetSavingDeviceBinding(Type deviceBindingType)
        {
            // The indexer throws KeyNotFoundException for a type that was never added.
            return _savingDeviceBindings[deviceBindingType];
        }

        public bool HasDeviceBindingType(Type deviceBindingType)
        {
            return _savingDeviceBindings.ContainsKey(deviceBindingType);
        }

        public IEnumerable<Type> GetAllDeviceBindingTypes()
        {
            return _savingDeviceBindings.Keys;
        }
    }
}
