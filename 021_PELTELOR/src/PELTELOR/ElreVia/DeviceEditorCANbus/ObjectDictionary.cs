using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// This class manages the Object Dictionary
    /// </summary>
    public class ObjectDictionary
    {
        /// <summary>
        /// SRDO Mapping Finder
        /// </summary>
        MappingFinder _SRDOMappingFinder = null;

        /// <summary>
        /// List of commen SDO
        /// </summary>
        private ArrayList _sdoarray = new ArrayList();

        /// <summary>
        /// Unsorted Object Dictionary
        /// </summary>
        private Dictionary<Int32, ArrayList> _dOD = new Dictionary<Int32, ArrayList>();

        /// <summary>
        /// Cleared by AddObject; SortedObjectList sorts the shared list in place only once until
        /// the next add, so ObjectList also returns sorted order after the first sorted read.
        /// </summary>
        bool _bSorted = false;
        /// <summary>
        /// EDS File
        /// </summary>
        public ICanEdsFile EDSFile = null;
        /// <summary>
        /// Caches the list found by the last index lookup. Holds only non-empty lists, since the
        /// cache check reads element 0.
        /// </summary>
        ArrayList lLastIndex = null;

        #region Properties
        /// <summary>
        /// Get Unsorted Dictionary
        /// </summary>
        public ArrayList ObjectList
        {
            get
            {
                return _sdoarray;
            }
        }

        /// <summary>
        /// Get Sorted Dictionary
        /// </summary>
        public ArrayList SortedObjectList
        {
            get
            {
                // Sorting reorders the same list that ObjectList returns, not a copy.
                if (!_bSorted)
                {
                    _sdoarray.Sort(new SDOArrayComparer());
                    _bSorted = true;
                }
                return _sdoarray;
            }
        }

        /// <summary>
        /// Gets a list of all device profiles.
        /// </summary>
        public IList<ushort> GetDeviceProfiles()
        {
            IList<ushort> lPNs = new List<ushort>();
            try
            {
                ODObject objProfile = GetObject(0x1000, 0x00);
                if (objProfile != null)
                {
                    // Low 16 bits hold the profile number, high 16 bits flag extra profiles. For
                    // example 0xFFFF0191 gives profile 401 with more profiles to follow.
                    uint pn = objProfile.GetUintDefaultValue(0);
                    ushort us = (ushort)(pn & 0x0000FFFF);
                    // Check if manufacturer supports additional device profiles
                    bool moreDP = (pn & 0xFFFF0000) == 0xFFFF0000;
                    // Profile 402 also indicates additional device profiles with 0x0FFF0000
                    if (us == 402 && (pn & 0xFFFF0000) == 0x0FFF0000)
                        moreDP = true;

                    lPNs.Add(us);

                    if (moreDP)
                    {
                        // Get additional device profiles
                        // Max 7 additional device profiles, sdo = 0x67FF + n*0x800
                        for (int n = 0; n < 0x08; n++)
                        {
                            // Walks 0x67FF, 0x6FFF, 0x77FF and on, one slot every 0x800, for up to
                            // 8 tries, and stops at the first missing object.
                            int sdoAddDP = 0x67FF + n * 0x0800;
                            ODObject objAddDP = GetObject(sdoAddDP, 0x00);
                            if (objAddDP == null)
                                break;  // no more additional device profiles

                            us = (ushort)(objAddDP.GetUintDefaultValue(0) & 0x0000FFFF);
                            // The first extra slot only replaces a zero profile number from
                            // 0x1000; it is never added as a new entry.
                            if (n == 0)
                            {
                                // Index 0 always exists here because the 0x1000 profile was added
                                // before the loop.
                                if (lPNs[0] == 0x0000)
                                    lPNs[0] = us;
                            }
                            else
                                lPNs.Add(us);
                        } // for
                    }
                }
            }
            catch { }

            return lPNs;
        } // GetDeviceProfiles
        #endregion

        #region Methods
        /// <summary>
        /// Gets All SDOs with the index 'iIndex'
        /// </summary>
        /// <param name="iIndex">Index</param>
        /// <returns>Collection of SDOs</returns>
        public ArrayList GetObject(Int32 iIndex)
        {
            ArrayList list = null;
            // A cache hit is returned without going to the dictionary again.
            if (lLastIndex != null && ((ODObject)lLastIndex[0]).uiIndex == iIndex)
            {
                return lLastIndex;
            }
            else if (_dOD.TryGetValue(iIndex, out list))
            {
                // Empty lists are returned but not cached, so the element 0 check above never
                // fails.
                if( list.Count > 0)
                    lLastIndex = list;
                return list;
            }
            // An unknown index gives null, not an empty list.
            return null;
        }

        /// <summary>
        /// Gets a specific SDO
        /// </summary>
        /// <param name="iIndex">Index</param>
        /// <param name="bySubindex">Subindex</param>
        /// <returns>SDO object</returns>
        public ODObject GetObject(Int32 iIndex, byte bySubindex)
        {
            ArrayList list;
            // Checks the cache directly, so a repeated index avoids the nested lookup.
            if (lLastIndex != null && ((ODObject)lLastIndex[0]).uiIndex == iIndex)
            {
                list = lLastIndex;
            }
            else
            {
                list = GetObject(iIndex);
            }
            if (list != null)
            {
                if( list.Count > 0)
                    lLastIndex = list;
                foreach (ODObject obj in list)
                {
                    // Returns the first entry with the matching subindex, or null if none matches.
                    if (obj.usSubIndex == bySubindex)
                        return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a new List of SDOs to the Object Dictionary
        /// </summary>
        /// <param name="iIndex">Index</param>
        /// <param name="item">List to add</param>
        public void AddObject(Int32 iIndex, ArrayList item)
        {
            _bSorted = false;
            _sdoarray.Add(item);
            // Dictionary.Add throws on a duplicate index, but only after the list is already in
            // _sdoarray, so the two collections then disagree.
            _dOD.Add(iIndex, item);
        }

        /// <summary>
        /// Gets the SRDO Mapping Finder
        /// </summary>
        public MappingFinder SRDOMappingFinder
        {
            get
            {
                // Built once from the dictionary as it is at that moment; later AddObject calls go
                // to the same dictionary object the finder was given.
                if (_SRDOMappingFinder == null)
                    _SRDOMappingFinder = new MappingFinder(_dOD);

                return _SRDOMappingFinder;
            }
        }
        #endregion
    } //CanObjectDictionary
} //PELTELOR.ElreVia.DeviceEditorCANbus
