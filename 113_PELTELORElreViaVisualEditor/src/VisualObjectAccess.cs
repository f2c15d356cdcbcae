/*
 * Returns the visual object behind a meta object, and asks the owning editor to assign its
 * elements for reading whenever that object differs from the last one returned. Objects are
 * compared by reference, so repeated calls for the same instance skip the assignment.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal class VisualObjectAccess
    {
        VisualEditor _usingEditor;
        IVisualObject _currentInstance;

        public VisualObjectAccess(VisualEditor usingEditor)
        {
            if (usingEditor == null) { throw new ArgumentNullException("usingEditor"); }
            _usingEditor = usingEditor;
        }

		public IVisualObject GetObject(IMetaObject metaObject)
		{
			// The cast throws if the meta object's object is not an IVisualObject; in that case
			// the cached instance stays unchanged.
			IVisualObject vo = (IVisualObject)metaObject.Object;
			if(!object.ReferenceEquals(vo, _currentInstance))
			{
				_currentInstance = vo;
				AttachReading(vo);
			}
			return vo;
		}

		private void AttachReading(IVisualObject vo)
		{
			_usingEditor.AssignToElementsForReading(vo);
		}
    }
}
