/*
 * Keeps the set of forced values, keyed by absolute address through AbsoluteAddressInfoComparer.
 * That comparer matches bit addresses by their effective bit position in the target byte order and
 * byte addresses by area, offset and bit offset, ignoring size. Each address is added once and can
 * be looked up from a bit, absolute or property address info. Reset empties the set, sets
 * IsUnknown and swaps in a new State object, so a reference to an earlier State no longer matches.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineManager
{
        public class ForceList
        {
                /// <summary>
                /// Keys are typed as object so that different address kinds can be passed to the
                /// lookup.
                /// </summary>
                private LDictionary<object, ForceItem> _ldictForceItems;
                private bool _bUnknown;
                /// <summary>
                /// Counts only items actually added since the last Reset, so it always equals the
                /// number of entries.
                /// </summary>
                private int _nCounter;
                private object _state = new object();

                /// <summary>
                /// Creates a new instance of the force list
                /// </summary>
                /// <param name="bo">The byte order used in the hash algorithm of force list entries</param>
                public ForceList(TargetByteOrder bo)
                {
                        // The byte order is fixed here for the lifetime of the list; bit addresses
                        // are compared with it.
                        _ldictForceItems = new LDictionary<object, ForceItem>(4, new AbsoluteAddressInfoComparer<object>(bo));
                }
                public void AddForceItem(ForceItem item)
                {
                        // An address that the comparer finds equal to an existing key is ignored
                        // and the first item stays. For byte access, addresses with the same area,
                        // offset and bit offset 255 but sizes 2 and 4 count as the same key.
                        if (!_ldictForceItems.ContainsKey(item.AddressInfo))
                        {
                                _ldictForceItems.Add(item.AddressInfo, item);
                                _nCounter++;
                        }
                }
                public ForceItem GetForceItem(IAddressInfo addressInfo)
                {
                        if (addressInfo is IBitAddressInfo)
                        {
                                // A bit address is rebuilt as an absolute address on its base.
                                // With bit offset 9 on a 2-byte base at offset 10, little endian
                                // gives bit position 11*8+1 = 89 and big endian gives 10*8+1 = 81.
                                // An item stored at offset 11, size 1, bit 1 therefore matches
                                // only on little endian.
                                IBitAddressInfo bitAddr = (IBitAddressInfo)addressInfo;
                                IAbsoluteAddressInfo absBase = bitAddr.Base as IAbsoluteAddressInfo;
                                if (absBase != null)
                                {
                                        AbsoluteAddressInfo otherAddress = new AbsoluteAddressInfo(absBase.Area, absBase.Offset, (byte)bitAddr.BitOffset, absBase.Size);
                                        ForceItem itemOther = null;
                                        _ldictForceItems.TryGetValue(otherAddress, out itemOther);
                                        if (itemOther != null)
                                        {
                                                return itemOther;
                                        }
                                }
                        }
                        else if (addressInfo is IAbsoluteAddressInfo)
                        {
                                IAbsoluteAddressInfo absAddress = addressInfo as IAbsoluteAddressInfo;

                                if (absAddress == null)
                                        return null;

                                // Copied into the concrete type because the comparer matches only
                                // AbsoluteAddressInfo instances, so another IAbsoluteAddressInfo
                                // class would never find its item.
                                AbsoluteAddressInfo aai = new AbsoluteAddressInfo(absAddress.Area, absAddress.Offset, absAddress.BitOffset, absAddress.Size);
                                ForceItem item = null;
                                _ldictForceItems.TryGetValue(aai, out item);
                                if (item != null)
                                {
                                        return item;
                                }
                        }
                        else if (addressInfo is IPropertyAddressInfo)
                        {
                                IPropertyAddressInfo propAddress = addressInfo as IPropertyAddressInfo;
                                if (propAddress == null)
                                        return null;

                                PropertyAddressInfo pai = new PropertyAddressInfo(propAddress.Size, propAddress.AreaProperty, propAddress.OffsetGet, propAddress.OffsetSet, propAddress.AreaInstance, propAddress.OffsetInstance);
                                ForceItem item = null;
                                if (_ldictForceItems.TryGetValue(pai, out item))
                                {
                                        return item;
                                }
                        }
                        return null;
                }

                /// <summary>
                /// Sets IsUnknown to true; outside Reset, only callers change that flag through the
                /// setter.
                /// </summary>
                public void Reset()
                {
                        _ldictForceItems.Clear();
                        this.IsUnknown = true;
                        _nCounter = 0;
                        _state = new object();
                }
                public bool IsUnknown
                {
                        get { return _bUnknown; }
                        set { _bUnknown = value; }
                }
                /// <summary>
                /// Replaced on every Reset, so comparing a stored reference with the current one
                /// shows whether the list was reset in between.
                /// </summary>
                public object State
                {
                        get { return _state; }
                }
                public int Counter
                {
                        get { return _nCounter; }
                }

                /// <summary>
                /// Get a list of all currently active force items
                /// </summary>
                /// <returns>Returns list of force items</returns>
                public LList<ForceItem> GetAllForceItems()
                {
                        // Returns a new list filled from the dictionary, so changing it does not
                        // change the force items.
                        LList<ForceItem> lstForceItems = new LList<ForceItem>();

                        foreach (KeyValuePair<object, ForceItem> kvp in _ldictForceItems)
                        {
                                lstForceItems.Add(kvp.Value);
                        }

                        return lstForceItems;
                }
        }
}
