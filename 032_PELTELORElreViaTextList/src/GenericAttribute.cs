/*
 * Immutable IAttribute that carries only a name; the attribute provider wraps each identification
 * constant in one.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TextList
{
    class GenericAttribute : IAttribute
    {
        private string _name;
        public GenericAttribute(string name)
        {
            _name = name;
        }
        #region IAttribute Members

        public string Name
        {
            get { return _name; }
        }

        #endregion
    }
}
