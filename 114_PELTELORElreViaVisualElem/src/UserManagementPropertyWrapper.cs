/*
 * Holds an access-rights property both as the raw ArrayList and as a list of VisuAccessRightInfo
 * entries. The constructor and the ArrayListObject setter turn each raw entry into an access-right
 * info, and the StandardObject setter hands the given list back unchanged as the raw list. GetTree
 * summarises the entries for comparison: full rights when nothing is set, otherwise one child per
 * entry.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.AccessRight;

using PELTELOR.ElreVia.VisualElem.Trace.Compare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Wrapper for User a management.
    /// </summary>
    public class UserManagementPropertyWrapper : IPropertyViewObjectWrapper,
		IPropertyViewObjectWrapperGenericDiffTree
    {
        ArrayList _objectList;
        ArrayList _groupAndInfoList;

        /// <summary>
        /// Construktor
        /// </summary>
        /// <param name="objectList">the list with the values</param>
        public UserManagementPropertyWrapper(ArrayList objectList)
        {
           try
            {
                _objectList = objectList;
                _groupAndInfoList = (ArrayList)ConvertToStandardObject(_objectList);
            }
            catch (Exception exc)
            {
                // Exceptions are only reported through the debug assertion, so _groupAndInfoList
                // can stay null after a failure.
                Debug.Assert(false, exc.Message);
            }
        }
       
        #region PropertyViewObjectWrapper Members

        /// <summary>
        /// 
        /// </summary>
        /// <param name="arrayObject">Array with the contents</param>
        /// <returns></returns>
        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            // Builds a new list with one entry per input slot, so its count always equals the
            // input count; an empty input gives an empty list.
            ArrayList tmpArray = new ArrayList();
            int nCount = arrayObject.Count;
            object obj = null;
            if (nCount > 0)
            {
                for (int i = 0; i < nCount; i++)
                {
                    obj = arrayObject[i];
                    VisuAccessRightInfo accInfo = new VisuAccessRightInfo();
                    if (obj != null)
                    {
                        // Null entries and entries of other types become a fresh
                        // VisuAccessRightInfo, so a list of an info, a null and a string yields
                        // that info followed by two defaults.
                        if (obj is IVisuAccessRightInfo)
                            accInfo = (VisuAccessRightInfo)obj;
                    }
                    tmpArray.Add(accInfo);
                }
            }
            return tmpArray;
        }
        public ArrayList ConvertToArrayObject(object standardObject)
        {
            if (standardObject == null)
                throw new ArgumentNullException("standardObject");

            // The same list instance is returned, so after StandardObject is set both fields refer
            // to one list and edits through either are shared.
            ArrayList arrGroupAndInfo = (ArrayList)standardObject;
            return arrGroupAndInfo;
        }

        #endregion PropertyViewObjectWrapper Members

        #region Properties
        public ArrayList ArrayListObject
        {
            get { return _objectList; }
            set
            {
                _objectList = value;
                Debug.Assert(_objectList.Count == 9);
                _groupAndInfoList = (ArrayList)ConvertToStandardObject(_objectList);
            }
        }
        public object StandardObject
        {
            get { return _groupAndInfoList; }
            set
            {
                _groupAndInfoList = (ArrayList)value;
                _objectList = ConvertToArrayObject(_groupAndInfoList);
            }
        }

        #endregion Properties
		public IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent) {
			// Both lists must be empty to report full rights; otherwise each entry's ToString text
			// becomes a child under the "Rights are set." node.
			if ((_groupAndInfoList.Count == 0) && (_objectList.Count == 0))
				return new TitledDiffNode(provider, "Not set. Full rights.", null);
			else {
				TitledDiffNode accessRightValue = new TitledDiffNode(provider, "Rights are set.", null);
				for (int i = 0; i < _groupAndInfoList.Count; i++) {
					accessRightValue.AddChild(new TitledDiffNode(provider, _groupAndInfoList[i].ToString(), null));
				}
				return accessRightValue;
			}
		}
    }
}
