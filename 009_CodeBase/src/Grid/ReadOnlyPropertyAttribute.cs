namespace CodeBase.Grid
{
    using System;
    using CodeBase.DeviceBinding;

    /// <summary>
    /// A device binding property that the grid shows and never lets the user edit.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReadOnlyPropertyAttribute : Attribute, IReadOnlyPropertyAttribute
    {
        public int Index
        {
            get { return 0; }
        }

        public bool IsReadOnly(IDeviceBinding deviceBinding)
        {
            return true;
        }
    }
}
