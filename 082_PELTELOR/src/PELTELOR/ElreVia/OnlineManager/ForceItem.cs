/*
 * Bundles an absolute address and a property address with the raw bytes of a forced value. All
 * three are stored as given and only read back afterwards; ForceList keys each item by its
 * AddressInfo.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
        public class ForceItem
        {
                private AbsoluteAddressInfo _addressInfo;
                private PropertyAddressInfo _propInfo;
                private byte[] _rawValue;

                public ForceItem(AbsoluteAddressInfo addressInfo, PropertyAddressInfo propInfo, byte[] rawValue)
                {
                        _addressInfo = addressInfo;
                        _propInfo = propInfo;
                        _rawValue = rawValue;
                }
                public AbsoluteAddressInfo AddressInfo
                {
                        get { return _addressInfo; }
                }
                public PropertyAddressInfo PropertyInfo
                {
                        get { return _propInfo; }
                }
                public byte[] RawValue
                {
                        get { return _rawValue; }
                }
        }
}
