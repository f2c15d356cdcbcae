/*
 * Builds a map range from an IEC 104 mapping binding. It copies the object address, size, range
 * and row index from the binding and uses every IEC 104 kind as the grouping. The address limits
 * come from the described minimum and maximum of the binding's ObjectAddress property.
 */
using System;
using System.Globalization;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;

namespace Iec104.Common
{
    public class Iec104AddressMapRange : MapRange
    {
        public Iec104AddressMapRange(IIec104MappingBinding mapping)
        {
            Grouping = Iec104Types.AllTypes;
            Index = mapping.ObjectAddress;
            Size = mapping.Size;
            Range = mapping.Range;
            RowOffset = ((IDeviceIndexed)mapping).Index;

            var mappingType = mapping.GetType();
            var objectAddressDefinition = new DeviceAdapter(mappingType).GetPropertyDescription(mappingType, nameof(IIec104MappingBinding.ObjectAddress));

            // int.Parse throws if either described limit is not an integer string. The invariant
            // culture keeps parsing independent of the user's locale.
            MinIndex = int.Parse(objectAddressDefinition.MinValue, CultureInfo.InvariantCulture);
            MaxIndex = int.Parse(objectAddressDefinition.MaxValue, CultureInfo.InvariantCulture);
        }
    }
}
