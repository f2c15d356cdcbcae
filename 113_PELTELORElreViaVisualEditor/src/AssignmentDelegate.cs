/*
 * Delegate signature for callbacks that assign a value to a visual object.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal delegate void AssignmentDelegate(IVisualObject vo, object value);
}
