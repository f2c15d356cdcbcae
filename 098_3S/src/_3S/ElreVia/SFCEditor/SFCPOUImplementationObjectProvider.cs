using System;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCEditor
{
    /// <summary>
    /// Provides the SFC implementation object for SFC POUs.
    /// </summary>
	class SFCPOUImplementationObjectProvider : ISFCImplementationObjectProvider
    {
        #region ISFCImplementationObjectProvider Members

        /// <summary>
        /// Throws ArgumentException when the object is not a POU or its implementation is not SFC,
        /// so this never returns null.
        /// </summary>
        public ISFCImplementationObject GetSFCImplementationObject(Core.Objects.IObject obj)
        {
            // if POU, get the POU implementation object, check if it supports SFC
            POUObject.IPOUObject pouobj = obj as POUObject.IPOUObject;
            if (pouobj != null)
            {
                ISFCImplementationObject sfcimpl = pouobj.Implementation as ISFCImplementationObject;
                if (sfcimpl != null)
                    return sfcimpl;
            }
            throw new ArgumentException("Wrong type.");
        }

        #endregion
    }
}
