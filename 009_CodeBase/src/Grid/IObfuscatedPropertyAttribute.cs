namespace CodeBase.Grid
{
    using CodeBase.DeviceBinding;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Index orders this attribute among others on the same property; the answer depends on the
    /// binding.
    /// </summary>
    public interface IObfuscatedPropertyAttribute
    {
        int Index { get; }

        bool IsObfuscated(IDeviceBinding deviceBinding);
    }
}
