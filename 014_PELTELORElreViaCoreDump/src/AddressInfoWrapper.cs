using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// This class allows allocating just the needed amount of memory when reading contents. 
    /// As addresses may be in the interface area memory size for an address is calculated through 
    /// querying the online device. If the IAddressInfo resides in the online area, the calculated 
    /// size may be larger existing variable data.
    /// </summary>
    internal class AddressInfoWrapper
    {
        /// <summary>
        /// Either the address info's own Size or a caller-supplied size; the two can differ for
        /// addresses in the online area.
        /// </summary>
        private int _size;
        private IAddressInfo _addressInfo;

        internal AddressInfoWrapper(IAddressInfo addressInfo)
        {
            _addressInfo = addressInfo;
            _size = addressInfo.Size;
        }

        /// <summary>
        /// Use when the byte count to read must differ from addressInfo.Size, for example when it
        /// was obtained from the online device.
        /// </summary>
        internal AddressInfoWrapper(IAddressInfo addressInfo, int size)
        {
            _addressInfo = addressInfo;
            _size = size;
        }

        internal IAddressInfo AddressInfo
        {
            get
            {
                return _addressInfo;
            }
        }

        internal int Size
        {
            get
            {
                return _size;
            }
        }
    }
}
