// The type names of the elements of a
// profile, in its repository info.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{5e02b7a1-8c3f-4d69-b1e4-7f2a9d06c358}")]
    public class ElementsIndex : GenericObject2
    {
        [DefaultSerialization("RegisteredTypeNames")]
        private string[] _typeNames = new string[0];

        public ElementsIndex()
        {
        }

        public ElementsIndex(string[] typeNames)
        {
            _typeNames = typeNames;
        }

        public string[] RegisteredTypeNames { get { return _typeNames; } }
    }
}
