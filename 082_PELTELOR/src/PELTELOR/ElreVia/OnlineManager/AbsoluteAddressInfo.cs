/*
 * Holds an absolute memory address (area, byte offset, bit offset and size) as a value that is not
 * changed after construction. Its own Equals and GetHashCode cover all four fields. ForceList keys
 * force items by these objects, but there AbsoluteAddressInfoComparer decides equality instead.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
        public class AbsoluteAddressInfo : IAbsoluteAddressInfo
        {
                private int _nSize;
                private int _nArea;
                private int _nOffset;
                /// <summary>
                /// AbsoluteAddressInfoComparer treats 255 here as byte access and any other value
                /// as a bit position within the value.
                /// </summary>
                private byte _byBitOffset;

                public AbsoluteAddressInfo(int nArea, int nOffset, byte byBitOffset, int nSize)
                {
                        _nArea = nArea;
                        _nOffset = nOffset;
                        _byBitOffset = byBitOffset;
                        _nSize = nSize;
                }
                public int Size
                {
                        get { return _nSize; }
                }
                public int Area
                {
                        get { return _nArea; }
                }
                public int Offset
                {
                        get { return _nOffset; }
                }
                public byte BitOffset
                {
                        get { return _byBitOffset; }
                }

                /// <summary>
                /// XOR of all four fields, so equal instances always hash alike, while different
                /// addresses can collide: area 2 with offset 3 and area 3 with offset 2 give the
                /// same hash when bit offset and size match.
                /// </summary>
                public override int GetHashCode()
                {
                        return _nArea ^ _nOffset ^ _byBitOffset ^ _nSize;
                }
                
                public override bool Equals(object obj)
                {
                        AbsoluteAddressInfo other = (AbsoluteAddressInfo)obj;

                        return (other._nArea == _nArea && other._nOffset == _nOffset && other._byBitOffset == _byBitOffset && other._nSize == _nSize);
                }
        }
}
