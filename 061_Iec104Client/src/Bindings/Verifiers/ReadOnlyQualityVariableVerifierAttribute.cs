/*
 * Makes a property read-only on a SectorMappingBinding entry whose ObjectType is in the fixed
 * NoQuality list. The hide check answers the same way as IsReadOnly, so the property is locked and
 * hidden together.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using System.Linq;

namespace Iec104.Client.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReadOnlyQualityVariableVerifierAttribute : Attribute, IReadOnlyPropertyAttribute, IObfuscatedPropertyAttribute
    {
        public ReadOnlyQualityVariableVerifierAttribute(int index)
        {
            this.Index = index;
        }
        
        public int Index { get;private set; }

        public bool IsObfuscated(IDeviceBinding deviceBinding)
        {
            return this.IsReadOnly(deviceBinding);
        }

        public bool IsReadOnly(IDeviceBinding deviceBinding)
        {
            var sectorMappingBinding = deviceBinding as SectorMappingBinding;
            // Example: an entry with ObjectType 9 is in the list, so the property is read-only,
            // while ObjectType 13 is not in it and stays editable.
            return NoQuality.Contains(sectorMappingBinding.ObjectType);
        }
        
        private static readonly int[] NoQuality = { 7, 8, 9, 10, 11, 12, 14 };
    }
}
