/*
 * Holds a name fixed at construction and exposes it read-only as an IAttribute.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    class GenericAttribute : IAttribute
    {
        // Fields
        private string _name;

        // Constructors
        public GenericAttribute(string name)
        {
            // Stored unchecked, so a null or empty name is kept.
            _name = name;
        }

        // Properties
        public string Name
        {
            get { return _name; }
        }
    }
}
