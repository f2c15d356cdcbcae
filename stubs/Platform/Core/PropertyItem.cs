// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PropertyItem
    {
        public PELTELOR.ElreVia.Core.IPropertyObjectWrapper ObjectWrapper { get; set; }

        public PELTELOR.ElreVia.PropertyView.PropertyViewType Type { get; set; }

        public PELTELOR.ElreVia.PropertyView.PropertyViewAccess Access { get; set; }

        protected PropertyItem(string stName, string stDescription, object dataObject, string category, PELTELOR.ElreVia.PropertyView.PropertyViewType type, PELTELOR.ElreVia.PropertyView.PropertyViewAccess access, string lowerBound, string upperBound, System.Guid rendererGuid, object arg9, System.Guid editorGuid, object arg11, object tag)
        {
        }
    }
}
