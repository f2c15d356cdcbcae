using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Args for conflicts in selection changes.
	/// </summary>
	[ReleasedInterface]
	public interface ISelectionModificationConflictArgs
	{
	    SvnSelectionVerificationAction action { get; }
		object conflicting_candidate { get;  }
		string reason_for_selection { get; } // e.g. a dependent object, the user via selection...
		object object_causing_selection { get; } // a dependent object, null if user.
		string reason_for_deselection { get; } // e.g. a dependent object, the user via selection...
		object object_causing_deselection { get; } // a dependent object, null if user.
		/// <summary>
		/// This is the only settable member and the script's single way to answer the conflict.
		/// </summary>
		bool handled { get; set; }
	}
}
