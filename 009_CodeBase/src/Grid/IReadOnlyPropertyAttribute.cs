/*
 * Contract exposing an Index and deciding, per device binding, whether read-only applies.
 */
namespace CodeBase.Grid
{
    using CodeBase.DeviceBinding;
    using System;
    using System.Diagnostics.CodeAnalysis;

    public interface IReadOnlyPropertyAttribute
    {
        int Index { get; }

        bool IsReadOnly(IDeviceBinding deviceBinding);
    }
}
