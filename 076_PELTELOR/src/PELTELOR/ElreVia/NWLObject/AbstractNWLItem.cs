/*
 * Base of network list items: a GenericObject2 with a long Id, serialized as "Id", starting at -1.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public abstract class AbstractNWLItem : GenericObject2, INWLItem
    {
        [DefaultSerialization("Id")]
        long _id = -1;

        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
