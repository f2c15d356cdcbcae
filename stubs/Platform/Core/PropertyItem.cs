// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core
{
    public class PropertyItem
    {
        public IPropertyObjectWrapper ObjectWrapper { get; set; }

        public PropertyViewType Type { get; set; }

        public PropertyViewAccess Access { get; set; }

        protected PropertyItem(string stName, string stDescription, object dataObject, string category, PropertyViewType type, PropertyViewAccess access, string lowerBound, string upperBound, Guid rendererGuid, object arg9, Guid editorGuid, object arg11, object tag)
        {
        }
    }
}
