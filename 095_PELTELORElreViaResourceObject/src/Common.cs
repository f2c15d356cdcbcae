/*
 * Static relationship rules shared by resource objects: any child type is accepted, but the object
 * may only sit at the top level, with no parent.
 */
using PELTELOR.ElreVia.Core.ObjectInfrastructure;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ResourceObject
{
   [TypeGuid("{5B2A7D43-D8F7-43d0-ACCA-87029CEDD07C}")]
    abstract class Common
    {
        protected Common()
        {
        }

        public static bool AcceptsChildObject(System.Type childObjectType)
        {
            return true;
        }

        public static bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject == null;
        }

        public static int CheckRelationships(
            IObject parentObject,
            IObject[] childObjects)
        {
            // Returns -1 for any non-null parent and 0 otherwise; the children are never
            // inspected.
            if (parentObject != null)
                return -1;
            return 0;
        }
    }
}
