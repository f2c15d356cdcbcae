using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// Supporting list to assign UI-TextBox to the corresponding property "string" of the target object.
    /// </summary>
    class InputFields : List<Tuple<TextBox, string>>
    {
        /// <summary>
        /// Allows the { textBox, "PropertyName" } collection initializer used by
        /// TargetMemorySettings. Order is kept, and duplicates are not rejected.
        /// </summary>
        public void Add(TextBox tb, string s)
        {
            Add(new Tuple<TextBox, string>(tb, s));
        }
    }
}
