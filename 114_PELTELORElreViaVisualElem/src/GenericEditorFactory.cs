/*
 * Property-view editor factory that passes each requested editor guid straight to the
 * environment's editor creation.
 */
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
    public class GenericEditorFactory : IPropertyViewEditorFactory
    {

        #region IPropertyViewEditorFactory Members

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return APEnvironment.CreatePropertyViewEditor(guid);
        }

        #endregion
    }
}
