/*
 * Gets the SFC implementation of an action object; objects that are not actions throw
 * ArgumentException, while an action whose implementation is not SFC returns null.
 */
using System;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// Provides the SFC implementation object for action object.
	/// </summary>
	class SFCActionImplementationObjectProvider : ISFCImplementationObjectProvider
    {
        #region ISFCImplementationObjectProvider Members

        public ISFCImplementationObject GetSFCImplementationObject(Core.Objects.IObject obj)
        {
            ActionObject.IActionObject aobj = obj as ActionObject.IActionObject;
			if (aobj != null)
			{
				return aobj.Implementation as ISFCImplementationObject;
			}
			throw new ArgumentException("Wrong type.");
        }

        #endregion
    }
}
