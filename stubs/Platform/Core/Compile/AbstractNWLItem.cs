// Stand-in for the platform: the base of the network list elements (an id, stored with the element).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Compile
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
