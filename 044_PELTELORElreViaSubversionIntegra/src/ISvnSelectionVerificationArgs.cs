/*
 * Carries the state that a selection-verification hook inspects and adjusts. It holds the action,
 * what the user wants to select or deselect, what was selected before the user's change, and what
 * hooks want to select or deselect. Hooks add their own requests with RequestSelection or
 * RequestDeselection, naming the object that requires the change and a reason. The Get methods
 * look up the requiring object and the reason for a given object. A derived interface also
 * supplies a URL and a revision for each object.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnSelectionVerificationArgs
    {
        SvnSelectionVerificationAction Action { get; }
        void RequestSelection(ISvnObjectId obj, ISvnObjectId requiringObject, string stReason);
        void RequestDeselection(ISvnObjectId obj, ISvnObjectId requiringObject, string stReason);
        ICollection<ISvnObjectId> UserWantsToSelect { get; }
        ICollection<ISvnObjectId> UserWantsToDeSelect { get; }
        ICollection<ISvnObjectId> SelectedBeforeUserChange { get; }
        ICollection<ISvnObjectId> HooksWantToSelect { get; }
        ICollection<ISvnObjectId> HooksWantToDeselect { get; }
        /// <summary>
        /// Return the object named as requiring a selection or a deselection, and the reason
        /// recorded with it.
        /// </summary>
        ISvnObjectId GetRequiringObjectForSelection(ISvnObjectId selection);
        ISvnObjectId GetRequiringObjectForDeSelection(ISvnObjectId selection);
        string GetReasonForSelection(ISvnObjectId selection);
        string GetReasonForDeSelection(ISvnObjectId selection);
        int ChangeCount { get; }
    }

    [ReleasedInterface]
    public interface ISvnSelectionVerificationArgsWithUrlAndRevision : ISvnSelectionVerificationArgs, ISvnSelectionVerificationUrlAndRevisionData
    {
        /// <summary>
        /// Extends RequestSelection with a URL and a revision for the object being selected.
        /// </summary>
        void RequestSelection(ISvnObjectId obj, ISvnObjectId requiringObject, string stReason, System.Uri url,
                              ISvnRevision revision);
    }

    /// <summary>
    /// Silences the code-analysis warning about type names in identifiers, for the token "int".
    /// </summary>
    [ReleasedInterface]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
    public interface ISvnSelectionVerificationUrlAndRevisionData
    {
        System.Uri GetUrlFor(ISvnObjectId id);
        ISvnRevision GetRevisionFor(ISvnObjectId id);
    }
}
