/*
 * Supplies a fixed set of attribute names to the attribute system. The constructor wraps each name
 * from a fixed string array in a GenericAttribute and adds it to a list. ProvidedAttributes then
 * hands that same list to callers.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
    class GenericAttribute : IAttribute
    {
        private string _name;

        public GenericAttribute(string name)
        {
            _name = name;
        }

        #region IAttribute Member

        public string Name
        {
            get { return _name; }
        }

        #endregion
    }

    [TypeGuidAttribute("{2BA76725-F45E-4E3B-92D1-CF2E95B43C94}")]
    class PersistentAttributeProvider : IAttributeProvider
    {
        /// <summary>
        /// Each of these two names becomes one GenericAttribute, in array order.
        /// </summary>
        private readonly string[] STRING_ATTRIBUTES = new string[] {
            "order_in_persistent_editor",
            "Checksum_Type"
        };

        LList<IAttribute> _attributes = new LList<IAttribute>();

        public PersistentAttributeProvider() {
            AddStringAttributes();
        }

        private void AddStringAttributes() {
            foreach (string s in STRING_ATTRIBUTES) {
                _attributes.Add(new GenericAttribute(s));
            }
        }

        #region IAttributeProvider Member

        public System.Collections.Generic.IEnumerable<IAttribute> ProvidedAttributes
        {
            // Returns the internal list itself, so callers see the same two entries on every call.
            get { return _attributes; }
        }

        #endregion
    }
}
