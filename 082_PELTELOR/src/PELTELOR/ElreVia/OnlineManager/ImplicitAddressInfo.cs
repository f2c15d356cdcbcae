/*
 * Holds one absolute address as area, offset, bit offset and size, fixed once by the internal
 * constructor and then only read through the IAbsoluteAddressInfo getters.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
    class ImplicitAddressInfo : IAbsoluteAddressInfo
    {
        /// <summary>
        /// These -1 starting values are always overwritten by the only constructor, so no instance
        /// exposes them.
        /// </summary>
        private int _nArea = -1;
        private int _nOffset = -1;
        private byte _byBitOffset;
        private int _nSize = -1;

        /// <summary>
        /// Arguments are stored without checks, so any value reaches the getters unchanged.
        /// </summary>
        internal ImplicitAddressInfo(int nArea, int nOffset, byte byBitOffset, int nSize)
        {
            _nArea = nArea;
            _nOffset = nOffset;
            _byBitOffset = byBitOffset;
            _nSize = nSize;
        }
        #region IAddressInfo members

        public int Area
        {
            get
            {
                return _nArea;
            }
        }

        public int Offset
        {
            get
            {
                return _nOffset;
            }
        }

        public byte BitOffset
        {
            get
            {
                return _byBitOffset;
            }
        }

        public int Size
        {
            get
            {
                return _nSize;
            }
        }

        #endregion
    }
}
