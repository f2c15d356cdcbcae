/*
 * Resets all six modification flags on a CFC item: added, deleted, changed, accepted, deleted
 * before and deleted after. The constructor clears the given item immediately. The static
 * ClearModification can be called on its own, and it ignores null, so items that are not
 * ICFCModification are left untouched.
 */
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class ModificationsClearerVisitor : AbstractCFCItemVisitor
    {
        private ICFCItem _item;

        public ModificationsClearerVisitor(ICFCItem item)
        {
            _item = item;
            ClearModification(_item as ICFCModification);
        }

        public static void ClearModification(ICFCModification modification)
        {
            if (modification != null)
            {
                modification.Added = false;
                modification.Deleted = false;
                modification.Changed = false;
                modification.Accepted = false;
                modification.DeletedAfter = false;
                modification.DeletedBefore = false;
            }
        }
    }
}
