namespace CodeBase.DeviceBinding
{
    using System;

    /// <summary>
    /// Defines the class to be used in the <see cref="DeviceMatchHelpers.GetDeviceMatch" /> method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DeviceMatchAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceMatchAttribute"/> class.
        /// </summary>
        /// <param name="type">The device-type compare class.</param>
        public DeviceMatchAttribute(Type type)
        {
            // A null type throws NullReferenceException here rather than an ArgumentException.
            if (!type.IsClass)
            {
                throw new ArgumentException("The argument must be a class.", "type");
            }

            if (typeof(IDeviceMatch).IsAssignableFrom(type))
            {
                // The instance is created once when the attribute is built, so the class needs a
                // public parameterless constructor; otherwise Activator throws.
                this.DeviceMatch = (IDeviceMatch)Activator.CreateInstance(type);
            }
            else
            {
                throw new ArgumentException("The argument must implement the interfaces 'IDeviceMatch'.", "type");
            }
        }

        /// <summary>
        /// Gets the device match object.
        /// </summary>
        /// <value>The device match object.</value>
        public IDeviceMatch DeviceMatch { get; private set; }
    }
}
