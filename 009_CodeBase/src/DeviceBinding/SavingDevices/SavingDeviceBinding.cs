namespace CodeBase.DeviceBinding.SavingDevices
{
    /// <summary>
    /// This class has information of a device binding. Is used to wrap all IDevicebindings of a ELREVIA device.
    /// </summary>
    internal class SavingDeviceBinding
    {
        public int MaxIndex { get; set; }

        public int Count { get; set; }
    }
}
