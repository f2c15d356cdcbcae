/*
 * Describes a property access by size, the area and get/set offsets of the property code, and the
 * instance area and offset. Equals compares all six values, while the hash leaves out size, so
 * items that differ only in size share a hash yet stay unequal.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
        public class PropertyAddressInfo
        {
                /// <summary>
                /// The -1 start values never survive, because the only constructor assigns every
                /// field.
                /// </summary>
                private int _nSize = -1;
                private int _nAreaProperty = -1;
                private int _nOffsetGet = -1;
                private int _nOffsetSet = -1;
                private int _nAreaInstance = -1;
                private int _nOffsetInstance = -1;

                public PropertyAddressInfo(int nSize, int nAreaProperty, int nOffsetGet, int nOffsetSet, int nAreaInstance, int nOffsetInstance)
                {
                        _nSize = nSize;
                        _nAreaProperty = nAreaProperty;
                        _nOffsetGet = nOffsetGet;
                        _nOffsetSet = nOffsetSet;
                        _nAreaInstance = nAreaInstance;
                        _nOffsetInstance = nOffsetInstance;
                }
                public int Size
                {
                        get { return _nSize; }
                }
                public int AreaProperty
                {
                        get { return _nAreaProperty; }
                }

                public int OffsetGet
                {
                        get { return _nOffsetGet; }
                }
                public int OffsetSet
                {
                        get { return _nOffsetSet; }
                }
                public int AreaInstance
                {
                        get { return _nAreaInstance; }
                }

                public int OffsetInstance
                {
                        get { return _nOffsetInstance; }
                }

                /// <summary>
                /// XOR of five fields, so equal values cancel: AreaProperty 3 with OffsetGet 3
                /// contributes 0, just as 0 and 0 would.
                /// </summary>
                public override int GetHashCode()
                {
                        return _nAreaProperty ^ _nOffsetGet ^ _nOffsetSet ^ _nAreaInstance ^ _nOffsetInstance;
                }
                public override bool Equals(object obj)
                {
                        PropertyAddressInfo other = (PropertyAddressInfo)obj;

                        return (_nSize == other.Size && _nAreaProperty == other.AreaProperty && _nOffsetGet == other.OffsetGet && _nOffsetSet == other.OffsetSet && _nAreaInstance == other.AreaInstance && _nOffsetInstance == other.OffsetInstance);
                }
        }
}
