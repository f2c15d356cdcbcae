namespace CodeBase.DeviceBinding
{
    using System;

    /// <summary>
    /// Used to indicate if bit subelement mappings are created or you want to create them manually.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]    
    public sealed class DontLoadBitSubelementMappingAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DontLoadBitSubelementMappingAttribute"/> class.
        /// </summary>
        public DontLoadBitSubelementMappingAttribute()
        {
        }
    }
}
