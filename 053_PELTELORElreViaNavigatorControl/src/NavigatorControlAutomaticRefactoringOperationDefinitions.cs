using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Contains automatic refactoring operation definitions for the Navigator.
	/// </summary>
	[TypeGuid("{6792203A-646E-45E7-9317-C6A5024A2E00}")]
	public class NavigatorControlAutomaticRefactoringOperationDefinitions : global::PELTELOR.ElreVia.Refactoring.IAutomaticRefactoringOperationDefiner
	{
		/// <summary>
		/// The additional context for the Navigator context.
		/// </summary>
		internal static readonly Guid ConfigContext_Navigator = new Guid ("{5146F6D9-6EE8-4406-B2EF-E0096E431E34}");

		/// <summary>
		/// The automatic refactoring operation configuration description for renaming an object.
		/// </summary>
		internal static readonly Guid ConfigDesc_RenameObject = new Guid ("{0BBE53AD-89AE-479A-8D87-804E90B5F3C0}");

		#region IAutomaticRefactoringOperationDefiner implementations

		/// <summary>
		/// Gets an enumerable for enumerating the additional contexts that are defined by this definer and what they are
		/// named in the UI.
		/// </summary>
		/// <value>Collection of relevant additional contexts for this definer and their UI names.</value>
		public IEnumerable<KeyValuePair<Guid, string>> DefinedContexts {
			// No additional contexts are defined here, so the Navigator context only takes part
			// through AvailableOperations.
			get {
				yield break;
			}
		}

		/// <summary>
		/// Gets an enumerable for enumerating the refactoring categories that are defined by this definer and what they are
		/// named in the UI.
		/// </summary>
		/// <seealso cref="DefinedContexts"/>
		public IEnumerable<KeyValuePair<Guid, string>> DefinedOperations {
			// No refactoring categories are defined here; the rename operation below is the only
			// contribution of this definer.
			get {
				yield break;
			}
		}

		/// <summary>
		/// Gets an enumerable for enumerating the available refactoring operations.
		/// </summary>
		/// <remarks>
		/// Definitions are identified by a combination of the additional context's GUID and the configuration
		/// description's GUID.
		/// </remarks>
		/// <seealso cref="DefinedContexts"/>
		public IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations {
			get {
				// Rename is the only operation offered, keyed by the Navigator context and the
				// rename description, which CombinedProjectModelNode.Rename passes on when
				// querying the refactoring service.
				yield return new KeyValuePair<Guid, Guid> (ConfigContext_Navigator, ConfigDesc_RenameObject);
			}
		}

		#endregion
	}
}
