/*
 * Diff node that exposes a simple value and assigns a value to a modifiable project object.
 */
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor
{
	public interface IDiffVisualNodeWithSimpleValue : IDiffGenericNodeWithSimpleValue
	{
		object Value { get; }

		void AssignValue(IObject modifiableObject, object value, bool bUseGivenValue);
	}
}
