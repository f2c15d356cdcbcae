// Stand-in for the platform's graphical editor control library: the attributes of a cell (colours,
// font), keyed by name; a key not defined here is looked up in the parent attributes.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class GfxCellAttributes
    {
        private readonly GfxCellAttributes _parent;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public GfxCellAttributes(GfxCellAttributes parent)
        {
            _parent = parent;
        }

        public void Define(string key, object value)
        {
            _values[key] = value;
        }

        public object this[string key]
        {
            get
            {
                object value;
                if (_values.TryGetValue(key, out value))
                    return value;
                return _parent != null ? _parent[key] : null;
            }
        }
    }
}
