/*
 * Wraps a list of enum value strings for a property control and holds the current selection as an
 * index into that list. It maps between a value's text and its index by string comparison. Values
 * that are not strings are passed through, or cast to int, unchanged.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	public class EnumPropertyWrapper : IPropertyObjectWrapper
	{
		#region private declarations
        private ArrayList _objectList;
        private int _nSelection;
        #endregion

		#region public declarations
        public EnumPropertyWrapper(string[] stlEnumValues)
        {
            _objectList = new ArrayList();
            for (int i = 0; i < stlEnumValues.Length; i++)
            {
                _objectList.Add(stlEnumValues[i]);
            }
            _nSelection = 0;
        }

        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            // Only the first element is read. With values {"A","B","C"}, the text "B" gives 1,
            // while text not in the list gives 0, the same as the first entry.
            object _Object = arrayObject[0];
			if (_Object.GetType() == typeof(string))
			{
	            for (int i = 0; i < _objectList.Count; i++)
	            {
	                if (_objectList[i].ToString().Equals(_Object.ToString()))
	                {
	                    return i;
	                }
	            }
			}
			else
			{
				return _Object;
			}
			return 0;

        }

        public ArrayList ConvertToArrayObject(object standardObject)
        {
            // Returns the whole value list, whatever the argument.
            return _objectList;
        }
		#endregion

		#region public properties
        public ArrayList ArrayListObject
        {
            get
            {
                return _objectList;
            }
            set
            {
                _objectList = value;
            }
        }

        public object StandardObject
        {
            set
            {
			    // The loop does not stop at a match, so with duplicate texts the last matching
			    // index wins. Text that is not found leaves the selection unchanged. Any
			    // non-string value is cast to int, which throws unless it is a boxed int.
			    if (value.GetType() == typeof(string))
			    {
		            for (int i = 0; i < _objectList.Count; i++)
		            {
		                if (_objectList[i].ToString().Equals(value.ToString()))
		                {
		                    _nSelection = i;
		                }
		            }
					return;
				}
				_nSelection = (int)value;
            }
            get
            {
				return _nSelection;
            }
        }
		#endregion
    }
}
