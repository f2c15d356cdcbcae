using System.Collections.Generic ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Args for selection changes. Provides the option to inspect modifications to the current selection and,
	/// optionally, to change the selection.
	/// </summary>
	[ReleasedInterface]
	public interface ISelectionModificationArgs
	{
		SvnSelectionVerificationAction action { get; }
		bool objects_were_removed { get; }
		bool objects_were_added { get; }
		/// <summary>
		/// Result has no setter, so any change to the selection must go through the returned list
		/// itself.
		/// </summary>
		IList<object> result { get; }
		IList<object> original_objects { get; }
		IList<object> removed_objects { get; }
		IList<object> added_objects { get; }
	}
}
