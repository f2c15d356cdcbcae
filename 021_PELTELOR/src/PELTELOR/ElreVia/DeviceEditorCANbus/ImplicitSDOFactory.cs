using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Hands out implicit entries from a reference list, each at most once. When no match exists,
    /// it builds a fresh read-only implicit entry.
    /// </summary>
    public class ImplicitSDOFactory
    {
        /// <summary>
        /// holds the implicit sdo sources
        /// </summary>
        Dictionary<uint, List<ODObject>> _dtImplicitSDOsByIndex = null;

        /// <summary>
        /// default constructor - inherits the list of reference sdos
        /// </summary>
        /// <param name="lReferenceSDOList">the list of reference sdos</param>
        public ImplicitSDOFactory(List<ODObject> lReferenceSDOList)
        {
            // Only entries of implicit type are indexed. Entries of other types are ignored.
            CreateImplicitSDODictionary(lReferenceSDOList);
        }


        /// <summary>
        /// creates the implicit sdo for a given index
        /// </summary>
        /// <param name="uiIndex">the index of the sdo to be created</param>
        public ODObject CreateImplicitSDO(uint uiIndex, ushort usSubIndex)
        {
            ODObject returnObject = null;

            List<ODObject> lODObjectsOfSameIndex = null;

            // The lookup is by index first, then by the first entry with the same subindex.
            _dtImplicitSDOsByIndex.TryGetValue(uiIndex, out lODObjectsOfSameIndex);

            if (lODObjectsOfSameIndex != null)
            {
                bool bFound = false;
                foreach (ODObject currentObject in lODObjectsOfSameIndex)
                {
                    if(currentObject.usSubIndex == usSubIndex)
                    {
                        returnObject = currentObject;
                        bFound = true;
                        break;
                    }
                }
                // The match is removed, so a later call with the same index and subindex gets the
                // next duplicate or a new object. The returned object is the reference instance
                // itself.
                if(bFound)
                    lODObjectsOfSameIndex.Remove(returnObject);
            }

            if (returnObject == null)
            {
                // The fallback has no name or data type, with bit size 0, implicit type and RO
                // access.
                returnObject = new ODObject();
                returnObject.uiIndex = uiIndex;
                returnObject.usSubIndex = usSubIndex;
                returnObject.eSDOType = SDOType.IMPLICIT;
                returnObject.eAccessRights = EdsFiles.AccessType.RO;
            }

            return returnObject;
        }


        /// <summary>
        /// creates a dictionary of implicit sdo sources
        /// </summary>
        /// <param name="lSDOs"></param>
        /// <returns></returns>
        private Dictionary<uint, List<ODObject>> CreateImplicitSDODictionary(List<ODObject> lSDOs)
        {
            //init the dictionary
            _dtImplicitSDOsByIndex = 
                new Dictionary<uint,List<ODObject>>();

            //walk through the list of sdos and get those with implicit type
            foreach (ODObject currentObject in lSDOs)
            {
                if (currentObject.eSDOType == SDOType.IMPLICIT)
                {
                    List<ODObject> lAssociatedObjects;

                    // Entries are grouped per index in list order, with duplicates kept.
                    if (!_dtImplicitSDOsByIndex.TryGetValue(currentObject.uiIndex, out lAssociatedObjects))
                    {
                        lAssociatedObjects = new List<ODObject>();
                        _dtImplicitSDOsByIndex.Add(currentObject.uiIndex, lAssociatedObjects);
                    }

                    lAssociatedObjects.Add(currentObject);
                }
            }

            return _dtImplicitSDOsByIndex;
        }
    }
}
